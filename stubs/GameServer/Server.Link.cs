// Stand-in for the game's account and map servers (not rebuilt): what the client sends with the Link SDK on. The
// account server gives each Link auth token its Link id (one per token, kept while it runs; the client logs in as
// "amg_<id>"); the map server lists the point products of the settings' _IAB_ rows for the client's store. Billing
// answers unpaid: no purchase is ever delivered (no M2C_LinkPurchaseBuyEnd).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.WalletSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		readonly Dictionary<string, string> m_LinkIds = new Dictionary<string, string>();

		void LinkAnswers()
		{
			On<C2A_LinkAuthToken>(LinkAuthToken);
			On<C2M_RequestIabShopData>(RequestIabShopData);
		}

		void LinkAuthToken(Session session, C2A_LinkAuthToken token)
		{
			if (string.IsNullOrEmpty(token.sLinkAuthToken))
			{
				Log("no answer for {0}: no token", token.ID);
				return;
			}
			string id;
			if (!m_LinkIds.TryGetValue(token.sLinkAuthToken, out id))
				m_LinkIds.Add(token.sLinkAuthToken, id = (m_LinkIds.Count + 1).ToString());
			Send(session, new A2C_LinkAuthId { sLinkAuthId = id });
		}

		/// <summary>The products of the client's store (the App Store's for iOS, else Google Play's), offered without an end (a
		/// row's time limit is not applied).</summary>
		void RequestIabShopData(Session session, C2M_RequestIabShopData request)
		{
			IabType store = request.ClientPlatform == ClientPlatform.iOS ? IabType.AppStore : IabType.GooglePlay;
			Send(session, new M2C_RequestIabShopData { Datas = _GAME_SETTING_<string, _IAB_>.GetDataList().Where(i => i.type == store).Select(i => new IabShopData {
				Product = i.pSku, Price = i.nPrice, Icon = i.nIcon, Atlas = i.Atlas, Sprite = i.Sprite, Name = i.pName, Comment = i.pComment,
				ExpireTime = DateTime.MaxValue.Ticks,
			}).ToArray() });
		}
	}
}
