/*
 * Stretches background transforms vertically to fit a label's height and shifts a companion object
 * down by the same amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeBackground : MonoBehaviour 
{
	public UILabel m_Text;
	public List<Transform> m_Background = new List<Transform> ();
	public GameObject m_OtherBGObj;
	public float m_StartBGSizeY;
	public float m_StartObjY;

	/// <summary>
	/// Restores the start values first so that repeated calls don't accumulate; for example, label
	/// scale y 20, gap y 2 and relativeSize y 5 give 5*20 − (40+6) − 20 − 2 = 32 added.
	/// </summary>
	public void SetBackground ()
	{
		foreach (Transform trans in m_Background)
		{
			float newSizeY = m_StartBGSizeY;
			Vector3 oldScale = trans.localScale;
			trans.localScale = new Vector3(oldScale.x, newSizeY, oldScale.z);
		}

		Vector3 oldPos = m_OtherBGObj.transform.localPosition;
		float newPosY = m_StartObjY;
		m_OtherBGObj.transform.localPosition = new Vector3(oldPos.x, newPosY, oldPos.z);

		Vector3 UILabelScale = m_Text.transform.localScale;
		Vector3 UILabelDisSize = m_Text.relativeSize;
		// A single line or an empty background list keeps the reset values.
		if (UILabelDisSize.y <= 1 || m_Background.Count <= 0)
			return;
		else
		{
			float bgTopEdge = 2 * UILabelScale.y + 3 * m_Text.m_Gap.y;
			float resultBGHeight = (UILabelDisSize.y) * UILabelScale.y - bgTopEdge - UILabelScale.y - m_Text.m_Gap.y;

			foreach (Transform trans in m_Background)
            {
				trans.localScale += new Vector3(0, resultBGHeight, 0);
			}

			m_OtherBGObj.transform.localPosition -= new Vector3(0, resultBGHeight, 0);
		}
	}
}
