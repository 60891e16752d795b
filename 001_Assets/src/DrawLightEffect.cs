/*
 * Fades the m_Light sprite's alpha in and out while this object is active, timing from Start.
 */
using UnityEngine;

public class DrawLightEffect : MonoBehaviour
{
    public UISprite m_Light;
    public float m_Speed = 1.0f;

    private float m_StartTime;

    private void Start()
    {
        m_StartTime = Time.time;
    }

    private void Update()
    {
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            // With m_Speed 1, alpha peaks at 0.8 after 0.5 s and returns to 0 each second.
            m_Light.alpha = 0.8f * Mathf.Abs(Mathf.Sin((Time.time - m_StartTime) % m_Speed / m_Speed * Mathf.PI));
        }
    }
}
