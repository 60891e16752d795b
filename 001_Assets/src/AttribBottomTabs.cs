/*
 * Builds the tab strip at the bottom of the character window, highlights the tab of the current
 * panel type, and routes taps to AttribWnd. Buttons 0 to 4 jump to the Pro, Job, Eqp, Etc and Vis
 * panels, and the last two are blocked while a tutorial is running.
 */
using System;
using UnityEngine;

using TELRELIN.Game;

/// <summary> 캐릭터 창의 하단에서 좌우로 이동하는 탭.
/// </summary>
public class AttribBottomTabs : MonoBehaviour
{
    public const string ResourcePath = "CalraRio/AttribWnd/AttribBottomTabs";
    
    private const string TAB_UP   = "infor01";
    private const string TAB_DOWN = "infor02";
    
    public GameObject TipEqp;
    /// <summary>
    /// Both arrays hold five entries; SetData indexes m_Pics by the integer value of
    /// BottomPanelType, so the order of the sprites must follow that enum.
    /// </summary>
    public GameObject[] m_Buttons = new GameObject[5];
    public UISprite[] m_Pics = new UISprite[5];
    
    public static AttribBottomTabs Create(GameObject parent)
    {
        
        AttribBottomTabs abt = DataLoadManager.Instance.LoadUI<AttribBottomTabs>(ResourcePath, true);
        abt.transform.parent = parent.transform;
        abt.transform.localPosition = Vector3.zero;
        return abt;
    }
    
    /// <summary>
    /// Resets every tab to TAB_UP and then sets one to TAB_DOWN, so exactly one tab ends up
    /// highlighted.
    /// </summary>
    public void SetData(AttribWnd.BottomPanelType type)
    {
        foreach (UISprite sp in m_Pics)
        {
            sp.spriteName = TAB_UP;
        }
        
        m_Pics[(int)type].spriteName = TAB_DOWN;
    }

    /// <summary>
    /// Tags are added in Awake, before Start, so that buttons 1 and 2 can be found as tutorial
    /// targets.
    /// </summary>
    private void Awake()
    {
        // 튜토리얼을 위한 태그 지정..
        m_Buttons[1].gameObject.GetOrAddComponent<TutorialTarget>().Tag = "JobTab";
        m_Buttons[2].gameObject.GetOrAddComponent<TutorialTarget>().Tag = "EquipTab";
    }

    private void Start()
    {
        // SubWnd.Create 를 하지 않고 개별적으로 프리팹을 인스턴스할 때, MonoBehaviour 가 Awake 되면서 Null 참조 에러가 발생한다.
        // AewardWndBase 를 바라보는 AttribWnd.g_Instance 가 static GameObject m_Instance; 형태이기 때문이다.
        if (AttribWnd.g_Instance == null)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            // Handlers are assigned with = rather than +=, which replaces anything already
            // attached to these buttons.
            UIEventDispatcher.Get(m_Buttons[0].gameObject).onTap = new System.Action<UnityEngine.GameObject>(AttribWnd.g_Instance.OnBtnJumpToPro);
            UIEventDispatcher.Get(m_Buttons[1].gameObject).onTap = new System.Action<UnityEngine.GameObject>(AttribWnd.g_Instance.OnBtnJumpToJob);
            UIEventDispatcher.Get(m_Buttons[2].gameObject).onTap = new System.Action<UnityEngine.GameObject>(AttribWnd.g_Instance.OnBtnJumpToEqp);
            // When CheckInTutorialOrAlert returns true, the tap is dropped and the panel is not
            // switched.
            UIEventDispatcher.Get(m_Buttons[3].gameObject).onTap = (gb) =>
            {
                if (TutorialWnd.CheckInTutorialOrAlert())
                {
                    return;
                }
                AttribWnd.g_Instance.OnBtnJumpToEtc(gb);
            };
            UIEventDispatcher.Get(m_Buttons[4].gameObject).onTap = (gb) =>
            {
                if (TutorialWnd.CheckInTutorialOrAlert())
                {
                    return;
                }
                AttribWnd.g_Instance.OnBtnJumpToVis(gb);
            };
        }
    }
}
