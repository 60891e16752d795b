/*
 * Counts frames on the unscaled real-time clock and, every half second or more, turns the count
 * into an average frames-per-second value.
 */
using UnityEngine;

/// <summary>
/// 每秒帧数计数器（DebugMessage 显示，NodeItem 依此选择图标缩放方式）
/// </summary>
public class FpsCounter : SingletonMonoBehaviour<FpsCounter>
{
    const float UPDATE_INTERVAL = 0.5f;

    public float FPS { get; private set; }

    int m_Frames;
    float m_LastTime;

    void Update()
    {
        ++m_Frames;
        float now = Time.realtimeSinceStartup;
        if (now - m_LastTime >= UPDATE_INTERVAL)
        {
            FPS = m_Frames / (now - m_LastTime);
            m_Frames = 0;
            m_LastTime = now;
        }
    }
}
