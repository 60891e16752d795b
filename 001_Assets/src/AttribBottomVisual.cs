/*
 * Shows four toggle buttons for the player's nude face, head, suit and back flags, and lets the
 * player refresh the equipment slots in the grid. Create loads the prefab, parents it and calls
 * ListenerNudeBtn, which reads the four flags from PlayerParams, draws the buttons and wires their
 * clicks. Each click flips one local flag, redraws its button and sends all four flags to the
 * server. If the prefab is instantiated without Create, the buttons are never wired.
 */
using UnityEngine;

using TELRELIN.Game;
using TELRELIN.Game.Client;

using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using TELRELIN.GameData;

public class AttribBottomVisual : AttribBottomPanel<AttribBottomVisual>
{
    public const string ResourcePath = "CalraRio/AttribWnd/AttribBottomVisual";
    
    public GameObject m_NudeFaceBtn;
    public GameObject m_NudeHeadBtn;
    public GameObject m_NudeSuitBtn;
    public GameObject m_NudeBackBtn;

    private UIAtlas m_Atlas;
    private PlayerParams m_Character;
    /// <summary>
    /// Local copies read once in ListenerNudeBtn; clicks flip these copies and never reread the
    /// character flags.
    /// </summary>
    private  bool m_NudeFaceFlag = false;
    private  bool m_NudeHeadFlag = false;
    private  bool m_NudeSuitFlag = false;
    private  bool m_NudeBackFlag = false;
    
    public UIGrid VisualEquipmentGrid;

    public static AttribBottomVisual Create(GameObject parent)
    {
        AttribBottomVisual abv = DataLoadManager.Instance.LoadUI<AttribBottomVisual>(ResourcePath, true);
        abv.transform.parent = parent.transform;
        abv.transform.localPosition = Vector3.zero;
        abv.ListenerNudeBtn();
        return abv;
    }
    
    public override AttribWnd.BottomPanelType MyType()
    {
        return AttribWnd.BottomPanelType.Visual;
    }

    public override void PanelDrag(GameObject go, Vector2 delta)
    {
        AttribWnd.g_Instance.DragPanelVis(go, delta);
    }

    public override void PanelRelease(GameObject go)
    {
        AttribWnd.g_Instance.ReleasePanelVis();
    }
    
    private void ListenerNudeBtn()
    {
        m_Character = PlayerParams.Instance;
        m_Atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_attrib/ui_attrib", false);
        
        m_NudeFaceFlag = m_Character.HasFlag(TELRELIN.Game.CharacterFlag.NudeFace);
        m_NudeHeadFlag = m_Character.HasFlag(TELRELIN.Game.CharacterFlag.NudeHead);
        m_NudeSuitFlag = m_Character.HasFlag(TELRELIN.Game.CharacterFlag.NudeSuit);
        m_NudeBackFlag = m_Character.HasFlag(TELRELIN.Game.CharacterFlag.NudeBack);
        
        ChangeBtnSprite(m_NudeFaceBtn, m_NudeFaceFlag);
        ChangeBtnSprite(m_NudeHeadBtn, m_NudeHeadFlag);
        ChangeBtnSprite(m_NudeSuitBtn, m_NudeSuitFlag);
        ChangeBtnSprite(m_NudeBackBtn, m_NudeBackFlag);
        
        UIEventListener.Get(m_NudeFaceBtn).onClick = ClickNudeBtn;
        UIEventListener.Get(m_NudeHeadBtn).onClick = ClickNudeBtn;
        UIEventListener.Get(m_NudeSuitBtn).onClick = ClickNudeBtn;
        UIEventListener.Get(m_NudeBackBtn).onClick = ClickNudeBtn;
        
    }

    /// <summary>
    /// The button is identified by reference; a click from any other object leaves the flags as
    /// they were but still sends them.
    /// </summary>
    private void ClickNudeBtn(GameObject obj)
    {
        if (obj == m_NudeFaceBtn)
        {
            m_NudeFaceFlag = !m_NudeFaceFlag;
            ChangeBtnSprite(m_NudeFaceBtn, m_NudeFaceFlag);
        }            
        else if (obj == m_NudeHeadBtn)
        {
            m_NudeHeadFlag = !m_NudeHeadFlag;
            ChangeBtnSprite(m_NudeHeadBtn, m_NudeHeadFlag);
        }            
        else if (obj == m_NudeSuitBtn)
        {
            m_NudeSuitFlag = !m_NudeSuitFlag;
            ChangeBtnSprite(m_NudeSuitBtn, m_NudeSuitFlag);
        }            
        else if (obj == m_NudeBackBtn)
        {
            m_NudeBackFlag = !m_NudeBackFlag;
            ChangeBtnSprite(m_NudeBackBtn, m_NudeBackFlag);
        }            
        
        SendSetNudeFlag();
    }

    private void ChangeBtnSprite(GameObject obj, bool flag)
    {
        UISprite uiSprite = obj.GetComponentInChildren<UISprite>();
        UILabel uiLabel = obj.GetComponentInChildren<UILabel>();
        
        // A cleared flag shows the "onBtn" sprite with the label ON, and a set flag shows "offBtn"
        // with OFF.
        if (flag == false)
        {
            uiSprite.atlas = m_Atlas;
            uiSprite.spriteName = "onBtn";
            uiLabel.text = "ON";
        }
        else
        {
            uiSprite.atlas = m_Atlas;
            uiSprite.spriteName = "offBtn";
            uiLabel.text = "OFF";
        }
        // The sprite scale is forced to 60 by 60 after each change of sprite.
        uiSprite.transform.localScale = new Vector3(60, 60, 1);

    }    
    
    private void SendSetNudeFlag()
    {
        // All four flags are sent on every click, not just the one that changed, so the packet
        // always carries the full state.
        C2M_SetNudeOutlook protocol = new C2M_SetNudeOutlook();
        protocol.NudeFaceFlag = m_NudeFaceFlag;
        protocol.NudeHeadFlag = m_NudeHeadFlag;
        protocol.NudeSuitFlag = m_NudeSuitFlag;
        protocol.NudeBackFlag = m_NudeBackFlag;

        NetworkTask.PostPacket(protocol);
    }

    public void UpdateEqpList()
    {
        // Passing false skips inactive slots; each remaining slot refreshes itself from its own
        // item id.
        NodeEqpSlot[] eqps = VisualEquipmentGrid.GetComponentsInChildren<NodeEqpSlot>(false);
        foreach (NodeEqpSlot nes in eqps)
        {
            nes.UpdateItemBasedOnSelfId();
        }
    }
}
