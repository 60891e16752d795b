/*
 * Fills a result panel that compares an item before and after a change. Five attributes (max HP,
 * physical and magic attack and defence) show the old value and a colored difference. Buff rows
 * show the new buff name, its comment and any level gain. ShowResult drives this, reading
 * attributes from EquipAttr and buffs from each item's equipment data. Each buff row also grows
 * the background and pushes the OK button down. ShowResultRank formats a rank change in the same
 * style.
 */
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;


public class NodeResultPanel : MonoBehaviour
{
    #region Variables
    public UISprite m_NodeBG;
    public GameObject m_OkBtn;
    public GameObject[] m_BuffInfoObjs;

    public UILabel m_TextOldHP;
    public UILabel m_TextResHP;

    public UILabel m_TextOldAtkPhy;
    public UILabel m_TextResAtkPhy;

    public UILabel m_TextOldDefPhy;
    public UILabel m_TextResDefPhy;

    public UILabel m_TextOldAtkMag;
    public UILabel m_TextResAtkMag;

    public UILabel m_TextOldDefMag;
    public UILabel m_TextResDefMag;


    public UILabel m_TextOldRankChar;
    public UILabel m_TextResRankChar;

    public UILabel m_TextOldRankJob;
    public UILabel m_TextResRankJob;

    public UILabel[] m_TextBuffNames;
    public UILabel[] m_TextAddBuffLVs;
    public UILabel[] m_TextBuffComments;

    #endregion
    //===================================================================
    public void ShowResult(DB_ITEM_DATA oldItem, DB_ITEM_DATA newItem)
    {
        _ATTRIB_ oldAttr = oldItem.EquipAttr;
        _ATTRIB_ newAttr = newItem.EquipAttr;

        ShowResultValue(m_TextOldHP, m_TextResHP, oldAttr[_ATTRIB_.Index.MAX_HP], newAttr[_ATTRIB_.Index.MAX_HP]);
        ShowResultValue(m_TextOldAtkPhy, m_TextResAtkPhy, oldAttr[_ATTRIB_.Index.ATTACK], newAttr[_ATTRIB_.Index.ATTACK]);
        ShowResultValue(m_TextOldDefPhy, m_TextResDefPhy, oldAttr[_ATTRIB_.Index.DEFEND], newAttr[_ATTRIB_.Index.DEFEND]);

        ShowResultValue(m_TextOldAtkMag, m_TextResAtkMag, oldAttr[_ATTRIB_.Index.MAGIC_ATTACK], newAttr[_ATTRIB_.Index.MAGIC_ATTACK]);
        ShowResultValue(m_TextOldDefMag, m_TextResDefMag, oldAttr[_ATTRIB_.Index.MAGIC_DEFEND], newAttr[_ATTRIB_.Index.MAGIC_DEFEND]);


        DB_EQUIP_ITEM_DATA oldEquip = DB_EQUIP_ITEM_DATA.Load(oldItem);
        // An item without equipment data yields null, and then ShowBuffInfo fills no buff rows.
        uint[] oldBuffs = (oldEquip == null) ? null : oldEquip.GetAllBuffs(oldItem).ToArray();
        DB_EQUIP_ITEM_DATA newEquip = DB_EQUIP_ITEM_DATA.Load(newItem);
        uint[] newBuffs = (newEquip == null) ? null : newEquip.GetAllBuffs(newItem).ToArray();

        ShowBuffInfo(m_TextBuffNames, m_TextAddBuffLVs, m_TextBuffComments,oldBuffs, newBuffs);
    }

    public void ShowResultRank(UILabel uiOldL, UILabel uiResL ,long old, int res)
    {
        // old % 6 picks one of six consecutive strings starting at 4031; for example, old 14 gives
        // string 4033. Only the sign of res matters for the second label.
        byte RankType = (byte)(old % 6);

        uiOldL.text = string.Empty + TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._STRING_>.GetData(4031u + RankType).pString;
        string strTag = (res > 0) ? "[00FF00]" + TELRELIN.GameData._STRING_.GetString(4212) : "[FF0000]" + TELRELIN.GameData._STRING_.GetString(4213);

        if (0 != res)
        {
            uiResL.text = "( " + strTag + "[-] )";
        }
        else
        {
            uiResL.text = "( " + TELRELIN.GameData._STRING_.GetString(4214) + " )";
        }



    }

