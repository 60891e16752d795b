/*
 * Help window derived from BaseWnd with seven pages in m_PageObj. Each page holds a row of tab
 * buttons and matching explanation panels. Create keeps a single instance by destroying any
 * earlier one. AllBtnToCase routes a tab click, using the string ID of that tab's UIStringSetting
 * label, to a button/panel array pair and an index. ClickButtonCase then highlights that tab and
 * shows only its panel. The WakeUp methods switch the visible page.
 */
using UnityEngine;

public class GameDirections : BaseWnd
{
    public static GameDirections g_Instance = null;
    
    public GameObject[] m_PageObj;
    public GameObject[] m_AttribButton;
    public GameObject[] m_AttribExplain;
    public GameObject[] m_ItemWndButton;    
    public GameObject[] m_ItemWndExplain;
    public GameObject[] m_QuestListButton;
    public GameObject[] m_QuestExplain;
    public GameObject[] m_GuildListButton;
    public GameObject[] m_GuildExplain;
    public GameObject[] m_ShopListButton;
    public GameObject[] m_ShopExplain;
    public GameObject[] m_SelfListButton;
    public GameObject[] m_SelfExplain;
    public GameObject[] m_SkillListButton;
    public GameObject[] m_SkillExplain;

    public static GameDirections Create()
    {
        // Only one help window exists at a time; reopening it replaces the old object.
        if (g_Instance != null)
            GameObject.Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI <GameDirections>("CalraRio/MainScreen/GameDirections");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.ChangeNowWnd(false);

        return g_Instance;
    }

    /// <summary>
    /// Identifies the clicked tab by the id of the first UIStringSetting found under it, so each
    /// tab needs such a label whose ID appears in the chain below. The attribute, item and quest
    /// pages route indices 0–4, shop 0–2, and guild, self and skill 0–1. Any other ID only logs a
    /// warning and changes nothing.
    /// </summary>
    public void AllBtnToCase(GameObject go)
    {
        var lable = go.GetComponentInChildren<UIStringSetting>();
        uint lableID = lable.id;

        if (lableID == 3212)
        {
            ClickButtonCase(m_AttribButton , m_AttribExplain  ,0);
        }
        else if (lableID == 3855)
        {
            ClickButtonCase(m_AttribButton, m_AttribExplain, 1);
        }
        else if (lableID == 3507)
        {
            ClickButtonCase(m_AttribButton, m_AttribExplain, 2);
        }
        else if (lableID == 2510)
        {
            ClickButtonCase(m_AttribButton, m_AttribExplain, 3);
        }
        else if (lableID == 3513)
        {
            ClickButtonCase(m_AttribButton, m_AttribExplain, 4);
        }
        else if (lableID == 4806)
        {
            ClickButtonCase(m_ItemWndButton, m_ItemWndExplain, 0);
        }
        else if (lableID == 4114)
        {
            ClickButtonCase(m_ItemWndButton, m_ItemWndExplain, 1);
        }
        else if (lableID == 5676)
        {
            ClickButtonCase(m_ItemWndButton, m_ItemWndExplain, 2);
        }
        else if (lableID == 5681)
        {
            ClickButtonCase(m_ItemWndButton, m_ItemWndExplain, 3);
        }
        else if (lableID == 5688)
        {
            ClickButtonCase(m_ItemWndButton, m_ItemWndExplain, 4);
        }
        else if (lableID == 4730)
        {
            ClickButtonCase(m_QuestListButton, m_QuestExplain, 0);
        }
        else if (lableID == 4731)
        {
            ClickButtonCase(m_QuestListButton, m_QuestExplain, 1);
        }
        else if (lableID == 4732)
        {
            ClickButtonCase(m_QuestListButton, m_QuestExplain, 2);
        }
        else if (lableID == 4733)
        {
            ClickButtonCase(m_QuestListButton, m_QuestExplain, 3);
        }
        else if (lableID == 5677)
        {
            ClickButtonCase(m_QuestListButton, m_QuestExplain, 4);
        }
        else if (lableID == 5690)
        {
            ClickButtonCase(m_GuildListButton, m_GuildExplain, 0);
        }
        else if (lableID == 5705)
        {
            ClickButtonCase(m_GuildListButton, m_GuildExplain, 1);
        }
        else if (lableID == 5715)
        {
            ClickButtonCase(m_ShopListButton, m_ShopExplain, 0);
        }
        else if (lableID == 5718)
        {
            ClickButtonCase(m_ShopListButton, m_ShopExplain, 1);
        }
        else if (lableID == 5720)
        {
            ClickButtonCase(m_ShopListButton, m_ShopExplain, 2);
        }
        else if (lableID == 5722)
        {
            ClickButtonCase(m_SelfListButton, m_SelfExplain, 0);
        }
        else if (lableID == 5724)
        {
            ClickButtonCase(m_SelfListButton, m_SelfExplain, 1);
        }
        else if (lableID == 5726)
        {
            ClickButtonCase(m_SkillListButton, m_SkillExplain, 0);
        }
        else if (lableID == 5728)
        {
            ClickButtonCase(m_SkillListButton, m_SkillExplain, 1);
        }
        else
        {
            Debug.LogWarning("Lable string not be in m_PageObj ,  _STRING_  ID: " + lableID);
        }
    }

    /// <summary>
    /// Button i and explanation i are paired by position in their arrays.
    /// </summary>
    private void ClickButtonCase(GameObject[] BtnObj , GameObject[] ExplainObj , int index )
    {
        var atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        for (int i = 0; i < BtnObj.Length; i++)
        {
            var spr = BtnObj[i].GetComponentInChildren<UISprite>();
            // Buttons without a child UISprite keep their look but still count toward the index.
            if (!spr) continue;

            spr.atlas = atlas;
            // The selected tab gets one sprite and every other tab the second. An index past the
            // end leaves no tab highlighted.
            spr.spriteName = i == index ? "k0006" : "k0007";
        }

        for(int i = 0;i < ExplainObj.Length;i++)
        {
            // Shows exactly the panel at index and hides the rest. An out-of-range index hides
            // them all.
            ExplainObj[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Each WakeUp method hides every page before activating one by fixed index: attribute 0, item
    /// 1, quest 2, guild 3, shop 4, self 5 and skill 6. The order of m_PageObj must match these
    /// indices.
    /// </summary>
    public void WakeUpAttribPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[0].SetActive(true);
    }

 
    public void WakeUpItemWndPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[1].SetActive(true);
    }

    public void WakeUpQuestListPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[2].SetActive(true);
    }
    public void WakeUpGuildListPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[3].SetActive(true);
    }
    public void WakeUpShopListPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[4].SetActive(true);
    }
    public void WakeUpSelfListPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[5].SetActive(true);
    }
    public void WakeUpSkillListPage()
    {
        foreach (var Page in m_PageObj)
        {
            Page.SetActive(false);
        }
        m_PageObj[6].SetActive(true);
    }
    /// <summary>
    /// Delegates to OnClickExit.
    /// </summary>
    public void OnBtnExit()
    {
        OnClickExit();
    }
    /// <summary>
    /// Private, and delegates to BackToPreWnd.
    /// </summary>
    private void OnBtnBack()
    {
        BackToPreWnd();
    }
}
