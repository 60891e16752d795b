/*
 * Every m_Speed seconds this swaps m_Light between the "0517" and "0517_1" sprites, resizing to
 * pixel-perfect only on the switch to the latter.
 */
using UnityEngine;

public class LightRotation : MonoBehaviour
{
	public UISprite m_Light;
	private float m_Start;
	public float m_Speed = 1.0f;

	void Start()
	{
		m_Start = Time.time;
	}

	void Update() 
	{
		if (Time.time - m_Start > m_Speed)
		{
			if (m_Light.spriteName == "0517")
			{
				m_Light.spriteName = "0517_1";
				m_Light.MakePixelPerfect();
			}
			else
				m_Light.spriteName = "0517";

			m_Start = Time.time;
		}
	}
}
