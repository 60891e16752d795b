/*
 * Holds two label references, one data record of type _IAB_ and four sprite slots for a button; it
 * defines no behavior of its own.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Utilities;

public class BuyPointBtn : MonoBehaviour 
{
    public UILabel m_Points;
    public UILabel m_Cashs;

    public _IAB_ m_IabData;

	public UISprite[] m_Icons = new UISprite[4];
}
