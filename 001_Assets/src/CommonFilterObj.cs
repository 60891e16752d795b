/*
 * Holds a filter label and a number; the uint and long overloads each fill their own separate
 * field.
 */
using UnityEngine;

public class CommonFilterObj : MonoBehaviour 
{
	public UILabel m_FilterText;
	public uint m_FilterNum = 0;
    public long m_FilterLong = 0;

	public void SetData (string text, uint num)
	{
		m_FilterText.text = text;
		m_FilterNum = num;
	}

    public void SetData(string text, long num)
    {
        m_FilterText.text = text;
        m_FilterLong = num;
    }
}
