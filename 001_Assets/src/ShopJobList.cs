/*
 * A gacha or shop entry in the shop list. SetData stores the shop record and news entry, tags the
 * entry for the tutorial and sets the title and coin icon by payment type. A non-empty news title
 * replaces that title. The sell-time node is shown only when the end time is at most 60 days away.
 * When Start runs, UpdateGachaImage shows the banner if the news entry has picture URLs, and the
 * shop's own sprite otherwise. CreateShopLotteryListObj opens the lottery panel with the same data
 * and then destroys this entry.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

public class ShopJobList : ShopDrawListObjBase
{
	public UISprite m_JobIcon;
	string m_SpriteName;

	public _SHOP_ m_ShopData;

	public void SetData(_SHOP_ datalist, DB_GOVERNMENT_DATA newsGacha, string spriteName = null)
	{
		m_ShopData = datalist;
		m_SpriteName = spriteName;
		var atlas = DataLoadManager.Instance.LoadAtlas ( "Atlas/ui_main/ui_main" );

		m_NewsGacha = newsGacha;
		// The tag is built from the shop id: id 12 gives "_SHOP_#12".
		this.GetOrAddComponent<TutorialTarget>().Tag = string.Format("_SHOP_#{0}", datalist.id);

		switch(m_ShopData.Paid)
		{
		case ShopPaid.InGameMoney:
			m_TitleLabel.text = _STRING_.GetString (5519);
			m_CoinSprite.atlas = atlas;
			m_CoinSprite.spriteName = "Icon0001";
			break;
		case ShopPaid.ShopPoint:
			m_TitleLabel.text = _STRING_.GetString (5518);
			m_CoinSprite.atlas = atlas;
			m_CoinSprite.spriteName = "Icon0072";
			break;
		case ShopPaid.ShopPointNotFreeOnly:
			m_TitleLabel.text = _STRING_.GetString (5524);
			m_CoinSprite.atlas = atlas;
			m_CoinSprite.spriteName = "Icon0072";
			break;
		default:
			TELRELIN.Logger.Instance.Error("Unknow paid type {0} of SetData", m_ShopData.Paid);
			break;
		}

		// This reads newsGacha directly, so SetData expects a non-null news entry.
		if (!string.IsNullOrEmpty(m_NewsGacha.title))
			m_TitleLabel.text = m_NewsGacha.title;

		var days = (newsGacha.lEndTime - PlayerParams.ServerTime).TotalDays;
		// An end 45 days away shows the node, and 90 days hides it. An end already past gives
		// negative days, which also shows it.
		m_SellTimeObj.SetActive (days <= 60);
	}

	protected override void UpdateGachaImage ()
	{
		var newsGacha = m_NewsGacha;
		if (null != newsGacha && null != m_GachaBanner && 0 < newsGacha.PicUrls().Length)
		{
			m_GachaBanner.SetData(newsGacha);
			m_GachaBanner.SetBannerWWW(0);
			m_NodeGachaIcon.SetActive (false);
			m_NodeGachaBanner.SetActive (true);
		}
		else
		{
			m_JobIcon.atlas = DataLoadManager.Instance.LoadAtlas ( m_ShopData.pAtlas );
			// A sprite name passed to SetData overrides the shop record's sprite.
			m_JobIcon.spriteName = string.IsNullOrEmpty(m_SpriteName) ? m_ShopData.pSprite : m_SpriteName;
			m_NodeGachaIcon.SetActive (true);
			m_NodeGachaBanner.SetActive (false);
		}
	}

	void CreateShopLotteryListObj()
	{
		if (null == m_ShopData) return;
		ShopLotteryListObj.Create ();
		ShopLotteryListObj.g_Instance.SetData (m_ShopData, m_NewsGacha);
		if (!string.IsNullOrEmpty (m_SpriteName))
			ShopLotteryListObj.g_Instance.m_ShopItemIcon.spriteName = m_SpriteName;
		Destroy (gameObject);
	}
}
