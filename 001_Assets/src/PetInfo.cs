/*
 * Drives the pet window. Create loads it under the stage menu. SetData fills the labels, bars and
 * element table from a pet attribute packet, and rebuilds the icon and 3D model only when the pet
 * item's unique ID changes. The AI buttons, the long press, the feed button and the revive
 * countdown all send requests through NetworkTask. The chosen food item is kept in m_DBFeedItem,
 * and UpDBFeedItemData looks it up again in the bag. Start hooks tap and press on the open button,
 * then waits for item data before showing the icon and picking a default food.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Game.AttribSystem;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;

/// <summary>
/// 宠物窗口
/// </summary>
public class PetInfo : MonoBehaviour
{
    /// <summary>
    /// 实例
    /// </summary>
    public static PetInfo g_Instance;

    /// <summary>
    /// 宠物界面选单
    /// </summary>
    public GameObject m_Menu;
    /// <summary>
    /// 宠物信息界面1
    /// </summary>
    public GameObject m_AttribPage1;
    /// <summary>
    /// 宠物信息界面2
    /// </summary>
    public GameObject m_AttribPage2;
    /// <summary>
    /// 宠物选宠物界面
    /// </summary>
    public GameObject m_ChangePet;
    /// <summary>
    /// 模型底下
    /// </summary>
    public Transform m_ModelRoot;
    /// <summary>
    /// 开关按钮
    /// </summary>
    public GameObject m_OpenPageButton;
    /// <summary>
    /// 开关按钮文字
    /// </summary>
    public UILabel m_PageBtnLabel;
    /// <summary>
    /// 开关按钮的LEVEL
    /// </summary>
	public UILabel m_BtnLevel;
    /// <summary>
    /// 宠物图框
    /// </summary>
    public UISprite m_Frame;
    /// <summary>
    /// 宠物图示
    /// </summary>
    public UISprite m_PetIcon;
    /// <summary>
    /// 宠物属性
    /// </summary>
    public UISprite m_Element;
    /// <summary>
    /// 死亡显示秒数
    /// </summary>
    public UISprite m_CountdownSprite;
    /// <summary>
    /// 跟随AI
    /// </summary>
    public UIImageButton m_AIFollow;
    /// <summary>
    /// 协助AI
    /// </summary>
    public UIImageButton m_AIAssist;
    /// <summary>
    /// 攻击AI
    /// </summary>
    public UIImageButton m_AIAggressive;
		/// <summary>
		/// 宠物名称
		/// </summary>
		public UILabel m_PetName;
    /// <summary>
    /// 战斗力
    /// </summary>
    public UILabel m_Power;
    /// <summary>
    /// 品阶
    /// </summary>
    public UILabel m_Rank;
    /// <summary>
    /// 等级
    /// </summary>
    public UILabel m_Level;
    public UILabel m_HP;
    public UILabel m_MP;
    public UILabel m_Exp;
    /// <summary>
    /// 经验值长度
    /// </summary>
    public UISprite m_EXPRateBar;
    /// <summary>
    /// 经验值数值
    /// </summary>
    public UILabel m_EXPRateNum;
    public UILabel m_Repletion;
    /// <summary>
    /// repletion長度
    /// </summary>
    public UISprite m_RepletionBar;
		/// <summary>
		/// 攻击
		/// </summary>
    public UILabel m_Attack;
		/// <summary>
		/// 防御
		/// </summary>
    public UILabel m_Defend;
		/// <summary>
		/// 技攻
		/// </summary>
    public UILabel m_MagicAttack;
		/// <summary>
		/// 技防
		/// </summary>
    public UILabel m_MagicDefend;
		/// <summary>
		/// 命中
		/// </summary>
    public UILabel m_Hit;
		/// <summary>
		/// 回避
		/// </summary>
    public UILabel m_Dodge;
		/// <summary>
		/// 暴击
		/// </summary>
    public UILabel m_Critical;
    /// <summary>
    /// 切换宠物按钮
    /// </summary>
    public UILabel m_SwitchButtonText;
    public UILabel m_AttackLigh;
    public UILabel m_AttackDark;
    public UILabel m_AttackFire;
		public UILabel m_AttackWater;
		public UILabel m_AttackWind;
		public UILabel m_AttackLand;

    public UILabel m_DefendLigh;
    public UILabel m_DefendDark;
    public UILabel m_DefendFire;
    public UILabel m_DefendWater;
    public UILabel m_DefendWind;
    public UILabel m_DefendLand;

    public GameObject m_ChooseFeed;
    public UISprite m_FeedFrame;
    public UISprite m_FeedIcon;
    public UISprite m_FeedElement;
    public UIGrid m_FeedGrid;
    public UILabel m_FeedItemNum;
    public UIScrollBar m_ScrollBar;
    public UIGrid m_PetGrid;
    public UIScrollBar m_PetScrollBar;
    /// <summary>
    /// Cumulative experience at the start of the current level, taken from the _EXP_ table in
    /// SetData; SetExp measures progress from here.
    /// </summary>
    public long m_ExpLower;
    /// <summary>
    /// Starts at long.MaxValue, so until SetData finds an _EXP_ entry, SetExp only treats exp equal
    /// to that maximum as a full bar.
    /// </summary>
    public long m_ExpUpper = 9223372036854775807;
    public Animation m_Model;
    /// <summary>
    /// Y rotation of the preview model. It is reset to 180 when a different pet item is shown and
    /// changed by DragFunction while dragging.
    /// </summary>
    private Vector3 m_ModelAngle;
    public List<Material> m_MaterialList;
    private UIAtlas m_Atlas;
    /// <summary>
    /// Last packet given to SetData. PetElement, PetIcon, Pet3D, GetBagPetItem and the countdown
    /// all read level, id, revive time or dbitem from it, so SetData must run before them.
    /// </summary>
    private M2C_PetAttrib m_AttribData;
    private _PET_ m_Petdata;
    private DB_ITEM_DATA m_DBFeedItem;
    /// <summary>
    /// Unique ID of the pet item currently shown, 0 until the first SetData. It is compared with
    /// each new packet to decide whether the icon and model need rebuilding.
    /// </summary>
    private long m_NowPetItemUID;
    /// <summary>
    /// Index of the current pet within the list from GetBagPetItem, or -1 when that pet is not in
    /// it; ChangePet uses it to mark the selected entry.
    /// </summary>
    private int m_PetIndex;

    public static void Create()
    {
        g_Instance = DataLoadManager.Instance.LoadUI< PetInfo >(@"CalraRio/PetWnd/PetInfo");
        g_Instance.transform.parent = StageMenu.Instance.transform;
        NGUITools.SetLayer(g_Instance.gameObject, Cameras.Instance.CameraMain.gameObject.layer);
        // The window opens on the first attribute page, and the open button is moved to the stage
        // menu's pet info position.
        g_Instance.m_AttribPage1.SetActive(true);
        g_Instance.m_AttribPage2.SetActive(false);
        g_Instance.m_OpenPageButton.transform.localPosition = StageMenu.Instance.m_PetInfoTrans.transform.localPosition;
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    /// <param name="data"></param>
    public void SetData(M2C_PetAttrib data)
    {
        m_AttribData = data;
        m_Petdata = data.PetData;
        // The raw AI value from the packet is cast to the enum SetAI compares against.
        SetAI((TELRELIN.Network.Protocols.Structure.DB_PET_ITEM_DATA.AI)data.ai);
        m_PetName.text = data.PetData.pName;
        m_Rank.text = RankToString(data.dbitem.cRank);
        m_Level.text = data.level.ToString();
        m_BtnLevel.text = "LV: "+data.level;
        // uExp selects an _EXP_ table, and the two bounds are the cumulative experience at this
        // level and the next. If no table is found, the bounds from the previous call stay.
        _EXP_ exp = _GAME_SETTING_<uint, _EXP_>.GetData(data.PetData.uExp);
        if (exp != null)
        {
            m_ExpLower = exp.GetExp(data.level);
            m_ExpUpper = exp.GetExp((byte)(data.level + 1));
        }
        SetHP(data);
        SetMP(data);
        SetExp(data.exp);
        m_Power.text = data.power.ToString();
        m_Attack.text = data.attack.ToString();
        m_Defend.text = data.defend.ToString();
        m_MagicAttack.text = data.magic_attack.ToString();
        m_MagicDefend.text = data.magic_defend.ToString();
        m_Hit.text = data.hit.ToString();
        m_Dodge.text = data.dodge.ToString();
        m_Critical.text = data.critical.ToString();
        // Repletion is shown out of 100, and the bar is 340 units wide when full: for example, 45
        // gives "45/100" and a width of 153.
        m_Repletion.text = data.repletion + "/" + 100;
        m_RepletionBar.transform.localScale = new Vector3(340f * (data.repletion / 100f), m_RepletionBar.transform.localScale.y, m_RepletionBar.transform.localScale.z);
        m_SwitchButtonText.text = _STRING_.GetString(3190);
        PetElement();

        // Icon, facing and model are rebuilt only when a different pet item arrives, so repeated
        // updates for the same pet keep the user's drag rotation.
        if (m_NowPetItemUID != m_AttribData.dbitem.UniqID)
        {
            m_NowPetItemUID = m_AttribData.dbitem.UniqID;
            PetIcon();
            m_ModelAngle = new Vector3(0, 180, 0);
            Pet3D(m_Petdata);
            Pet3DMaterial();
        }
    }

    /// <param name="rank"></param>
    /// <returns></returns>
    private string RankToString(byte rank)
    {
        // N and any value that matches none of the listed ranks give the same string.
        switch ((ItemRank)rank)
        {
            case ItemRank.GR:
                return _STRING_.GetString(4035);
            case ItemRank.UR:
                return _STRING_.GetString(4034);
            case ItemRank.SR:
                return _STRING_.GetString(4033);
            case ItemRank.R:
                return _STRING_.GetString(4032);
            case ItemRank.N:
            default:
                return _STRING_.GetString(4031);
        }
    }

    /// <summary>
    /// 设置经验值
    /// </summary>
    /// <param name="exp"></param>
    public void SetExp(long exp)
    {
        // Three cases: at or above the next level's total the bar is full, below this level's
        // total it is empty, and otherwise progress is measured between the two bounds.
        if (exp >= m_ExpUpper)
        {
            m_Exp.text = "0(100%)";
            m_EXPRateBar.transform.localScale = new Vector3(168, m_EXPRateBar.transform.localScale.y, m_EXPRateBar.transform.localScale.z);
            m_EXPRateNum.text = "100/100";
        }
        else if (exp < m_ExpLower)
        {
            // Below the lower bound, the remaining amount is shown as the whole gap between the
            // bounds.
            m_Exp.text = (m_ExpUpper - m_ExpLower) + "(0%)";
            m_EXPRateBar.transform.localScale = new Vector3(0, m_EXPRateBar.transform.localScale.y, m_EXPRateBar.transform.localScale.z);
            m_EXPRateNum.text = "0/100";
        }
        else
        {
            // Integer division on longs. For lower 1000, upper 2000 and exp 1450, this gives
            // 450*100/1000 = 45, the label "550(45%)" (experience still needed), a bar of 168*0.45
            // = 75.6 and "45/100".
            var nowExpRate = ((exp - m_ExpLower) * 100 / (m_ExpUpper - m_ExpLower));
            m_Exp.text = (m_ExpUpper - exp)
                      + "(" + nowExpRate + "%)";

            m_EXPRateBar.transform.localScale = new Vector3(168 * (nowExpRate / 100f), m_EXPRateBar.transform.localScale.y, m_EXPRateBar.transform.localScale.z);
            m_EXPRateNum.text = nowExpRate + "/100";
        }
    }

    /// <summary>
    /// 宠物属性
    /// </summary>
    public void PetElement()
    {
        if ((null == m_AttribData) || (null == m_Petdata))
        {
            return;
        }
        _ATTRIB_ NowAttrib;

        // With a single ID, the pet's element data is fixed. With two IDs, the ID starts at
        // uAttr[0] and rises by one per level, capped at uAttr[1]. For example, with {500, 520},
        // level 5 uses 504, while level 30 would give 529 and so uses 520.
        if (m_Petdata.uAttr.Length == 1)
        {
            NowAttrib = _GAME_SETTING_<uint, _ATTRIB_>.GetData(m_Petdata.uAttr[0]);
        }
        else if (m_Petdata.uAttr[0] + m_AttribData.level - 1 > m_Petdata.uAttr[1])
        {
            NowAttrib = _GAME_SETTING_<uint, _ATTRIB_>.GetData(m_Petdata.uAttr[1]);
        }
        else
        {
            NowAttrib = _GAME_SETTING_<uint, _ATTRIB_>.GetData(m_Petdata.uAttr[0] + m_AttribData.level - 1);
        }




        // Each of the six elements fills one attack label from GetElementDamage and one defence
        // label from GetElementResist. Air feeds the wind labels and Earth feeds the land labels.
        m_AttackLigh.text = NowAttrib.GetElementDamage(Element.Light).ToString();
        m_AttackDark.text = NowAttrib.GetElementDamage(Element.Dark).ToString();
        m_AttackFire.text = NowAttrib.GetElementDamage(Element.Fire).ToString();
        m_AttackWater.text = NowAttrib.GetElementDamage(Element.Water).ToString();
        m_AttackWind.text = NowAttrib.GetElementDamage(Element.Air).ToString();
        m_AttackLand.text = NowAttrib.GetElementDamage(Element.Earth).ToString();
        m_DefendLigh.text = NowAttrib.GetElementResist(Element.Light).ToString();
        m_DefendDark.text = NowAttrib.GetElementResist(Element.Dark).ToString();
        m_DefendFire.text = NowAttrib.GetElementResist(Element.Fire).ToString();
        m_DefendWater.text = NowAttrib.GetElementResist(Element.Water).ToString();
        m_DefendWind.text = NowAttrib.GetElementResist(Element.Air).ToString();
        m_DefendLand.text = NowAttrib.GetElementResist(Element.Earth).ToString();
    }

    /// <summary>
    /// 设置HP
    /// </summary>
    /// <param name="data"></param>
    public void SetHP(M2C_PetAttrib data)
    {
        m_HP.text = data.hp + "/" + data.max_hp;
    }

    /// <summary>
    /// 设置MP
    /// </summary>
    /// <param name="data"></param>
    public void SetMP(M2C_PetAttrib data)
    {
        m_MP.text = data.mp + "/" + data.max_mp;
    }

    /// <summary>
    /// 设置AI
    /// </summary>
    /// <param name="ai"></param>
    public void SetAI(DB_PET_ITEM_DATA.AI ai)
    {
        // The scripts on the button matching the current mode are disabled, so that mode cannot be
        // chosen again; the other two buttons stay enabled.
        foreach (MonoBehaviour mono in m_AIFollow.GetComponents<MonoBehaviour>()) mono.enabled = ai != DB_PET_ITEM_DATA.AI.FOLLOW;
        foreach (MonoBehaviour mono in m_AIAssist.GetComponents<MonoBehaviour>()) mono.enabled = ai != DB_PET_ITEM_DATA.AI.ASSIST;
        foreach (MonoBehaviour mono in m_AIAggressive.GetComponents<MonoBehaviour>()) mono.enabled = ai != DB_PET_ITEM_DATA.AI.AGGRESIVE;

        // The sprite follows the button's own enabled flag, which the loop above has just set:
        // pressed for the current mode, normal for the others.
        m_AIFollow.target.spriteName = m_AIFollow.enabled ? m_AIFollow.normalSprite : m_AIFollow.pressedSprite;
        m_AIAssist.target.spriteName = m_AIAssist.enabled ? m_AIAssist.normalSprite : m_AIAssist.pressedSprite;
        m_AIAggressive.target.spriteName = m_AIAggressive.enabled ? m_AIAggressive.normalSprite : m_AIAggressive.pressedSprite;
    }

    /// <summary>
    /// title
    /// </summary>
    public void OnTitle()
    {
        // The open button is shown only while the menu is hidden. Hiding the menu destroys the
        // preview model, and showing it rebuilds the model, its materials and the food display.
        m_Menu.SetActive(!m_Menu.activeSelf);
        m_OpenPageButton.SetActive(!m_Menu.activeSelf);
        if (!m_Menu.activeSelf)
        {
            if (m_Model != null)
            {
                Destroy(m_Model.gameObject);
            }
        }
        else
        {
            Pet3D(m_Petdata);
            Pet3DMaterial();
            RememberFeed(m_DBFeedItem);
        }
    }

    /// <summary>
    /// 切换信息页面
    /// </summary>
    protected void OnAttribPage()
    {
        // GetBagPetItem also refreshes m_PetIndex before ChangePet may use it.
        int PetCount = GetBagPetItem().Count;

        // The three lines run in order, and each one reads states already changed by the lines
        // before it. With two or more callable pets, the view cycles from page 1 to page 2, then
        // to the pet picker, then back to page 1. With one pet, it toggles between the two pages.
        // With none, everything is switched off and the last branch runs.
        m_AttribPage1.SetActive((PetCount > 1 && m_ChangePet.activeSelf) || (PetCount == 1 && m_AttribPage2.activeSelf));
        m_ChangePet.SetActive(PetCount > 1 && m_AttribPage2.activeSelf);
        m_AttribPage2.SetActive((PetCount > 1 && !m_ChangePet.activeSelf && !m_AttribPage1.activeSelf) || (PetCount == 1 && !m_AttribPage2.activeSelf));
        if (m_AttribPage1.activeSelf)
        {
            m_SwitchButtonText.text = _STRING_.GetString(3190);
        }
        else if (m_AttribPage2.activeSelf)
        {
            m_SwitchButtonText.text = (PetCount > 1) ? _STRING_.GetString(3187) : _STRING_.GetString(3191);
        }
        else
        {
            ChangePet();
            m_SwitchButtonText.text = _STRING_.GetString(3191);
        }
    }

    /// <summary>
    /// 跟随Ai按下去
    /// </summary>
    protected void OnAIFollow()
    {
        C2M_PetAI cmd = new C2M_PetAI();
        // Only the request is sent here; the buttons change when SetAI runs from SetData.
        cmd.ai = 0;
        NetworkTask.PostPacket(cmd);
    }

    /// <summary>
    /// 协助AI按下去
    /// </summary>
    protected void OnAIAssist()
    {
        C2M_PetAI cmd = new C2M_PetAI();
        cmd.ai = 1;
        NetworkTask.PostPacket(cmd);
    }

    /// <summary>
    /// 攻击Ai按下去
    /// </summary>
    protected void OnAIAggressive()
    {
        C2M_PetAI cmd = new C2M_PetAI();
        cmd.ai = 2;
        NetworkTask.PostPacket(cmd);
    }

    /// <summary>
    /// 长按使用当前宠物道具
    /// </summary>
    public void OnHold()
    {
        // Uses the pet item held in PlayerParams rather than m_AttribData and sends a use request
        // for that pet item itself.
        M2C_PetAttrib attrib = PlayerParams.Instance.m_PetAttrib;
        if (attrib != null)
        {
            C2M_UseItem cmd = new C2M_UseItem();
            cmd.item = attrib.dbitem.UniqID;
            NetworkTask.PostPacket(cmd);
        }
    }

    /// <summary>
    /// 预备宠物的餐点
    /// </summary>
    /// <param name="dbitem"></param>
    private void PresetPetFeed(DB_ITEM_DATA dbitem)
    {
        // A new food is chosen only when none is kept or the kept stack is empty. The pick is the
        // bag's pet food with the lowest PetFoodFeedValue, or null when the bag has none.
        if (dbitem == null || dbitem.nCount == 0)
        {
            DB_ITEM_DATA it = PlayerParams.Instance.Items.BagItems
                .Where(x => x.ItemType == ItemType.PetFood).OrderBy(x => x.ItemData.PetFoodFeedValue).FirstOrDefault();
            m_DBFeedItem = it;

            // The display is refreshed only while the menu is open; OnTitle calls RememberFeed
            // again when the menu opens.
            if (m_Menu.activeSelf) RememberFeed(m_DBFeedItem);
        }
    }

    /// <summary>
    /// 选择餐点
    /// </summary>
    public void ChooseFeed()
    {
        // The list is rebuilt from scratch each time, sorted by PetFoodFeedValue as in
        // PresetPetFeed.
        m_FeedGrid.DestroyChildrenObjects();
        List<DB_ITEM_DATA> lstpDBAllBagItem = PlayerParams.Instance.Items.BagItems
            .Where(x => x.ItemType == ItemType.PetFood).OrderBy(x => x.ItemData.PetFoodFeedValue).ToList();

        //没道具则提示
        if (lstpDBAllBagItem.Count <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(3246));
            return;
        }
        m_ChooseFeed.SetActive(true);
        m_ScrollBar.scrollValue = 0;
        for (int i = 0; i < lstpDBAllBagItem.Count; i++)
        {
            PetFeedInfo nowObj = DataLoadManager.Instance.LoadUI<PetFeedInfo>("CalraRio/PetWnd/PetFeedInfo");
            nowObj.name = i.ToString("00") + "-PetFeedInfo";
            nowObj.SetActive(true);
            nowObj.transform.parent = m_FeedGrid.transform;
            nowObj.transform.localPosition = Vector3.forward * -8;
            // This overrides the name set above, so each entry ends up named by its two-digit
            // index alone, such as "03".
            nowObj.gameObject.name = i.ToString("00");
            nowObj.SetData(lstpDBAllBagItem[i]);
        }
        // The grid repositions its new children on its next update instead of immediately.
        m_FeedGrid.repositionNow = true;
    }

    /// <summary>
    /// 记忆所选餐点
    /// </summary>
    public void RememberFeed(DB_ITEM_DATA dbitem)
    {
        // An empty or missing item only changes the display to a placeholder icon and message;
        // m_DBFeedItem is left as it was.
        if (dbitem == null || dbitem.nCount <= 0)
        {
            m_FeedIcon.atlas = m_Atlas;
            m_FeedIcon.spriteName = "k0065";
            m_FeedFrame.SetActive(false);
            m_FeedElement.SetActive(false);
            m_FeedItemNum.text = _STRING_.GetString(3249);
        }
        else
        {
            m_DBFeedItem = dbitem;
            m_FeedFrame.SetActive(true);
            m_FeedElement.SetActive(true);
            m_FeedFrame.atlas = m_Atlas;
            m_FeedFrame.spriteName = ITEM.GetItemRankFrame(m_DBFeedItem.cRank, 0);
            m_FeedIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_DBFeedItem.ItemData.pAtlas);
            m_FeedIcon.spriteName = m_DBFeedItem.ItemData.pSprite;
            m_FeedElement.atlas = m_Atlas;
            // The element frame name is "BGFrame" plus 23 plus the element as four digits; for
            // example, element 2 gives "BGFrame0025".
            m_FeedElement.spriteName = "BGFrame" + (23 + m_DBFeedItem.ItemData.cMainElement).ToString("0000");
            m_FeedItemNum.text = _STRING_.Format(4817, string.Empty) + "1\n"
                                + _STRING_.Format(4818, string.Empty) + " "
                                + m_DBFeedItem.nCount;
        }
    }

    /// <summary>
    /// 按下去吃东西
    /// </summary>
    public void ClickFeedBtn()
    {
        // Does nothing until a food has been kept, either by PresetPetFeed or by RememberFeed.
        if (m_DBFeedItem == null) return;
        C2M_UseItem useitem = new C2M_UseItem();
        useitem.item = m_DBFeedItem.UniqID;
        NetworkTask.PostPacket(useitem);
    }

    /// <summary>
    /// 更新dbfeed
    /// </summary>
    public void UpDBFeedItemData()
    {
        DB_ITEM_DATA data = null;
        if (m_DBFeedItem != null)
        {
            // The bag is searched again by unique ID so that a changed stack count is shown.
            data = PlayerParams.Instance.Items.BagItems.FirstOrDefault(x => x.UniqID == m_DBFeedItem.UniqID);
        }

        if (data == null)
        {
            // The kept food is gone or was never set, so PresetPetFeed always picks the
            // lowest-value pet food here.
            PresetPetFeed(data);
        }
        else
        {
            m_DBFeedItem = data;
            if (m_Menu.activeSelf)
            {
                RememberFeed(m_DBFeedItem);
            }
        }
    }

    /// <summary>
    /// 离开选餐点
    /// </summary>
    public void ExitFeedInfo()
    {
        m_ChooseFeed.SetActive(false);
    }

    /// <summary>
    /// 宠物状态icon图示
    /// </summary>
    private void PetIcon()
    {
        if (m_AttribData.dbitem == null)
        {
            return;
        }

        // Any running countdown is stopped first, so that at most one copy of CheckReviveTime runs
        // after the restart below.
        StopCoroutine("CheckReviveTime");
        m_Frame.atlas = m_Atlas;
        m_Frame.spriteName = ITEM.GetItemRankFrame(m_AttribData.dbitem.cRank, 0);
        m_PetIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_AttribData.dbitem.ItemData.pAtlas);
        m_PetIcon.spriteName = m_AttribData.dbitem.ItemData.pSprite;
        m_Element.atlas = m_Atlas;
        m_Element.spriteName = "BGFrame" + (23 + m_AttribData.dbitem.ItemData.cMainElement).ToString("0000");
        // The icon is reset to its normal state; a pending revive then blanks the level and starts
        // the countdown.
        m_PageBtnLabel.text = string.Empty;
        m_BtnLevel.text = "LV: " + m_AttribData.level;
        m_CountdownSprite.SetActive(false);
        m_OpenPageButton.GetComponent<Collider>().enabled = true;
        if ((m_AttribData.revive - PlayerParams.ServerTime).TotalSeconds > 0)
        {
            m_BtnLevel.text = string.Empty;
            StartCoroutine("CheckReviveTime");
        }
    }

    /// <summary>
    /// 宠物外观
    /// </summary>
    /// <param name="petdata"></param>
    public void Pet3D(_PET_ petdata)
    {
        StageChar AlbumChar = StageWnd.Instance.GetChar(m_AttribData.id);
        if ((AlbumChar != null) && (m_Model != null) && (AlbumChar != m_Model))
        {
            Destroy(m_Model.gameObject);
            m_Model = new Animation();
        }
        // When a model already exists, the method stops here, so a new model is loaded only when
        // m_Model is empty.
        if (m_Model != null)
        {
            return;
        }

        m_Model = DataLoadManager.Instance.LoadComponent<Animation>(petdata.pModel);
        m_Model.transform.parent = m_ModelRoot;
        m_Model.transform.localPosition = new Vector3(0, 0, -120);
        m_Model.transform.localRotation = Quaternion.Euler(m_ModelAngle);
        // The base scale of 5 is multiplied by the pet's album scale; for example, an album scale
        // of 1.2 gives 6.
        m_Model.transform.localScale = new Vector3(5, 5, 5) * m_Petdata.fPetAlbumScale;
        NGUITools.SetLayer(m_Model.gameObject, gameObject.layer);
        // Removing the handler before adding it keeps exactly one drag handler, however often this
        // method runs.
        UIEventListener.Get(m_ModelRoot.gameObject).onDrag -= DragFunction;
        UIEventListener.Get(m_ModelRoot.gameObject).onDrag += DragFunction;
    }

    /// <summary>
    /// 宠物外观
    /// </summary>
    public void Pet3DMaterial()
    {
        // Skipped when there is no material list, no model, or when uColor is 0.
        if (m_MaterialList.Count == 0 || m_Model == null || m_Petdata.uColor == 0)
        {
            return;
        }

        // A StageChar on a fresh GameObject is used only to reach ForeachRenderer over this
        // model's renderers. The outline shader is appended first, then each renderer's materials
        // are replaced by the whole list.
        StageChar tempchar = new GameObject().AddComponent<StageChar>();
        tempchar.m_Model = m_Model;
        tempchar.ForeachRenderer(r => StageObj.AppendOutlineShader(r));
        tempchar.ForeachRenderer(r => { r.sharedMaterials = m_MaterialList.ToArray(); });
    }

    /// <summary>
    /// 宠物旋转
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="Delta"></param>
    private void DragFunction(GameObject obj, Vector2 Delta)
    {
        // A horizontal drag of 10 units turns the model 20 degrees, in the opposite direction to
        // the drag.
        m_ModelAngle -= new Vector3(0, Delta.x * 2, 0);
        m_Model.transform.eulerAngles = m_ModelAngle;
    }

    /// <summary>
    /// 当宠物死亡
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckReviveTime()
    {
        // While the countdown runs, the menu is hidden and the open button ignores taps; PetIcon
        // turns the button's collider back on.
        TimeSpan ts = (m_AttribData.revive - PlayerParams.ServerTime);
        m_CountdownSprite.SetActive(true);
        m_Menu.SetActive(false);
        m_OpenPageButton.GetComponent<Collider>().enabled = false;
        while (ts.TotalSeconds > 0)
        {
            ts = (m_AttribData.revive - PlayerParams.ServerTime);
            // The fill is the remaining time as a fraction of one hour: 30 minutes left gives 0.5,
            // and more than an hour gives a value above 1.
            m_CountdownSprite.fillAmount = (float)(ts.TotalSeconds / (60 * 60));
            // Whole minutes are shown from one minute upward, otherwise whole seconds: 125 seconds
            // gives "2m" and 45 seconds gives "45s".
            m_PageBtnLabel.text = ts.TotalMinutes >= 1 ? string.Format("{0:N0}", Math.Floor(ts.TotalMinutes)) + "m"
                                                   : string.Format("{0:N0}", Math.Floor(ts.TotalSeconds)) + "s";
            yield return new WaitForSeconds(1);
        }
        // If the stored packet still shows no HP once the time is up, a use request for the pet
        // item is sent and this window is destroyed.
        if (m_AttribData.hp <= 0)
        {
            C2M_UseItem useitem = new C2M_UseItem();
            useitem.item = m_AttribData.dbitem.UniqID;
            NetworkTask.PostPacket(useitem);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 所有可以召唤的宠物
    /// </summary>
    private List<DB_ITEM_DATA> GetBagPetItem()
    {
        //限死亡&&该index为目前
        List<DB_ITEM_DATA> m_lstpDBBagPetItem = PlayerParams.Instance.Items.BagItems.Where(
            x => x.ItemType == ItemType.Pet
            && (DB_PET_ITEM_DATA.Load(x).revive - PlayerParams.ServerTime).TotalSeconds < 0).ToList();

        // Only bag pets whose revive time has already passed are kept. If the current pet is not
        // among them, FirstOrDefault yields null and the index becomes -1.
        DB_ITEM_DATA dbitem = m_lstpDBBagPetItem.FirstOrDefault(x => x.UniqID == m_AttribData.dbitem.UniqID);
        m_PetIndex = m_lstpDBBagPetItem.IndexOf(dbitem);
        return m_lstpDBBagPetItem;
    }

    /// <summary>
    /// 宠物换宠
    /// </summary>
    public void ChangePet()
    {
        List<DB_ITEM_DATA> m_lstpDBBagPetItem = GetBagPetItem();
        m_PetGrid.DestroyChildrenObjects();
        m_PetScrollBar.scrollValue = 0;
        for (int i = 0; i < m_lstpDBBagPetItem.Count; i++)
        {
            ChangePet nowObj = DataLoadManager.Instance.LoadUI<ChangePet>("CalraRio/PetWnd/ChangePet");
            nowObj.name = i.ToString("00") + "-ChangePetIcon";
            nowObj.SetActive(true);
            nowObj.transform.parent = m_PetGrid.transform;
            nowObj.transform.localPosition = Vector3.forward * -8;
            // Only the entry at m_PetIndex, set just above by GetBagPetItem, is marked as the
            // current pet.
            nowObj.SetData(m_lstpDBBagPetItem[i], i == m_PetIndex);
        }
        m_PetGrid.repositionNow = true;
    }

    /// <returns></returns>
    private IEnumerator WaitDBItemData()
    {
        // If dbitem is still missing, the coroutine waits for a single physics step and does not
        // check again before PetIcon.
        if (m_AttribData.dbitem == null)
        {
            yield return new WaitForFixedUpdate();
        }
        PetIcon();
        // Waits until the bag list exists, because PresetPetFeed searches it for pet food.
        yield return new WaitWhile(() => PlayerParams.Instance.Items.BagItems == null);
        PresetPetFeed(m_DBFeedItem);
        yield break;
    }

    /// <summary>
    /// 相当于构建
    /// </summary>
    void Awake()
    {
        // Loaded here so that the frames and element sprites set later have the main UI atlas
        // available.
        m_Atlas = DataLoadManager.Instance.LoadAtlas(@"Atlas/ui_main/ui_main");
    }

    /// <summary>
    /// 最开始调用
    /// </summary>
    void Start()
    {
        // A tap toggles the menu, and a press sends a use request for the pet item. Both handlers
        // are added here once, and item data is awaited afterwards.
        UIEventDispatcher.Get(m_OpenPageButton).onTap += (go) => OnTitle();
        UIEventDispatcher.Get(m_OpenPageButton).onPressed += (go) => OnHold();
        StartCoroutine(WaitDBItemData());
    }
}
