/*
 * Base for shop list entries that can show a gacha banner and a countdown. Start builds the banner
 * when m_NewsGacha is already set, then calls the subclass's UpdateGachaImage. Update then calls
 * Countdown every frame with the entry's end time.
 */
using System;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;

public abstract class ShopDrawListObjBase : MonoBehaviour 
{
	public UILabel m_TitleLabel;
	public UISprite m_CoinSprite;
	public GameObject m_SellTimeObj;
	public UILabel m_TimeNumber;
	public GameObject m_NodeGachaIcon;
	public GameObject m_NodeGachaBanner;
	public GameObject m_NewsBannerPrefab;

	protected NewsBanner m_GachaBanner;
	protected DB_GOVERNMENT_DATA m_NewsGacha;

	void Update()
	{
		if (null != m_NewsGacha)
			Countdown (m_NewsGacha.lEndTime);
	}

	void InitGachaBanner ()
	{
		if(null == m_NewsGacha)
			return;

		// An existing banner is destroyed before a new one is cloned.
		if (null != m_GachaBanner)
			Destroy(m_GachaBanner.gameObject);
		m_GachaBanner = m_NewsBannerPrefab.Duplicate().GetComponent<NewsBanner>();
		m_GachaBanner.transform.parent = m_NodeGachaBanner.transform;
		m_GachaBanner.transform.localPosition = Vector3.zero;
		m_GachaBanner.m_Style = NewsBanner.STYLE.GACHA;
	}

	protected abstract void UpdateGachaImage ();

	protected virtual void Start ()
	{
		InitGachaBanner ();
		UpdateGachaImage ();
	}

	protected void Countdown (DateTime time)
	{
		TimeSpan span = time - PlayerParams.ServerTime;
		m_TimeNumber.text = ShopWnd.FormatCountdownTimeSpane (span);
		// When the time runs out, the entry hides itself, asks its parent grid to lay out again
		// and resets the parent scroll bar.
		if (span.TotalSeconds <= 0)
		{
			gameObject.SetActive (false);
			NGUITools.FindInParents<UIGrid> (gameObject).repositionNow = true;
			NGUITools.FindInParents<UIScrollBar> (gameObject).scrollValue = 0;
		}
	}
}