    public void ShowResultValue(UILabel uiOldL, UILabel uiResL, long old, long newAttr)
    {
        // Colors use NGUI's [RRGGBB]...[-] markup. For example, old 120 and new 150 give "(
        // [00FF00]+30[-] )", while old 150 and new 120 give "( [FF0000]-30[-] )", with the minus
        // coming from the number itself.
        int add = (int)(newAttr - old);
        uiOldL.text = old.ToString();
        string strTag = (add > 0) ? "[00FF00]+" : "[FF0000]";
        if (0 != add)
        {
            uiResL.text = "( " + strTag + add + "[-] )";
        }
        else
        {
            uiResL.text = "( " + TELRELIN.GameData._STRING_.GetString(4214) + " )";
        }
        TweenAlpha tAlpha = uiResL.gameObject.GetComponent<TweenAlpha>();
        if (tAlpha != null)
        {
            // Reset restarts the fade, and the fade runs only when the value changed, so unchanged
            // rows stay still.
            tAlpha.Reset();
            tAlpha.enabled = !(0 == add);
        }
    }

    public void ShowBuffInfo(UILabel[] nameLabels, UILabel[] levelLables, UILabel[] commentLabels, uint[] oldBuffIDs, uint[] newBuffIDs)
    {
        if (null == oldBuffIDs || null == newBuffIDs )
        {
            return;
        }

        // Rows follow oldBuffIDs, and past the end of newBuffIDs ElementAtOrDefault gives ID 0.
        // The loop stops at the first ID whose buff data is missing, leaving the later rows as
        // they were.
        for (int i = 0; i < oldBuffIDs.Length; i++)
        {
            TELRELIN.GameData._BUFF_ oldBuffData = _GAME_SETTING_<uint, _BUFF_>.GetData(oldBuffIDs.ElementAtOrDefault(i));
            TELRELIN.GameData._BUFF_ newBuffData = _GAME_SETTING_<uint, _BUFF_>.GetData(newBuffIDs.ElementAtOrDefault(i));
            if (oldBuffData == null) TELRELIN.Logger.Instance.Warning("Old buffdata is null Buff ID : " + oldBuffIDs.ElementAtOrDefault(i));
            if (newBuffData == null) TELRELIN.Logger.Instance.Warning("New buffdata is null Buff ID : " + newBuffIDs.ElementAtOrDefault(i));
            if (oldBuffData == null || newBuffData == null) break;



            // For row i the background grows to 618 + 156·i and the OK button drops to -565 -
            // 160·i; for example, row 2 gives 930 and -885.
            m_NodeBG.transform.localScale = new Vector3(690, 618 + (i * 156), 1);
            m_OkBtn.transform.localPosition = new Vector3(722, -565 - (i * 160), 0);

            m_BuffInfoObjs[i].SetActive(true);
            // The level label is hidden first, so a row without a level change shows no stale
            // level text.
            levelLables[i].SetActive(false);
            nameLabels[i].text = newBuffData.pName;

            Vector3 nameLoc = nameLabels[i].transform.localPosition;
            if (oldBuffData.id != newBuffData.id)
            {
                levelLables[i].SetActive(true);
                // Places the level text right after the name, at the name's x plus its drawn width
                // (relativeSize.x times scale.x).
                float textWidth = nameLoc.x + (nameLabels[i].relativeSize.x * nameLabels[i].transform.localScale.x);
                // The gain is the difference of the two buffs' cLevel; for example, going from 2
                // to 3 shows +LV1.
                int level = newBuffData.cLevel - oldBuffData.cLevel;

                levelLables[i].transform.localPosition = new Vector3(textWidth, nameLoc.y, nameLoc.z);
                levelLables[i].text = " ([00FF00] +LV" + level + "[-] )";
            }

            commentLabels[i].text = newBuffData.pComment;
        }
    }
}
