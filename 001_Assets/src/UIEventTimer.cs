using System;
using UnityEngine;

/// <summary>
/// A clock that ticks every Duration seconds and, at a tick, calls its callback once if NeedUpdate was set
/// (the callback may set NeedUpdate again). It lives on its own child object, so that SetActive stops it alone.
/// </summary>
public class UIEventTimer : MonoBehaviour
{
    public bool NeedUpdate;
    public float Duration;

    private GameObject m_Owner;
    private Action<GameObject> m_Callback;
    private float m_Elapsed;

    public static UIEventTimer Create(GameObject owner, Action<GameObject> callback, float duration, string name = null)
    {
        var go = new GameObject(string.IsNullOrEmpty(name) ? "UIEventTimer" : name);
        go.transform.parent = owner.transform;
        var timer = go.AddComponent<UIEventTimer>();
        timer.m_Owner = owner;
        timer.m_Callback = callback;
        timer.Duration = duration;
        return timer;
    }

    private void Update()
    {
        // Elapsed goes back to 0 rather than down by Duration, so each tick drops the frame's
        // overshoot. A Duration of 0 or less ticks every frame.
        m_Elapsed += Time.deltaTime;
        if (m_Elapsed < Duration)
            return;

        m_Elapsed = 0f;
        // A tick without NeedUpdate does nothing, so a request set just after a tick waits up to
        // Duration.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            m_Callback(m_Owner);
        }
    }
}
