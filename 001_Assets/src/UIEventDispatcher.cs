using System;
using UnityEngine;

/// <summary>
/// Turns NGUI's press and click of a collider into a tap (released within TapTime), a long press
/// (held for PressTime, no tap follows) and a release.
/// </summary>
public class UIEventDispatcher : MonoBehaviour
{
    public Action<GameObject> onTap;
    public Action<GameObject> onPressed;
    public Action<GameObject> onRelease;

    private readonly UIEventDispatcherInitParams m_Params = new UIEventDispatcherInitParams();
    private bool m_Pressing;
    private float m_PressStart;
    private float m_HeldTime;
    private bool m_PressedFired;

    public static UIEventDispatcher Get(GameObject go)
    {
        return go.GetOrAddComponent<UIEventDispatcher>();
    }

    public void SetHowLongAsPressed(float seconds)
    {
        m_Params.PressTime = seconds;
    }

    public void SetHowShortAsTap(float seconds)
    {
        m_Params.TapTime = seconds;
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_Pressing = true;
            m_PressStart = Time.time;
            m_PressedFired = false;
            return;
        }

        m_Pressing = false;
        // The hold length is measured here, at release, and OnClick reads it and then sets it back
        // to 0.
        m_HeldTime = Time.time - m_PressStart;
        if (onRelease != null)
            onRelease(gameObject);
    }

    private void Update()
    {
        // Raises onPressed at most once per press: on the first frame the hold reaches PressTime,
        // and only while the press is still down.
        if (!m_Pressing || m_PressedFired || Time.time - m_PressStart < m_Params.PressTime)
            return;

        m_PressedFired = true;
        if (onPressed != null)
            onPressed(gameObject);
    }

    private void OnClick()
    {
        // A press that already raised onPressed never also counts as a tap, whatever TapTime is.
        bool tap = !m_PressedFired && m_HeldTime <= m_Params.TapTime;
        m_PressedFired = false;
        m_HeldTime = 0f;
        if (tap && onTap != null)
            onTap(gameObject);
    }
}
