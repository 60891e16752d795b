/*
 * Shows one pet item as a slot in the pet change list and, when tapped, asks the server to use
 * that item and returns PetInfo to its attribute page. SetData must run first: it stores the item
 * that the click handler sends, and it wires the click only when the slot is not the current pet.
 */
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN;
using TELRELIN.NetworkTasks;

public class ChangePet : MonoBehaviour
{
    public UISprite m_Frame;
    public UISprite m_Icon;
    public UISprite m_Element;
    public UILabel m_Level;

    public UISprite m_SelectFrom;

    DB_ITEM_DATA m_DBItem;
    DB_PET_ITEM_DATA m_DBPetData;

    public void SetData(DB_ITEM_DATA data, bool selfFlag)
    {
        if (null == data)
        {
            return;
        }

        m_DBItem = data;
        // The pet record is loaded from the item record, and the level label below reads it.
        m_DBPetData = DB_PET_ITEM_DATA.Load(m_DBItem);

        m_Frame.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        m_Frame.spriteName = ITEM.GetItemRankFrame(data.cRank, 0);

        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(data.ItemData.pAtlas);
        m_Icon.spriteName = data.ItemData.pSprite;
        m_Icon.transform.localScale = new Vector3(80, 80, 1);

        m_Element.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        // The element frame is "BGFrame" plus 23 added to the element value, padded to four
        // digits; for example, element 2 gives "BGFrame0025".
        m_Element.spriteName = "BGFrame" + (23 + data.ItemData.cMainElement).ToString("0000");

        m_Level.text = "LV." + m_DBPetData.level.ToString();

        // The select frame marks the current pet. Only other pets get a click handler, so tapping
        // the current pet sends nothing.
        m_SelectFrom.SetActive(selfFlag);

        if(!selfFlag)
        {
            UIEventListener.Get(gameObject).onClick = SendChangePet;
        }
    }

    void SendChangePet(GameObject obj)
    {
        // Sends a use-item request keyed by the item's unique ID. The panel switches back right
        // away without waiting for a reply.
        NetworkTask.PostPacket(new C2M_UseItem
        {
            item = m_DBItem.UniqID
        });
        
        PetInfo.g_Instance.OnTitle();
        PetInfo.g_Instance.m_AttribPage1.SetActive(true);
        PetInfo.g_Instance.m_ChangePet.SetActive(false);
    }
}
