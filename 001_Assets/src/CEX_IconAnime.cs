/*
 * Pulses the scale of up to two active objects around their scale at Start, restarting the cycle
 * every m_fSpeed seconds.
 */
using UnityEngine;

public class IconAnime : MonoBehaviour
{
	public float m_fSpeed = 23;
	public float m_fAddScale = 1.2f;

	public GameObject m_Obj1;
	public GameObject m_Obj2;

	float m_fStartTime;

	Vector3 StartScale1;
	Vector3 StartScale2;

	void Start()
	{
		m_fStartTime = Time.time;

		if(m_Obj1 != null)
			StartScale1 = m_Obj1.transform.localScale;
		if(m_Obj2 != null)
			StartScale2 = m_Obj2.transform.localScale;
	}

	void Update() 
	{
		if(m_Obj1 != null && m_Obj1.activeSelf == true)
			m_Obj1.transform.localScale = Vector3.Lerp(StartScale1, StartScale1 * m_fAddScale, (Mathf.Sin(180 * ((Time.time - m_fStartTime)%m_fSpeed)/m_fSpeed))); 

		if(m_Obj2 != null && m_Obj2.activeSelf == true)
			m_Obj2.transform.localScale = Vector3.Lerp(StartScale2, StartScale2 * m_fAddScale, (Mathf.Sin(180 * ((Time.time - m_fStartTime)%m_fSpeed)/m_fSpeed))); 
	}
}
