// Stand-in for the game's account and map servers (not rebuilt): points, the shops, exchanges, lotteries and pool
// draws. No purchase is ever granted: billing answers unpaid, so points are never bought here and a store purchase is
// acknowledged without points. What costs points the player already holds is spent with the shared PointManager
// (IsPointsEnough / PointsUse; a ShopPointNotFreeOnly price takes no free points); what costs in-game money or items is
// sold by the settings' rows (_NPCSHOP_, _SHOP_, _EXCHANGE_). A lottery shop (a _SHOP_ row of the Lottery effect, its
// first effect parameter the draw group) draws items from the _DRAWCARD_ rows of its group, by their one-draw weights
// (ten-draw weights for ten at once); the pool draws are the news file's: a draw, at the group's price, picks an
// uncollected slot by its weight, records it as collected and gives its item.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		void ShopAnswers()
		{
			On<C2M_PointUpdate>((session, update) => Send(session, new M2C_PointUpdate { points = session.Player.Points.WalletClone() }));
			On<C2M_PointRecord>((session, record) => Send(session, new M2C_PointRecord { now = DateTime.Now.Ticks, point_records = session.Player.PointRecords.ToArray() }));
			On<C2M_RequestPoolDrawData>((session, request) => Send(session, new M2C_RequestPoolDrawData {
				Settings = m_News.PoolDraws.ToArray(), Records = session.Player.PoolDrawRecords.ToArray() }));
			On<C2M_PoolDraw>(PoolDraw);
			On<C2M_ClearPoolDrawRecord>(ClearPoolDrawRecord);
			On<C2M_ShopRecommend>(ShopRecommend);
			On<C2M_RequestLotteryInfo>(RequestLotteryInfo);
			On<C2M_LinkPurchaseBuyStart>((session, start) => Send(session, new M2C_LinkPurchaseBuyStart()));
			On<C2M_BuyNPCShopItem>(BuyNPCShopItem);
			On<C2M_ExchangeShop>(ExchangeShop);
			On<C2M_BuyShopItem>(BuyShopItem);
		}

		/// <summary>The message that names what the player received.</summary>
		static string Received(IEnumerable<DB_ITEM_DATA> items, int count)
		{
			Reward reward = new Reward();
			foreach (DB_ITEM_DATA item in items.Take(1))
				reward.RewardItems[new ItemRankData(item.ItemID, item.cRank)] = count;
			return reward.BuildCollectAwardMessage().TrimStart();
		}

		/// <summary>Buys items of an NPC shop (a _NPCSHOP_ row of the Shop type) for in-game money at the item's price.</summary>
		void BuyNPCShopItem(Session session, C2M_BuyNPCShopItem buy)
		{
			Player player = session.Player;
			_NPCSHOP_ shop = _NPCSHOP_.GetData(buy.uShopID);
			int at = shop == null || shop.type != _NPCSHOP_.Type.Shop ? -1 : Array.IndexOf(shop.uParam, buy.uItemID);
			_ITEM_ item = _ITEM_.GetData(buy.uItemID);
			if (at < 0 || item == null || buy.nBuyCount <= 0)
			{
				Log("no answer for {0}: shop {1} sells no item {2}", buy.ID, buy.uShopID, buy.uItemID);
				return;
			}
			long price = (long)item.nBuyPrice * buy.nBuyCount;
			uint slots = item.GetStackCount() > 1 ? 1 : (uint)buy.nBuyCount;
			string refused = player.Money < price ? _STRING_.GetString(451)
				: player.Items.GetBagItemRemainderSlot() < slots ? _STRING_.GetString(362) : null;
			if (refused != null)
			{
				Send(session, new M2C_BuyNPCShopItem { lMoney = player.Money, pResultMessage = refused });
				return;
			}
			player.Money -= price;
			List<DB_ITEM_DATA> bought = player.Items.Add(item.id, buy.nBuyCount, shop.cRank[at], player.LoginID);
			Send(session, new M2C_Items { items = bought.ToArray() });
			Send(session, new M2C_BuyNPCShopItem { lMoney = player.Money, pResultMessage = Received(bought, buy.nBuyCount) });
		}

		/// <summary>Exchanges the materials of an _EXCHANGE_ row (of an NPC shop of the Exchange type) for its item.</summary>
		void ExchangeShop(Session session, C2M_ExchangeShop exchange)
		{
			Player player = session.Player;
			_NPCSHOP_ shop = _NPCSHOP_.GetData(exchange.uShopID);
			_EXCHANGE_ row = _EXCHANGE_.GetData(exchange.uExchangeID);
			if (shop == null || shop.type != _NPCSHOP_.Type.Exchange || !shop.uParam.Contains(exchange.uExchangeID) || row == null || _ITEM_.GetData(row.uItem) == null)
			{
				Log("no answer for {0}: shop {1} has no exchange {2}", exchange.ID, exchange.uShopID, exchange.uExchangeID);
				return;
			}
			IDictionary<ItemRankData, int> materials = row.GetMaterials();
			Func<ItemRankData, IEnumerable<DB_ITEM_DATA>> stacks = m => player.Items.BagItems.Where(i => i.ItemID == m.ItemID && i.Rank == m.Rank).ToList();
			if (materials.Any(m => stacks(m.Key).Sum(i => i.nCount) < -m.Value))
			{
				Send(session, new M2C_ExchangeShop { pMessage = _STRING_.GetString(4230) });
				return;
			}
			List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
			foreach (KeyValuePair<ItemRankData, int> material in materials)
			{
				int count = -material.Value;
				foreach (DB_ITEM_DATA stack in stacks(material.Key))
				{
					int take = Math.Min(count, stack.nCount);
					changed.Add(player.Items.Take(stack, take));
					count -= take;
				}
			}
			List<DB_ITEM_DATA> got = player.Items.Add(row.uItem, Math.Max(1, row.nCount), row.cRank, player.LoginID);
			changed.AddRange(got);
			Send(session, new M2C_Items { items = changed.ToArray() });
			Send(session, new M2C_ExchangeShop { pMessage = Received(got, Math.Max(1, row.nCount)) });
		}

		/// <summary>Buys a shop item (_SHOP_ row) paid with points the player holds, in-game money or an item: it gives its
		/// item, or widens the bag, the storage or the friend list.</summary>
		void BuyShopItem(Session session, C2M_BuyShopItem buy)
		{
			Player player = session.Player;
			_SHOP_ shop = _SHOP_.GetData(buy.uShopID);
			if (shop == null || buy.BuyCount == 0)
			{
				Log("no answer for {0}: no shop item {1}", buy.ID, buy.uShopID);
				return;
			}
			if (shop.Effect != ShopEffect.Give_Item && shop.Effect != ShopEffect.Item_Expand && shop.Effect != ShopEffect.Store_Expand
				&& shop.Effect != ShopEffect.Friend_Expand && shop.Effect != ShopEffect.Lottery)
			{
				Log("no answer for {0}: shop item {1} is a {2}", buy.ID, buy.uShopID, shop.Effect);
				return;
			}
			DB_SHOP_RECORD bought = player.Items.GetShopRecordBySettingID(shop.id);
			long price = shop.PlaceTheBuyCountToDiscountPrice(bought == null ? 0 : bought.TotalCounter, buy.BuyCount);
			bool nonFreeOnly = shop.Paid == ShopPaid.ShopPointNotFreeOnly;
			bool paid = shop.IsPointShop() ? player.Points.IsPointsEnough(price, nonFreeOnly)
				: shop.Paid == ShopPaid.InGameMoney ? player.Money >= price : player.Items.CountBagItemsBySettingID(shop.CostItemId) >= price;
			if (!paid)
			{
				Send(session, new M2C_BuyShopItem { pResultMessage = _STRING_.GetString(shop.IsPointShop() ? 306u : shop.Paid == ShopPaid.InGameMoney ? 4848u : 4230u) });
				return;
			}
			List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
			if (shop.IsPointShop())
				player.Points.PointsUse(price, nonFreeOnly);
			else if (shop.Paid == ShopPaid.InGameMoney)
				player.Money -= price;
			else
				changed.AddRange(TakeBySetting(player, shop.CostItemId, (int)price));
			DB_SHOP_RECORD record = player.Items.GetOrCreateShopRecordBySettingID(shop.id);
			record.TotalCounter += buy.BuyCount;
			record.DailyCounter += buy.BuyCount;
			record.LastBuyTime = DateTime.Now.Ticks;
			string message = shop.pName;
			List<int> drawn = new List<int>();
			if (shop.Effect == ShopEffect.Give_Item)
			{
				List<DB_ITEM_DATA> got = player.Items.Add(shop.EffectValue, (int)buy.BuyCount, (byte)shop.EffectItemRank, player.LoginID);
				changed.AddRange(got);
				message = Received(got, (int)buy.BuyCount);
			}
			else if (shop.Effect == ShopEffect.Lottery)
			{
				int[] rows = DrawRows(shop.EffectValue).ToArray();
				int[] weights = rows.Select(r => (buy.BuyCount >= 10 ? _DRAWCARD_.g_TenDraw : _DRAWCARD_.g_OneDraw).nProbs[r]).ToArray();
				for (int i = 0; i < buy.BuyCount && rows.Length > 0; i++)
				{
					int at = Utility.CumulativeDistribution(weights, 0);
					int row = rows[at < rows.Length ? at : 0];
					drawn.Add(row);
					changed.AddRange(player.Items.Add((uint)_DRAWCARD_.g_Item.nProbs[row], 1, (byte)_DRAWCARD_.g_Rank.nProbs[row], player.LoginID));
				}
			}
			if (changed.Count > 0)
				Send(session, new M2C_Items { items = changed.ToArray() });
			Send(session, new M2C_BuyShopItem {
				bPointChange = true, m_uPlayerFlag = player.SelfData.uFlag, lMoney = player.Money, pResultMessage = message,
				ShopRecord = new[] { record }, Points = player.Points.WalletClone(),
				DrawItemXIDs = drawn.Select(r => (uint)_DRAWCARD_.g_Item.nProbs[r]).ToArray(),
				DrawItemCounts = drawn.Select(r => 1u).ToArray(),
				cDrawItemRank = drawn.Select(r => (byte)_DRAWCARD_.g_Rank.nProbs[r]).ToArray(),
			});
			if (shop.Effect == ShopEffect.Item_Expand || shop.Effect == ShopEffect.Store_Expand)
				Send(session, new M2C_ItemExpand { nLimitAdd = (int)(shop.EffectValue * buy.BuyCount) });
			else if (shop.Effect == ShopEffect.Friend_Expand)
			{
				player.FriendsBase.m_FriendLimitEx += shop.EffectValue * buy.BuyCount;
				player.SelfData.FriendLimitEx = player.FriendsBase.m_FriendLimitEx;
				Send(session, new M2C_FriendExpand { LimitAdd = shop.EffectValue * buy.BuyCount });
			}
		}

		/// <summary>The _DRAWCARD_ rows (their indexes) of the draw group that give an item.</summary>
		static IEnumerable<int> DrawRows(uint group)
		{
			if (_DRAWCARD_.g_Group == null)
				return Enumerable.Empty<int>();
			return Enumerable.Range(0, _DRAWCARD_.g_Group.nProbs.Length)
				.Where(r => _DRAWCARD_.g_Group.nProbs[r] == group && _DRAWCARD_.g_Type.nProbs[r] == (int)_DRAWCARD_.Type.ITEM);
		}

		/// <summary>The gacha card's items (the news entry's item ids) with their ranks in the shop's draws, and the news
		/// entry's draw options.</summary>
		void ShopRecommend(Session session, C2M_ShopRecommend recommend)
		{
			_SHOP_ shop = _SHOP_.GetData(recommend.InfoShopID);
			DB_GOVERNMENT_DATA news = m_News.Government.FirstOrDefault(n => n.type == (byte)DB_GOVERNMENT_DATA.TYPE.GACHA && n.uPic == recommend.InfoShopID);
			if (shop == null || news == null)
			{
				Log("no answer for {0}: no gacha news of shop {1}", recommend.ID, recommend.InfoShopID);
				return;
			}
			int[] rows = DrawRows(shop.EffectValue).ToArray();
			Send(session, new M2C_ShopRecommend {
				InfoShopID = recommend.InfoShopID,
				ItemId = recommend.DrawId,
				ItemRank = recommend.DrawId.Select(id => rows.Where(r => _DRAWCARD_.g_Item.nProbs[r] == id).Select(r => _DRAWCARD_.g_Rank.nProbs[r]).DefaultIfEmpty().Max()).ToArray(),
				DeawOption = news.DeawOption.Concat(new int[3]).Take(3).ToArray(),
			});
		}

		/// <summary>The lottery's items by rank, each rank with its share of the one-draw weights.</summary>
		void RequestLotteryInfo(Session session, C2M_RequestLotteryInfo request)
		{
			_SHOP_ shop = _SHOP_.GetData(request.uShopID);
			int[] rows = shop == null ? new int[0] : DrawRows(shop.EffectValue).ToArray();
			if (rows.Length == 0)
			{
				Log("no answer for {0}: shop {1} draws nothing", request.ID, request.uShopID);
				return;
			}
			float total = rows.Sum(r => Math.Max(0, _DRAWCARD_.g_OneDraw.nProbs[r]));
			Func<ItemRank, int[]> ofRank = rank => rows.Where(r => _DRAWCARD_.g_Rank.nProbs[r] == (int)rank).ToArray();
			Func<ItemRank, float> rate = rank => total <= 0 ? 0 : ofRank(rank).Sum(r => Math.Max(0, _DRAWCARD_.g_OneDraw.nProbs[r])) / total;
			Func<ItemRank, uint[]> items = rank => ofRank(rank).Select(r => (uint)_DRAWCARD_.g_Item.nProbs[r]).Distinct().ToArray();
			Send(session, new M2C_RequestLotteryInfo {
				NRate = rate(ItemRank.N), RemainRate = rate(ItemRank.R), SRRate = rate(ItemRank.SR), URRate = rate(ItemRank.UR), GRRate = rate(ItemRank.GR),
				NItemID = items(ItemRank.N), RemainItemID = items(ItemRank.R), SRItemID = items(ItemRank.SR), URItemID = items(ItemRank.UR), GRItemID = items(ItemRank.GR),
			});
		}

		/// <summary>A pool draw, paid with the group's price in points (no discount, no special first draw): an
		/// uncollected slot drawn by its weight is recorded as collected and gives its item.</summary>
		void PoolDraw(Session session, C2M_PoolDraw draw)
		{
			Player player = session.Player;
			DB_POOL_DRAW_GROUP group = m_News.PoolDraws.FirstOrDefault(g => g.Id == draw.Id);
			DB_POOL_DRAW_RECORD record = player.PoolDrawRecords.FirstOrDefault(r => r.GroupId == draw.Id)
				?? new DB_POOL_DRAW_RECORD { GroupId = draw.Id, CharacterId = player.LoginID };
			DB_POOL_DRAW_SETTING[] open = group == null ? new DB_POOL_DRAW_SETTING[0]
				: group.Settings.Where(s => record.GetSlotCollectedCount(s.Slot) < s.Count).ToArray();
			PoolDrawResult result = group == null ? PoolDrawResult.NoData
				: open.Length == 0 ? PoolDrawResult.AllSlotAlreadyCollected
				: !player.Points.IsPointsEnough(group.Price, false) ? PoolDrawResult.PointNotEnough
				: PoolDrawResult.Success;
			if (result != PoolDrawResult.Success)
			{
				Send(session, new M2C_PoolDraw { Result = result, Record = record });
				return;
			}
			int at = Utility.CumulativeDistribution(open.Select(s => (int)s.Prob).ToArray(), 0);
			DB_POOL_DRAW_SETTING got = open[at < open.Length ? at : 0];
			player.Points.PointsUse(group.Price, false);
			record.CollectSlot(got.Slot, 1);
			if (!player.PoolDrawRecords.Contains(record))
				player.PoolDrawRecords.Add(record);
			Send(session, new M2C_Items { items = player.Items.Add(got.ItemId, 1, got.itemRank, player.LoginID).ToArray() });
			Send(session, new M2C_PointUpdate { points = player.Points.WalletClone() });
			Send(session, new M2C_PoolDraw { Result = result, GotSlot = got.Slot, Record = record });
		}

		/// <summary>Clears what the player has collected of the pool.</summary>
		void ClearPoolDrawRecord(Session session, C2M_ClearPoolDrawRecord clear)
		{
			DB_POOL_DRAW_RECORD record = session.Player.PoolDrawRecords.FirstOrDefault(r => r.GroupId == clear.Id);
			if (record != null)
				record.CollectedSlots = new byte[0];
			Send(session, new M2C_ClearPoolDrawRecord {
				Result = record == null ? ClearPoolDrawRecordResult.NoRecord : ClearPoolDrawRecordResult.Success,
				Record = record ?? new DB_POOL_DRAW_RECORD { GroupId = clear.Id },
			});
		}
	}
}
