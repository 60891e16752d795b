/*
 * Moves an object between two ground points over a time given by the server, like StageMobility,
 * but eases progress by the protocol's power and plays no animation.
 */
using TELRELIN;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;

/// <summary>
/// 加速度位移处理
/// </summary>
public class StageMobilityAcc : MonoBehaviour {
	protected float m_Start;
	protected float m_End;
	protected Vector3 m_From;
	protected Vector3 m_To;
	protected float m_Power;

	/// <summary>
	/// 设置位移数据
	/// </summary>
	/// <param name="protocol">协议数据</param>
	public void SetData(M2C_MobilityAcc protocol)
	{
		m_Start = Time.realtimeSinceStartup;
		m_End = Time.realtimeSinceStartup + protocol.msec / 1000.0f;
		m_From = new Vector3(protocol.from.x, 0, protocol.from.z);
		m_To = new Vector3(protocol.to.x, 0, protocol.to.z);
		m_Power = protocol.power;

		transform.position = m_From;
	}

	/// <summary>
	/// 移动，到达后结束
	/// </summary>
	private void Update()
	{
		if(Time.realtimeSinceStartup < m_End) {
			// The time fraction t becomes t^power; with power 2, at half the time a quarter of the
			// distance is covered, and a power below 1 starts fast.
			transform.position = Vector3.Lerp(m_From, m_To, Mathf.Pow((Time.realtimeSinceStartup - m_Start) / (m_End - m_Start), m_Power));
		} else {
			transform.position = m_To;
			Destroy(this);
		}
	}
}
