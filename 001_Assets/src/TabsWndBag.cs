/*
 * Category tab buttons for an item list. Tapping one sets the list's category, refreshes the list
 * and highlights the tabs of that category. SetData must supply the list before any tap or
 * UpdateClassButton call, since both use m_ItemList.
 */
using TELRELIN;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using UnityEngine;

public class TabsWndBag : MonoBehaviour
{
    #region Variables
    public GameObject[] m_ClassButton;
    #endregion

    #region private members

    private INodeItemList m_ItemList;

    /// <summary>
    /// A button's category comes from comparing its label text with four localized strings. Text
    /// that matches none of them falls back to ALL.
    /// </summary>
    private NodeItemList.CategoryType GetClassBtnType(GameObject go)
    {
        NodeItemList.CategoryType type = NodeItemList.CategoryType.ALL;
        string str = go.GetComponentInChildren<UILabel>().text;

        if (str == _STRING_.GetString(3801) )
            type = NodeItemList.CategoryType.ALL;
        else if (str == _STRING_.GetString(4182) )
            type = NodeItemList.CategoryType.WEAPON;
        else if (str == _STRING_.GetString(4183) )
            type = NodeItemList.CategoryType.DEFENSE;
        else if (str == _STRING_.GetString(3196) )
            type = NodeItemList.CategoryType.ETC;

        return type;
    }

    #endregion



	//=========================================================

    #region public members
    public void SetData(INodeItemList il)
    {
        m_ItemList = il;
    }

    public void ClickClassButton(GameObject obj)
    {
        if (obj == null) return;

        NodeItemList.CategoryType type = GetClassBtnType(obj);
        m_ItemList.SetCategory(type);
        m_ItemList.ForceUpdate();
        
        SwapColorClassButton(type);
    }

    public void UpdateClassButton()
    {
        SwapColorClassButton(m_ItemList.Category);
    }

    #endregion

    private void SwapColorClassButton(NodeItemList.CategoryType type)
    {
        // A button gets sprite k0035 when its category equals type and k0034 otherwise, so only
        // tabs of the current category stand out.
        UIAtlas atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
        foreach (GameObject go in m_ClassButton)
        {
            NodeItemList.CategoryType btnType = GetClassBtnType(go);
            UISprite spr = go.GetComponentInChildren<UISprite>();

            if (btnType != type)
            {
                spr.atlas = atlas;
                spr.spriteName = "k0034";
            }
            else
            {
                spr.atlas = atlas;
                spr.spriteName = "k0035";
            }
        }
    }
    // Use this for initialization
    void Start ()
    {
        foreach (GameObject go in m_ClassButton)
        {
            // onTap passes in the tapped button, and ClickClassButton maps it to a category
            // through its label.
            UIEventDispatcher.Get(go).onTap = ClickClassButton;
        }
	}
}
