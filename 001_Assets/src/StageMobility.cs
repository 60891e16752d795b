/*
 * Moves a character in a straight line between two ground points over a time given by the server.
 * It plays "wk" while moving, then "fp" on arrival, and removes itself when done. For the player's
 * own character it shows a marker at the destination, which is destroyed along with the component.
 */
using TELRELIN;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;

/// <summary>
/// 位移处理
/// </summary>
public class StageMobility : MonoBehaviour {
	protected float m_Start;
	protected float m_End;
	protected Vector3 m_From;
	protected Vector3 m_To;
	private GameObject m_Pointer;

	/// <summary>
	/// 设置位移数据
	/// </summary>
	/// <param name="protocol">协议数据</param>
	public void SetData(M2C_Mobility protocol)
	{
		m_Start = Time.realtimeSinceStartup;
		// msec is turned into seconds and measured in real time, so Time.timeScale does not affect
		// the move.
		m_End = Time.realtimeSinceStartup + protocol.msec / 1000.0f;
		// Height is dropped, so both points lie at y = 0.
		m_From = new Vector3(protocol.from.x, 0, protocol.from.z);
		m_To = new Vector3(protocol.to.x, 0, protocol.to.z);

		transform.position = m_From;

		StageChar c = GetComponent<StageChar>();
		// The direction arrives divided by three, so 40 becomes 120.
		c.SetDir(protocol.dir_div_3 * 3);
		c.CrossFade("wk", 0.1f);

		var stageSelf = c as StageSelf;
		if(stageSelf != null) {
			// The marker is loaded once and moved on later calls.
			if(m_Pointer == null) {
				m_Pointer = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys1003", true);
			}
			m_Pointer.transform.position = m_To;
			NGUITools.SetLayer(m_Pointer, gameObject.layer);
		}
	}

	/// <summary>
	/// 移动，到达后结束
	/// </summary>
	private void Update()
	{
		if(Time.realtimeSinceStartup < m_End) {
			transform.position = Vector3.Lerp(m_From, m_To, (Time.realtimeSinceStartup - m_Start) / (m_End - m_Start));
		} else {
			StageChar c = GetComponent<StageChar>();
			if(c != null) {
				c.CrossFade("fp", 0.1f);
			}

			transform.position = m_To;
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		Destroy(m_Pointer);
	}
}
