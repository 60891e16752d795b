using System;
using UnityEngine;

/// <summary>
/// The title bar a window puts on top of itself: its title text and a back button that raises OnClickBack.
/// </summary>
public class WindowTitle : MonoBehaviour
{
    public UILabel m_Title;
    public GameObject m_BackBtn;

    public event Action OnClickBack;

    public static WindowTitle Create(BaseWnd owner, string title)
    {
        var windowTitle = DataLoadManager.Instance.LoadUI<WindowTitle>("CalraRio/Common/WindowTitle");
        // Setting the parent keeps the world position, so the local position is reset to sit at
        // the owner's origin.
        windowTitle.transform.parent = owner.transform;
        windowTitle.transform.localPosition = Vector3.zero;
        windowTitle.m_Title.text = title;
        // Assigning onClick replaces any other click handler on the back button.
        UIEventListener.Get(windowTitle.m_BackBtn).onClick = windowTitle.ClickBack;
        return windowTitle;
    }

    private void ClickBack(GameObject go)
    {
        if (OnClickBack != null)
        {
            OnClickBack();
        }
    }
}
