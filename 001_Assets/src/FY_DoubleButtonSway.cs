/*
 * Sways two buttons along one axis about their Start positions, with amplitude m_fSwayRange and a
 * period of m_fSwaySpeed seconds, the second button in opposite phase.
 */
using UnityEngine;

public class DoubleButtonSway : MonoBehaviour
{
	public enum Direction
    {
        Horizontal,
		Vertical
    }

	public Direction direction;
	public GameObject m_Button1;
	public GameObject m_Button2;
	public float m_fSwaySpeed = 10;
	public float m_fSwayRange = 25f;

	private float m_fStartTime = 0f;
	private float m_fAngle = 0f;

	private Vector3 m_Btn1StartPos;
	private Vector3 m_Btn2StartPos;

	// Use this for initialization
	void Start()
	{
		m_Btn1StartPos = m_Button1.transform.localPosition;
		m_Btn2StartPos = m_Button2.transform.localPosition;
		m_fStartTime   = Time.time;
	}
	
	// Update is called once per frame
	void Update()
	{
		// The angle runs 0 to 360 degrees per period, and sin(360 - a) equals -sin(a), so the
		// buttons mirror each other; at a quarter period with the default range, button 1 is +25
		// and button 2 is -25.
		m_fAngle =  360 * ((Time.time - m_fStartTime)%m_fSwaySpeed/m_fSwaySpeed );

		if(direction == Direction.Horizontal)
		{
			m_Button1.transform.localPosition = m_Btn1StartPos + new Vector3( m_fSwayRange * Mathf.Sin(m_fAngle/180 * Mathf.PI), 0, 0);
			m_Button2.transform.localPosition = m_Btn2StartPos + new Vector3( m_fSwayRange * Mathf.Sin((360 - m_fAngle)/180 * Mathf.PI), 0, 0);
		}
		if(direction == Direction.Vertical)
		{
			m_Button1.transform.localPosition = m_Btn1StartPos + new Vector3( 0, m_fSwayRange * Mathf.Sin(m_fAngle/180 * Mathf.PI), 0);
			m_Button2.transform.localPosition = m_Btn2StartPos + new Vector3( 0, m_fSwayRange * Mathf.Sin((360 - m_fAngle)/180 * Mathf.PI), 0);
		}
	}
}
