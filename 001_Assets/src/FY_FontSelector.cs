/*
 * Awake copies the font matching FontType into m_Font; any other FontType value removes this
 * component.
 */
using UnityEngine;

public class FontSelector : MonoBehaviour 
{
	public UIFont m_TW;
	public UIFont m_JP;
	
	public UIFont m_Font;

	public FontType FontType = FontType.JP;

	void Awake() 
	{
		switch( FontType )
		{
		case FontType.JP:
			m_Font = m_JP;
			break;

		case FontType.TW:
			m_Font = m_TW;
			break;

		default:
			Destroy( this );
			break;
		}
	}
}
