/*
 * SetString appends a newline, formats the text into string 199 for the label, then refreshes the
 * background.
 */
using UnityEngine;

public class OpenPointControl : MonoBehaviour
{
	public GameObject m_OpenPointBG;
	public UILabel m_OpenPointLabel;

	public ChangeBackground m_ChangeBackground;

	//Set String
	public void SetString(string show)
	{
		show += "\n";
		m_OpenPointLabel.text = TELRELIN.GameData._STRING_.Format(199, show);
		m_ChangeBackground.SetBackground();
	}
}
