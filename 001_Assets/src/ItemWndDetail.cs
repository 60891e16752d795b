/*
 * Shows a detail popup for one inventory item and lets the player act on it. Create loads the
 * prefab and then passes the item to LoadItemData. LoadItemData fills either a plain item panel or
 * an equipment panel, and it decides which action buttons appear based on which other windows are
 * open. The button handlers then send use or lock packets, open merge windows, or open a job
 * picker. For experience items the job picker is followed by a yes/no dialog. The element readers
 * record running maxima in instance fields, and the hex diagrams later divide by those maxima, so
 * the element labels must be filled before the diagrams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class ItemWndDetail : BaseWnd
{
    /// <summary>
    /// Set by Create to the most recently created window.
    /// </summary>
    public static ItemWndDetail g_Instance;
    /// <summary>
    /// Set to the shown item when going to merge, and cleared by the back button.
    /// </summary>
    public static DB_ITEM_DATA g_ItemSelected;

    public UISprite m_TypeBg;
    public UILabel m_WndCaption;
    public UILabel m_ItemName;
    public UILabel m_ItemType;
    public UILabel m_ItemRank;
    public UILabel m_BtnLockLable;

    public GameObject m_WndSkillDetail;
    public NodeHexTri m_hexDiagram;
    public NodeHexTri m_hexDiagram2;

    public GameObject m_InfoItemRoot;
    public UILabel m_ItemComment;
    public GameObject m_InfoEqpRoot;

    public GameObject m_InfoEqpAttrib;
    public GameObject m_InfoEqpElement;
    public UILabel m_BattlePower;

    public UILabel m_EqpHP;
    public UILabel m_HPNumber;
    public UILabel m_EqpSP;
    public UILabel m_SPNumber;
    public UILabel m_EqpAtkPhy;
    public UILabel m_AtkPhyNumber;
    public UILabel m_EqpDefPhy;
    public UILabel m_DefPhyNumber;
    public UILabel m_EqpAtkMag;
    public UILabel m_AtkMagNumber;
    public UILabel m_EqpDefMag;
    public UILabel m_DefMagNumber;
    public UILabel m_EqpDodge;
    public UILabel m_DodgeNumber;
    public UILabel m_EqpHit;
    public UILabel m_HitNumber;
    public UILabel m_EqpCritical;
    public UILabel m_CriticalNumber;
    public UILabel m_EqpSkillComment;

    public UILabel m_ATK_light;
    public UILabel m_DEF_light;
    public UILabel m_ATK_dark;
    public UILabel m_DEF_dark;
    public UILabel m_ATK_fire;
    public UILabel m_DEF_fire;
    public UILabel m_ATK_aqua;
    public UILabel m_DEF_aqua;
    public UILabel m_ATK_wind;
    public UILabel m_DEF_wind;
    public UILabel m_ATK_land;
    public UILabel m_DEF_land;

    public GameObject m_BtnLockEqp;
    public GameObject m_BtnLockItem;
    public GameObject m_BtnMerge;
    public GameObject m_BtnEquipe;
    public GameObject m_BtnUse;

    public UISprite m_EnableJobIcon;
    public GameObject m_EnableJob;
    public UITable m_EnableJobTable;

    /// <summary>
    /// Running maxima of the damage and resist element values, updated as GetEqpElementData reads
    /// them. LoadItemData later uses them as the hex diagram divisors.
    /// </summary>
    private int m_EleAtkMax = int.MinValue;
    private int m_EleResMax = int.MinValue;
    private DB_ITEM_DATA m_ItemDataDB;
    private NodeItem m_NodeItem;
    public GameObject m_NodeItemAnchor;

    /// <summary>
    /// Holds the picker opened for experience items so that a later call can destroy it first.
    /// </summary>
    private JobPicker JobPicker;

    /// <summary>
    /// Job icon sprites: the template sprite followed by any clones made for extra jobs.
    /// </summary>
    private List<UISprite> m_EnableJobIconList = new List<UISprite>();
    public GameObject m_TextGridBuffComment;
    public GameObject[] m_BuffComment;
    public UISprite[] m_BuffCommentSprite;
    public UILabel[] m_BuffCommentName;
    public UILabel[] m_BuffCommentLable;
    public UITable m_BuffCommentUITable;

    /// <summary>
    /// Returns null, without loading anything, while a tutorial window exists, so callers must
    /// check the result. Otherwise it loads the prefab under the main panel's foreground at z -100,
    /// fills it from data, and moves the whole hierarchy onto the main camera's layer.
    /// </summary>
    public static ItemWndDetail Create(DB_ITEM_DATA data)
    {
        if (TutorialWnd.Instance)
        {
            TELRELIN.Logger.Instance.Warning("Break ItemWndDetail Create by TutorialWnd exists return null");
            return null;
        }
        g_Instance = DataLoadManager.Instance.LoadUI<ItemWndDetail>("CalraRio/ItemWnd/ItemWndDetail");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.transform.localPosition = new Vector3(0, 0, -100);

        g_Instance.SetInitial();
        g_Instance.LoadItemData(data);
        NGUITools.SetLayer(g_Instance.gameObject, Cameras.Instance.CameraMain.gameObject.layer);
        return g_Instance;
    }

    public void SetInitial()
    {
        m_ItemName.text = string.Empty;
        m_ItemType.text = string.Empty;
        m_ItemRank.text = string.Empty;
    }

    /// <summary>
    /// A null item closes the window immediately. Otherwise it shows either the plain comment panel
    /// or the equipment panel, which opens on the attribute tab.
    /// </summary>
    public void LoadItemData(DB_ITEM_DATA dbid)
    {
        if (dbid == null)
        {
            OnClose();
            return;
        }
        m_ItemDataDB = dbid;

        if (_ITEM_EquipExpansion.IsEquipment(dbid.ItemData) == false)
        {
            m_WndCaption.text = _STRING_.GetString(4130);
            m_InfoItemRoot.SetActive(true);
            m_InfoEqpRoot.SetActive(false);
            m_ItemComment.text = m_ItemDataDB.ItemData.pComment;
        }
        else
        {
            m_WndCaption.text = _STRING_.GetString(4120);
            m_InfoItemRoot.SetActive(false);
            m_InfoEqpRoot.SetActive(true);
            m_InfoEqpAttrib.SetActive(true);
            m_InfoEqpElement.SetActive(false);

            // Buff rows are filled first; the stat labels below do not depend on them.
            GetEqpBuffComment();

            m_EqpHP.text = GetEqpBasicData(_ATTRIB_.Index.MAX_HP, true);
            m_HPNumber.text = GetEqpBasicData(_ATTRIB_.Index.MAX_HP, false);
            m_EqpSP.text = GetEqpBasicData(_ATTRIB_.Index.MAX_MP, true);
            m_SPNumber.text = GetEqpBasicData(_ATTRIB_.Index.MAX_MP, false);
            m_EqpAtkPhy.text = GetEqpBasicData(_ATTRIB_.Index.ATTACK, true);
            m_AtkPhyNumber.text = GetEqpBasicData(_ATTRIB_.Index.ATTACK, false);
            m_EqpDefPhy.text = GetEqpBasicData(_ATTRIB_.Index.DEFEND, true);
            m_DefPhyNumber.text = GetEqpBasicData(_ATTRIB_.Index.DEFEND, false);
            m_EqpAtkMag.text = GetEqpBasicData(_ATTRIB_.Index.MAGIC_ATTACK, true);
            m_AtkMagNumber.text = GetEqpBasicData(_ATTRIB_.Index.MAGIC_ATTACK, false);
            m_EqpDefMag.text = GetEqpBasicData(_ATTRIB_.Index.MAGIC_DEFEND, true);
            m_DefMagNumber.text = GetEqpBasicData(_ATTRIB_.Index.MAGIC_DEFEND, false);
            m_EqpHit.text = GetEqpBasicData(_ATTRIB_.Index.HIT, true);
            m_HitNumber.text = GetEqpBasicData(_ATTRIB_.Index.HIT, false);
            m_EqpDodge.text = GetEqpBasicData(_ATTRIB_.Index.DODGE, true);
            m_DodgeNumber.text = GetEqpBasicData(_ATTRIB_.Index.DODGE, false);
            m_EqpCritical.text = GetEqpBasicData(_ATTRIB_.Index.CRITICAL, true);
            m_CriticalNumber.text = GetEqpBasicData(_ATTRIB_.Index.CRITICAL, false);

            m_BattlePower.text = PlayerParams.Instance.Attribute.Power.ToString();

            // These twelve reads also update m_EleAtkMax and m_EleResMax, so they must run before
            // the divisors below are taken.
            m_ATK_aqua.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Water);
            m_ATK_dark.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Dark);
            m_ATK_fire.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Fire);
            m_ATK_land.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Earth);
            m_ATK_light.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Light);
            m_ATK_wind.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Air);

            m_DEF_aqua.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Water);
            m_DEF_dark.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Dark);
            m_DEF_fire.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Fire);
            m_DEF_land.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Earth);
            m_DEF_light.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Light);
            m_DEF_wind.text = string.Empty + GetEqpElementData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Air);

            // A maximum of zero becomes 1 to avoid dividing by zero. For example, with light
            // damage 20, fire 40 and the rest 0, the divisor is 40: light plots 0.5, fire 1.0, and
            // the zeros are raised to 0.1 by GetEqpHexData.
            var hex1Div = (m_EleAtkMax == 0) ? 1 : m_EleAtkMax;
            m_hexDiagram.OnSetHexDiagram(GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Light, hex1Div),
                                         GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Fire, hex1Div),
                                         GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Air, hex1Div),
                                         GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Dark, hex1Div),
                                         GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Water, hex1Div),
                                         GetEqpHexData(_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN, Element.Earth, hex1Div), 64);
            var hex2Div = (m_EleResMax == 0) ? 1 : m_EleResMax;
            m_hexDiagram2.OnSetHexDiagram(GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Light, hex2Div),
                                          GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Fire, hex2Div),
                                          GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Air, hex2Div),
                                          GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Dark, hex2Div),
                                          GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Water, hex2Div),
                                          GetEqpHexData(_ATTRIB_.Index.ELEMENT_RESIST_BEGIN, Element.Earth, hex2Div), 64);
        }

        // Hands the current node (null on the first load), the anchor and the item to
        // NodeItem.Refresh and keeps the node it returns. The lock label at the end of this method
        // reads from that node.
        var initParam = new NodeItemInitParams();
        initParam.m_NodeItem = m_NodeItem;
        initParam.m_Anchor = m_NodeItemAnchor;
        initParam.m_eqpItem = m_ItemDataDB;
        m_NodeItem = NodeItem.Refresh(initParam);

        m_ItemName.text = string.Empty + m_ItemDataDB.ItemData.pName;
        m_ItemType.text = _ITEM_.GetTypeName(m_ItemDataDB.ItemType);
        // Stretches the type badge to the text length. For example, a four-character type gives an
        // x scale of 4*20+24 = 104.
        m_TypeBg.transform.localScale = new Vector3(m_ItemType.text.Length*20 + 24, m_TypeBg.transform.localScale.y, 1); 
        var fr = (ItemRank)m_ItemDataDB.cRank;
        // Ranks above GR are clamped to GR, so the string id stays between 4031 and 4031+GR.
        if (fr > ItemRank.GR) fr = ItemRank.GR;
        m_ItemRank.text = _STRING_.GetString(4031 + (uint)fr);

        var pp = TELRELIN.Data.PlayerParams.Instance;
        // Emblem, celestial girl name and title types get neither the use nor the merge button,
        // and titles also get no lock button.
        var isUsePage = (m_ItemDataDB.ItemType != ItemType.FunctionEmblem 
                        && m_ItemDataDB.ItemType != ItemType.FunctionCelestialGirlName 
						&& m_ItemDataDB.ItemType != ItemType.FunctionTitle
						);
        var canAction = (m_ItemDataDB.ItemType != ItemType.FunctionTitle);
        // Equipping is offered only for equipment that is neither worn nor part of an equipment
        // set.
        var isEqpChange = _ITEM_EquipExpansion.IsEquipment(m_ItemDataDB.ItemData) 
                        && !pp.IsEquipped(m_ItemDataDB) && !pp.IsInEqpset(m_ItemDataDB);

        // Action buttons appear only when the popup is opened over the bag in NONE mode, the
        // hotkey, attribute, equip change or picker windows. In every other case all five buttons
        // are hidden.
        if ((ItemWndBag.g_Instance != null && ItemWndBag.g_Instance.m_ModeNow == ItemWndBag.MODE.NONE)
        || (ItemWndHotkey.g_Instance != null)
        || (AttribWnd.g_Instance != null)
        || (EquipChangeWnd.g_Instance != null)
        || ItemWndPicker.g_Instance != null)
        {
            m_BtnLockEqp.SetActive(true);
            m_BtnMerge.SetActive(isUsePage);
            m_BtnEquipe.SetActive(isEqpChange);
            m_BtnUse.SetActive(isUsePage);
            m_BtnLockItem.SetActive(canAction);
            // With use and merge enabled, use and lock sit at x 144 and -144. Without them, lock
            // centres at 0. Merge moves to x 207 when the equip button takes the centre.
            m_BtnUse.transform.localPosition = new Vector3(isUsePage ? 144 : 0, -479, 0);
            m_BtnLockItem.transform.localPosition = new Vector3(isUsePage ? -144 : 0, -479, 0);
            m_BtnMerge.transform.localPosition = new Vector3(isEqpChange ? 0 : 207, -479, 0);
        }
        else
        {
            m_BtnLockEqp.SetActive(false);
            m_BtnLockItem.SetActive(false);

            m_BtnMerge.SetActive(false);
            m_BtnEquipe.SetActive(false);
            m_BtnUse.SetActive(false);
        }

        SetEnableJobIcon(m_ItemDataDB.ItemType);
        // The lock button text follows the node's lock-icon state at load time; locking does not
        // refresh it here.
        m_BtnLockLable.text = _STRING_.GetString(m_NodeItem.NeedShowLockIcon(dbid) ? 4134u : 4132u);
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }

    public void OnBtnBack()
    {
        g_ItemSelected = null;
        OnClose();
    }

    /// <summary>
    /// Experience items go through the job-choice flow. Every other type, including equipment
    /// reached through OnBtnEqpChange, sends a use packet with the item's unique id.
    /// </summary>
    public void OnBtnItemUse()
    {
        var dbid = m_ItemDataDB;
        var type = dbid.ItemType;
        switch (type)
        {
            case ItemType.Exp:
                UseExpItem(dbid);
                break;

            default:
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_UseItem() { item = dbid.UniqID });
                break;
        }
    }

    void UseExpItem(DB_ITEM_DATA data)
    {
        // The first item parameter selects the target, and only the Player target is handled; any
        // other value only logs a warning.
        var target = (_ITEM_.ExpTarget)data.ItemData.uParam[0];
        switch (target)
        {
            case _ITEM_.ExpTarget.Player:
                UseExpItemForPlayer(data);
                break;

            default:
                TELRELIN.Logger.Instance.Warning("Unknow exp target param of item#{0}: {1}", data.ItemID, target);
                break;
        }
    }

    /// <summary>
    /// Destroys this popup and any earlier picker, then loads a new picker. Its callback stores the
    /// picker and wires it up: back destroys it, while picking a job or choosing the current job
    /// both lead to the confirmation in SelectJobToAddExp.
    /// </summary>
    void UseExpItemForPlayer(DB_ITEM_DATA data)
    {
        Destroy(gameObject);
        if (JobPicker)
            Destroy(JobPicker.gameObject);
        JobPicker.LoadSelectAddExp((view) =>
        {
            JobPicker = view;
            view.OnBack += v => Destroy(v.gameObject);
            view.OnPick += (v, j) => SelectJobToAddExp(v, data, j);
            view.OnClickCurrent += (v) => SelectJobToAddExp(v, data, PlayerParams.Instance.Jobs.CurrentType);
        });
    }

    /// <summary>
    /// An unknown job id only logs a warning and leaves the picker open. Otherwise a yes/no dialog
    /// asks for confirmation using string 1085 formatted with the job and item names. Both answers
    /// destroy the picker, and only yes sends the use packet with Target set to the job id.
    /// </summary>
    void SelectJobToAddExp(JobPicker view, DB_ITEM_DATA itemData, uint jobId)
    {
        var job = _GAME_SETTING_<uint, _JOB_>.GetData(jobId);
        if (job == null)
        {
            UnityEngine.Debug.LogWarningFormat("Job#{0} setting not found.", jobId);
            return;
        }
        var command = _STRING_.Format(1085, job.pName, itemData.ItemData.pName);
        CommonAskWnd.CreateCommonYesNoWnd(string.Empty, command,
            () =>
            {
                Destroy(view.gameObject);
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_UseItem() { item = itemData.UniqID, Target = jobId });
                return true;
            },
            () =>
            {
                Destroy(view.gameObject);
                return true;
            }
        );
    }

    /// <summary>
    /// Sends a lock request only when the item has settings and they are marked lockable. A missing
    /// setting logs the unique and item ids, and a non-lockable item does nothing.
    /// </summary>
    public void OnBtnItemLock()
    {
        var dbid = m_ItemDataDB;
        var idata = dbid.ItemData;
        if (idata == null)
        {
            TELRELIN.Logger.Instance.Warning("ItemData#{0} setting#{1} is null", dbid.UniqID, dbid.ItemID);
            return;
        }
        if (false == idata.Lockable)
        {
            return;
        }
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_LockItem { itemID = dbid.UniqID });
    }

    public void OnBtnEqpInfoAttrib()
    {
        m_InfoEqpAttrib.gameObject.SetActive(true);
        m_InfoEqpElement.gameObject.SetActive(false);
    }

    public void OnBtnEqpInfoElement()
    {
        m_InfoEqpAttrib.gameObject.SetActive(false);
        m_InfoEqpElement.gameObject.SetActive(true);
    }

    /// <summary>
    /// Publishes the item in g_ItemSelected. It then either creates a material window seeded with
    /// the item or tells the open merge window to jump to its material step, and closes this popup
    /// in both cases.
    /// </summary>
    public void OnBtnGoMerge()
    {
        TELRELIN.Logger.Instance.Debug(" -- OnBtnGoMerge ");
        g_ItemSelected = m_ItemDataDB;
        if (BaseWnd.NowWndItemMerge == null)
        {
            var matWnd = ItemWndMergeMat.Create();
            matWnd.SetData(m_ItemDataDB);
        }
        else
        {
            BaseWnd.NowWndItemMerge.StartJumpToMat();
        }
        OnClose();
    }

    /// <summary>
    /// Rejects the item when the player's outlook sex cannot use it (checked only if the stage and
    /// outlook exist), or when it is a weapon already in the weapon slot. Anything else passes.
    /// </summary>
    private bool IsProperEqp()
    {
        if (StageSelf.g_Instance && StageSelf.g_Instance.m_Outlook != null
        && m_ItemDataDB.ItemData.ForSex(StageSelf.g_Instance.m_Outlook.Sex) == false)
        {
            return false;
        }
        if (_ITEM_EquipExpansion.IsWeapon(m_ItemDataDB.ItemData))
        {
            EquipManager eqpMgr = PlayerParams.Instance.EquipManager;
            if (m_ItemDataDB == eqpMgr.GetActual(EquipSlot.WEAPON))
            {
                return false;
            }
        }
        return true;
    }

    public void OnBtnEqpChange()
    {
        if (!IsProperEqp())
        {
            return;
        }
        OnBtnItemUse();
    }

    public void OnBtnEqpSkillDetail()
    {
        m_WndSkillDetail.gameObject.SetActive(true);
    }

    public void OnBtnSkillDetailBack()
    {
        m_WndSkillDetail.gameObject.SetActive(false);
    }
    /// <summary>
    /// Wraps a value in NGUI colour tags: green when positive, red otherwise, and empty when zero.
    /// For example, 15 gives "[00AA00]15[-]".
    /// </summary>
    static string GetColoredValueString(int v, string pre = "", string post = "")
    {
        var tag = (v > 0) ? "[00AA00]" + pre : "[FF0000]" + pre;
        return (v == 0) ? string.Empty : tag + v + post + "[-]";
    }

    /// <summary>
    /// Normalises an element value by hBase with a floor of 0.1, so empty axes still draw a small
    /// point. For example, 10/40 = 0.25, while 2/40 = 0.05 becomes 0.1.
    /// </summary>
    private float GetEqpHexData(_ATTRIB_.Index eBase, Element idx, float hBase)
    {
        float data = GetEqpElementData(eBase, idx) / (float)hBase;
        data = 0.1f > data ? 0.1f : data;
        return data;
    }

    /// <summary>
    /// Reads the attribute at base plus the element's offset. As a side effect it raises the
    /// matching running maximum for damage or resist bases; other bases update nothing.
    /// </summary>
    private int GetEqpElementData(_ATTRIB_.Index eBase, Element idx)
    {
        var attrib = m_ItemDataDB.EquipAttr;
        var data = attrib[eBase + (uint)idx];

        if (eBase == _ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN && m_EleAtkMax < data)
        {
            m_EleAtkMax = data;
        }
        else if (eBase == _ATTRIB_.Index.ELEMENT_RESIST_BEGIN && m_EleResMax < data)
        {
            m_EleResMax = data;
        }
        return data;
    }

    /// <summary>
    /// Returns either the string-table label or the value text for one of nine stats; unmapped
    /// stats give an empty string. Values that are zero or negative show as "0", and positive ones
    /// are shown in green.
    /// </summary>
    private string GetEqpBasicData(_ATTRIB_.Index idx, bool isAttribName)
    {
        Func<uint> areaString = () =>
        {
            switch (idx)
            {
                case _ATTRIB_.Index.MAX_HP: return 3701;
                case _ATTRIB_.Index.MAX_MP: return 3702;
                case _ATTRIB_.Index.ATTACK: return 3547;
                case _ATTRIB_.Index.DEFEND: return 3549;
                case _ATTRIB_.Index.MAGIC_ATTACK: return 3548;
                case _ATTRIB_.Index.MAGIC_DEFEND: return 3550;
                case _ATTRIB_.Index.HIT: return 3707;
                case _ATTRIB_.Index.DODGE: return 3708;
                case _ATTRIB_.Index.CRITICAL: return 3709;
                default: return 0;
            }
        };
        var attrib = m_ItemDataDB.EquipAttr;
        var str = areaString();
        if (str > 0)
        {
            if (isAttribName)
            {
                return _STRING_.GetString(str);
            }
            else
            {
                return (attrib[idx] > 0) ? GetColoredValueString(attrib[idx]) : "0";
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Equipment without equip data gets an empty buff list. Each buff found fills the next row,
    /// with its name followed by string 3112 and its level. Ids with no buff setting are skipped
    /// without using a row, and rows after the last filled one are hidden before the table is
    /// repositioned. The row arrays must have at least as many entries as the buffs found.
    /// </summary>
    void GetEqpBuffComment()
    {
        var eqpItem = DB_EQUIP_ITEM_DATA.Load(m_ItemDataDB);
        var buffIDs = eqpItem == null ? new uint[] { } : eqpItem.GetAllBuffs(m_ItemDataDB).ToArray();
        var l = 0;
        for (int i = 0; i < buffIDs.Length; i++)
        {
            var data = _GAME_SETTING_<uint, _BUFF_>.GetData(buffIDs[i]);
            if (data == null) continue;
            if (!m_TextGridBuffComment.activeSelf) m_TextGridBuffComment.SetActive(true);
            m_BuffCommentName[l].text = data.pName +  _STRING_.GetString(3112) + data.cLevel; 
            // An empty buff comment leaves the row's comment label as it was.
            if(data.pComment != string.Empty) m_BuffCommentLable[l].text = _STRING_.GetString(3587) + ": " + data.pComment;
            SetSpriteBGScale(m_BuffCommentLable[l],m_BuffCommentSprite[l]);
            l++;
        }
        for (int i = 0; i < m_BuffComment.Length; i++)
        {
            if (i > l - 1) m_BuffComment[i].SetActive(false);
        }
        m_BuffCommentUITable.repositionNow = true;
    }

    /// <summary>
    /// Does nothing when the item type has no enabled jobs. Otherwise the template icon is hidden
    /// and reused as the first slot, and clones are made under the table, at z -5, for each further
    /// job.
    /// </summary>
    private void SetEnableJobIcon(ItemType itemType)
    {
        var jobList = _JOB_.ItemTypeToEnableJob(itemType);
        if (jobList.Count > 0)
        {
            m_EnableJob.SetActive(true);
            m_EnableJobIcon.SetActive(false);
            m_EnableJobIconList.Add(m_EnableJobIcon);

            var cnt = 0;
            foreach (var itemIcon in jobList)
            {
                // Stops at the first job id of 100 or more, leaving later jobs without icons.
                if (itemIcon >= 100)
                {
                    break;
                }
                if (m_EnableJobIconList.Count - 1 < cnt)
                {
                    var copy = Instantiate(m_EnableJobIcon.gameObject);
                    var p = copy.transform.localPosition;
                    NGUITools.SetLayer(copy, m_EnableJobTable.gameObject.layer);
                    copy.transform.parent = m_EnableJobTable.transform;
                    copy.transform.localPosition = new Vector3(p.x, p.y, -5);

                    m_EnableJobIconList.Add(copy.GetComponent<UISprite>());
                }

                UtilityUI.SetJobIcon(m_EnableJobIconList[cnt], itemIcon);
                cnt++;
                if (cnt >= jobList.Count)
                {
                    break;
                }
            }
            // Shifts the job row left by 40 per icon from 451, but never below 225. For example, 3
            // icons give 331, and 6 icons give 211, which is raised to 225.
            float temp = 451 - (40 * m_EnableJobIconList.Count);
            m_EnableJob.transform.localPosition = new Vector3((temp > 225f) ? temp : 225, -72, 0);
        }
    }

    /// <summary>
    /// Grows the background sprite so it reaches 13 units below the label's bottom edge; it never
    /// shrinks. For example, a label at y -20 with relative height 3 and y scale 20 ends at -80.
    /// With the sprite at y 0 the needed height is 80, so a y scale of 60 becomes 93.
    /// </summary>
    private void SetSpriteBGScale(UILabel lable,UISprite sprite)
    {
        float pos = lable.transform.localPosition.y - (lable.relativeSize.y * lable.transform.localScale.y);
        pos = sprite.transform.localPosition.y - pos;
        Vector3 local = sprite.transform.localScale;
        if(local.y <= pos) sprite.transform.localScale = new Vector3(local.x, pos + 13,local.z);
    }
}
