/*
 * Fills one list row that summarises a saved equip set: its caption, job and level, and the battle
 * power, weapon and suit of each of its two sub-sets. SetEquipSetIndex reads the set from
 * PlayerParams and calls SetEquipSprites once per sub-set. SetEquipSprites looks up the bag items
 * and passes each to SetDataToSprite. A missing set or item falls back to placeholder sprites.
 * Clicking anywhere on the row raises OnClick with the row itself, so a parent list can tell which
 * set was chosen.
 */
using System;
using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Client = TELRELIN.Game.Client;


public class EqpsetOneRow : MonoBehaviour
{
    public event Action<EqpsetOneRow> OnClick;


    /// <summary>
    /// Index of the set shown; set only by SetEquipSetIndex.
    /// </summary>
    public byte EqpsetId { get; private set; }


    #region Object from inspector
    public UILabel m_TextCaption;
    public UILabel m_TextJob;


    public GameObject m_InfoEmpty;

    public GameObject m_First;
    public GameObject m_FirstSetInfoBasic;
    public UILabel m_TextFirstSetBattlePow;

    public GameObject m_Second;
    public GameObject m_SecondSetInfoBasic;
    public UILabel m_TextSecondBattlePow;


    public GameObject[] m_SetItemAnchor;

    /// <summary>
    /// These arrays are indexed by sub-set, 0 or 1, so each needs at least two entries.
    /// </summary>
    public UISprite[] m_WeaponIcon;
    public UISprite[] m_WeaponRank;
    public UISprite[] m_WeaponElement;
    public UISprite[] m_SuitIcon;
    public UISprite[] m_SuitRank;
    public UISprite[] m_SuitElement;
    #endregion


    public static EqpsetOneRow Create(GameObject parent)
    {
        EqpsetOneRow _instance = DataLoadManager.Instance.LoadUI<EqpsetOneRow>("CalraRio/AttribWnd/EqpsetOneRow");
        _instance.transform.parent = parent.transform;
        _instance.transform.localPosition = Vector3.zero;

        return _instance;
    }


    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += x =>
        {
            if (OnClick != null)
                OnClick(this);
        };
    }


    public void SetEquipSetIndex(byte id)
    {
        EqpsetId = id;

        var eqpData = PlayerParams.Instance.EquipManager.GetEqpset(EqpsetId);

        if (eqpData != null)
        {
            var jobData = _GAME_SETTING_<uint, _JOB_>.GetData(eqpData.uJob);

            // eqpset data
            m_TextJob.text = jobData.pName + " Lv." + PlayerParams.Instance.Jobs.GetLevelByType(eqpData.uJob);

            m_FirstSetInfoBasic.SetActive(true);
            m_TextFirstSetBattlePow.text = PlayerParams.Instance.SimulationEquipSetBattlePower(eqpData, 0).ToString();

            m_SecondSetInfoBasic.SetActive(true);
            m_TextSecondBattlePow.text = PlayerParams.Instance.SimulationEquipSetBattlePower(eqpData, 1).ToString();
        }
        else
        {
            // An empty slot shows a fixed text instead of a job and clears both power labels.
            m_TextJob.text = _STRING_.GetString(0x0DB8);

            m_FirstSetInfoBasic.SetActive(false);
            m_TextFirstSetBattlePow.text = string.Empty;

            m_SecondSetInfoBasic.SetActive(false);
            m_TextSecondBattlePow.text = string.Empty;
        }

        // The caption is one-based: id 0 is shown as set 1.
        m_TextCaption.text = _STRING_.Format(0x0DF3, id + 1);

        // Sprites are refreshed for an empty slot too, which yields placeholders.
        SetEquipSprites(eqpData, 0);
        SetEquipSprites(eqpData, 1);

        // The row becomes visible only once it has been filled.
        gameObject.SetActive(true);
    }


    private void SetEquipSprites(DB_EQPSET_DATA setData, byte set)
    {
        // Resolves the item in a slot of the given sub-set through the bag by unique id; with no
        // set data every slot counts as empty.
        Func<EquipSlot, DB_ITEM_DATA> itemAt = slot =>
            setData == null ? null : PlayerParams.Instance.Items.GetBagItemByUniqueID(setData.GetEquipAtSetSlot(set, slot));

        SetDataToSprite(
            itemAt(EquipSlot.WEAPON),
            m_WeaponIcon[set], m_WeaponRank[set], m_WeaponElement[set], "IconFrame0021");

        SetDataToSprite(
            itemAt(EquipSlot.SUIT),
            m_SuitIcon[set], m_SuitRank[set], m_SuitElement[set], "IconFrame0028");
    }


    /// <summary>
    /// An empty slot gets a common-atlas placeholder and a blank rank frame at 73x73, with the
    /// element frame left as it was; an item gets its own atlas, rank frame and element at 67x62.
    /// </summary>
    private void SetDataToSprite(DB_ITEM_DATA data, UISprite icon, UISprite rankFrame, UISprite elementFrame, string nonDataIcon)
    {
        var atlasCommon = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");

        if (data == null)
        {
            icon.atlas = atlasCommon;
            icon.spriteName = nonDataIcon;
            icon.transform.localScale = new Vector3(73, 73, 1);

            rankFrame.atlas = atlasCommon;
            rankFrame.spriteName = "k0020";
        }
        else
        {
            var atlasItem = DataLoadManager.Instance.LoadAtlas(data.ItemData.pAtlas);
            var itemEquip = TELRELIN.Network.Protocols.Structure.DB_EQUIP_ITEM_DATA.Load(data);
            // Items with no equip data use break-through 0 when choosing the rank frame.
            var type = itemEquip == null ? (byte)0 : itemEquip.BreakThru;

            rankFrame.atlas = atlasItem;
            rankFrame.spriteName = Client.ITEM.GetItemRankFrame(data.cRank, type);

            icon.atlas = atlasItem;
            icon.spriteName = data.ItemData.pSprite;

            elementFrame.atlas = atlasCommon;
            Client.UtilityUI.SetItemElement(elementFrame, data.ItemData);

            icon.transform.localScale = new Vector3(67, 62, 1);
        }
    }
}
