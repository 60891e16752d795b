// Stand-in for the game's account and map servers (not rebuilt): quests, feats, awards and gifts, news and the
// ranking. Quests follow the shared quest rules (QuestManagerBase: who may catch a quest, when it is finished, what
// it rewards); a timed quest fails when its time is over, and a quest a partner reports is completed for the party's
// others who hold it. Feats follow the shared feat records (FeatRecord, FeatTimeHelper). The news are the news file's; the
// activities the servers would publish are none.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.RewardSystem;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		void QuestAnswers()
		{
			On<C2M_AddQuest>(AddQuest);
			On<C2M_UpdateQuestState>(UpdateQuestState);
			On<C2M_ReportQuest>(ReportQuest);
			On<C2M_DropQuest>(DropQuest);
			On<C2M_QuestBeforeCatchEvent>((session, before) => QuestEvent(session, before.ID, before.questId, q => q.uTakePreMsg));
			On<C2M_QuestDoneEvent>((session, done) => QuestEvent(session, done.ID, CurrentQuestId(session.Player), q => q.uFinishMsg));
			On<C2M_QuestWarpToTarget>(QuestWarpToTarget);
			On<C2M_AddQuestByPlayer>(AddQuestByPlayer);
			On<C2M_FeatLoad>(FeatLoad);
			On<C2M_FeatRefresh>(FeatRefresh);
			On<C2M_FeatsClaim>(FeatsClaim);
			On<C2M_FeatClaim>((session, claim) => FeatsClaim(session, new C2M_FeatsClaim { feats = new[] { claim } }));
			On<C2M_FeatUpLoginTime>(FeatUpLoginTime);
			On<C2M_GetAward>(GetAward);
			On<C2M_AwardRecord>(AwardRecord);
			On<C2M_GetActivity>((session, get) => Send(session, new M2C_GetActivity { now = DateTime.Now.Ticks }));
			On<C2M_Government>((session, get) => Send(session, new M2C_Government { governmentlist = m_News.Government.ToArray() }));
			On<C2M_News_Act>(NewsAct);
			On<C2M_CurrentQuestProgressUpdate>((session, update) => session.Player.Quests.QuestDemandIndexUpdate());
			On<C2M_GetGift>(GetGift);
			On<C2M_CollectAward>(CollectAward);
			On<C2M_RankingGet>(RankingGet);
			On<C2M_KeepLogin>(KeepLogin);
			On<C2M_LoginGetItem>(LoginGetItem);
			On<C2M_DayBallotInfo>(DayBallotInfo);
			On<C2M_BallotItem>(BallotItem);
		}

		// quests

		void AddQuest(Session session, C2M_AddQuest add)
		{
			Player player = session.Player;
			_QUEST_ quest = _GAME_SETTING_<uint, _QUEST_>.GetData(add.questId);
			if (quest == null)
			{
				Log("no answer for {0}: no quest {1} in the settings", add.ID, add.questId);
				return;
			}
#pragma warning disable 612, 618
			M2C_CanCatchQuest can = player.Quests.GetCanCatchQuest(quest);
#pragma warning restore 612, 618
			if (can.cResult != M2C_CanCatchQuest.RESULT_SUCCESS_CANCATCH)
			{
				Send(session, can);
				return;
			}
			DB_QUEST_DATA current = player.Quests.CurrentMainQuest;
			if (current != null)
				player.Quests.QuestAbandon(current.questId);
			DB_QUEST_DATA data;
			if (!player.Quests.Quests.TryGetValue(add.questId, out data))
				data = player.Quests.Quests[add.questId] = new DB_QUEST_DATA { questId = add.questId };
			data.Reset(DateTime.Now, new DB_ACTIVITY_DATA[0]);
			if (quest.uTimeLimitSec > 0)
				data.StartTime = DateTime.Now; // a timed quest's time runs from its catch
			player.Quests.CurrentMainQuestAssign(data);
			Send(session, new M2C_AddQuest { QuestDataDB = data });
		}

		/// <summary>The client tells the state its current quest has come to (started, done, failed).</summary>
		void UpdateQuestState(Session session, C2M_UpdateQuestState update)
		{
			DB_QUEST_DATA current = session.Player.Quests.CurrentMainQuest;
			if (current == null)
			{
				Log("no answer for {0}: the player has no current quest", update.ID);
				return;
			}
			current.state = (DB_QUEST_DATA.STATE)update.ClientQstState;
			if (current.state == DB_QUEST_DATA.STATE.STARTED && current.lStartTime == 0)
				current.StartTime = DateTime.Now;
		}

		/// <summary>Reports a done quest: its reward for this report, then the quest as reported.</summary>
		void ReportQuest(Session session, C2M_ReportQuest report)
		{
			Player player = session.Player;
			DB_QUEST_DATA data;
			if (!player.Quests.Quests.TryGetValue(report.QuestId, out data) || data.QuestData == null || !data.IsOnGoing()
				|| (data.state != DB_QUEST_DATA.STATE.DONE && !player.Quests.IsFinished(data)))
			{
				Log("no answer for {0}: quest {1} is not done", report.ID, report.QuestId);
				return;
			}
			Give(session, player.Quests.GetRewardThisTime(data.QuestData));
			data.ReportCount++;
			data.state = DB_QUEST_DATA.STATE.REPORTED;
			data.finish = DateTime.Now;
			player.Quests.AddQuestPassed(data.questId);
			player.Quests.CurrentMainQuestUpdate(data);
			if (!data.IsKeptInDB())
				player.Quests.Quests.Remove(data.questId);
			Send(session, new M2C_QuestReported { QuestDataDB = data, Player = player.State });
			if (player.Group != null)
				foreach (Player partner in Partners(player.Group).Where(p => p != player))
					FinishByPartner(partner, data.questId);
		}

		/// <summary>A partner completed the quest the player holds too: its demands are met for him, and he is told.</summary>
		void FinishByPartner(Player player, uint questId)
		{
			DB_QUEST_DATA data;
			if (!player.Quests.Quests.TryGetValue(questId, out data) || data.QuestData == null || !data.IsOnGoing() || data.IsQuestEnd())
				return;
			List<M2C_UpdateQuestDemand> demands = new List<M2C_UpdateQuestDemand>();
			for (int i = 0; i < data.param.Length; i++)
			{
				_QUESTDEMAND_ demand = data.QuestData.GetDemand(i);
				if (demand == null || demand.type == QUEST.DemandType.None || data.param[i] >= demand.needAmount)
					continue;
				data.param[i] = (int)demand.needAmount;
				demands.Add(new M2C_UpdateQuestDemand { questId = questId, paramId = (byte)i, paramValue = data.param[i] });
			}
			foreach (Session session in Online(player))
			{
				demands.ForEach(d => Send(session, d));
				Send(session, new M2C_QuestFinishByParners { questID = questId });
			}
		}

		/// <summary>The timed quests of the players online whose time is over (not done by then) fail.</summary>
		void FailQuests()
		{
			foreach (Session session in m_Sessions.Where(s => s.Player != null))
				foreach (DB_QUEST_DATA quest in session.Player.Quests.Quests.Values.Where(q => q.QuestData != null && q.QuestData.uTimeLimitSec > 0
					&& q.lStartTime != 0 && q.IsOnGoing() && !q.IsQuestEnd() && DateTime.Now >= q.StartTime.AddSeconds(q.QuestData.uTimeLimitSec)
					&& !session.Player.Quests.IsFinished(q)).ToList())
				{
					quest.state = DB_QUEST_DATA.STATE.FAILED;
					Send(session, new M2C_QuestFail { questID = quest.questId });
				}
		}

		/// <summary>Drops the quest (the current one when none is named).</summary>
		void DropQuest(Session session, C2M_DropQuest drop)
		{
			Player player = session.Player;
			uint questId = drop.questID != 0 ? drop.questID
				: player.Quests.CurrentMainQuest == null ? 0 : player.Quests.CurrentMainQuest.questId;
			if (!player.Quests.QuestAbandon(questId))
			{
				Log("no answer for {0}: quest {1} can't be dropped", drop.ID, questId);
				return;
			}
			Send(session, new M2C_RemoveQuest { QuestId = questId, Player = player.State });
		}

		static uint CurrentQuestId(Player player)
		{
			return player.Quests.CurrentMainQuest == null ? 0 : player.Quests.CurrentMainQuest.questId;
		}

		/// <summary>Runs the quest's event (the talk before it is caught, or the one when it is done).</summary>
		void QuestEvent(Session session, ProtocolID request, uint questId, Func<_QUEST_, uint> eventOf)
		{
			_QUEST_ quest = _GAME_SETTING_<uint, _QUEST_>.GetData(questId);
			if (quest == null || eventOf(quest) == 0)
			{
				Log("no answer for {0}: quest {1} has no such event", request, questId);
				return;
			}
			RunEvents(session, eventOf(quest));
		}

		/// <summary>Takes the player to the stage of his current quest's demand.</summary>
		void QuestWarpToTarget(Session session, C2M_QuestWarpToTarget warp)
		{
			DB_QUEST_DATA current = session.Player.Quests.CurrentMainQuest;
			_QUESTDEMAND_ demand = current == null || current.QuestData == null ? null : current.QuestData.GetDemand(warp.cDemandIndex);
			if (demand == null || demand.WarpStageId == 0)
			{
				Log("no answer for {0}: the current quest has no stage for demand {1}", warp.ID, warp.cDemandIndex);
				return;
			}
			ChangeStage(session, demand.WarpStageId, demand.TagId);
		}

		/// <summary>The player reached another player he warped to for his quest: he is offered that quest.</summary>
		void AddQuestByPlayer(Session session, C2M_AddQuestByPlayer add)
		{
			Player other = FindPlayer(add.loginId);
			DB_QUEST_DATA data;
			M2C_AddQuestByPlayer.RESULT result = other == null || !other.Quests.Quests.TryGetValue(add.questId, out data) ? M2C_AddQuestByPlayer.RESULT.ERROR_PLAYER_MISSING
				: session.Player.Quests.Quests.TryGetValue(add.questId, out data) && data.IsOnGoing() ? M2C_AddQuestByPlayer.RESULT.ERROR_HAVE_QUEST
				: M2C_AddQuestByPlayer.RESULT.SUCCESS;
			if (result != M2C_AddQuestByPlayer.RESULT.SUCCESS)
			{
				Log("no answer for {0}: {1}", add.ID, result);
				return;
			}
			Send(session, new M2C_AddQuestByPlayer { cResult = (byte)result, questId = add.questId });
		}

		/// <summary>Gives the reward: money, free points, job experience to the current job, guild experience to his guild,
		/// items; the player gets each change.</summary>
		void Give(Session session, Reward reward)
		{
			Player player = session.Player;
			if (reward == null)
				return;
			List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
			foreach (KeyValuePair<ItemRankData, int> item in reward.RewardItems)
				items.AddRange(player.Items.Add(item.Key.ItemID, item.Value, (byte)item.Key.Rank, player.LoginID));
			if (items.Count > 0)
				Send(session, new M2C_Items { items = items.ToArray() });
			if (reward.Money != 0)
			{
				player.Money += reward.Money;
				Send(session, player.SelfData.ResourcesData);
			}
			if (reward[WalletType.Free] > 0)
			{
				player.Points.PointsAdd(reward[WalletType.Free], WalletType.Free);
				Send(session, new M2C_PointUpdate { points = player.Points.WalletClone() });
			}
			if (reward.JEXP() > 0)
				AddJobExp(session, player.Jobs.CurrentType, reward.JEXP());
			if (reward.GEXP() > 0)
				AddGuildExp(session, reward.GEXP());
		}

		/// <summary>The act of a news entry (its pUrl): "MAP,stage[,tag]" takes the player there, "EVT,group" runs the event
		/// group.</summary>
		void NewsAct(Session session, C2M_News_Act act)
		{
			DB_GOVERNMENT_DATA news = m_News.Government.FirstOrDefault(n => n.id == act.lNewsId);
			string[] tokens = news == null ? new string[0] : news.pUrl.Split(',');
			uint value = 0;
			byte tag = 0;
			if (tokens.Length < 2 || !uint.TryParse(tokens[1], out value) || (tokens.Length > 2 && !byte.TryParse(tokens[2], out tag)))
				Log("no answer for {0}: news {1} has no act", act.ID, act.lNewsId);
			else if (tokens[0] == "MAP")
				ChangeStage(session, value, tag);
			else if (tokens[0] == "EVT")
				RunEvents(session, value);
		}

		// feats

		/// <summary>The player's feat records, each counting this login (FeatRecord.CountUpLogin).</summary>
		void FeatLoad(Session session, C2M_FeatLoad load)
		{
			foreach (DB_FEAT_RECORD record in session.Player.Feats)
				new FeatRecord(record).CountUpLogin();
			Send(session, new M2C_FeatLoad { records = session.Player.Feats.ToArray() });
		}

		/// <summary>Opens a record for each feat group the client found alive without one, and drops the records it
		/// found invalid. A new record counts the logins and the login time of its steps from now.</summary>
		void FeatRefresh(Session session, C2M_FeatRefresh refresh)
		{
			List<DB_FEAT_RECORD> feats = session.Player.Feats;
			List<DB_FEAT_RECORD> added = new List<DB_FEAT_RECORD>();
			foreach (uint group in refresh.AddedGroups)
			{
				FeatTimeHelper time = new FeatTimeHelper(group);
				if (!time.IsAlive)
					continue;
				DB_FEAT_RECORD record = new DB_FEAT_RECORD { uGroup = group, lEndTime = Utility.BigTime(time.EndTimeNow) };
				FeatRecord counting = new FeatRecord(record);
				foreach (_FEAT_STEP_ step in (_FEAT_.GetGroupFeats(group) ?? new List<_FEAT_>()).SelectMany(f => _FEAT_STEP_.GetFeatSteps(f.id)))
				{
					if (step.type == _FEAT_STEP_.TYPE.LOGIN_SUM)
						counting.SetValue(group, step.CounterKey(), ((long)(DateTime.Now - counting.StartTime).TotalDays << 16) | 1);
					else if (step.type == _FEAT_STEP_.TYPE.LOGIN_TIME)
						counting.SetValue(group, step.CounterKey(), 0);
				}
				added.Add(counting.ToDB());
			}
			List<DB_FEAT_RECORD> removed = feats.Where(r => refresh.InvalidRecords.Contains(r.lEndTime)).ToList();
			feats.RemoveAll(removed.Contains);
			feats.AddRange(added);
			Send(session, new M2C_FeatRefresh { Updates = added.ToArray(), Removed = removed.Select(r => r.uGroup).ToArray() });
		}

		/// <summary>Claims the feat steps: each feat moves on past the step, and the step's reward items (item, count
		/// pairs) go to the bag.</summary>
		void FeatsClaim(Session session, C2M_FeatsClaim claims)
		{
			Player player = session.Player;
			List<A_FEAT_COUNTER> updated = new List<A_FEAT_COUNTER>();
			List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
			foreach (C2M_FeatClaim claim in claims.feats)
			{
				_FEAT_STEP_ step = _GAME_SETTING_<ulong, _FEAT_STEP_>.GetData(claim.featstep_id);
				_FEAT_ feat = step == null ? null : _GAME_SETTING_<uint, _FEAT_>.GetData(step.feat_id);
				DB_FEAT_RECORD record = player.Feats.FirstOrDefault(r => r.lEndTime == claim.lEndTime);
				if (feat == null || record == null || record.uGroup != feat.uGroup)
				{
					Log("no answer for {0}: no feat step {1} in record {2}", claims.ID, claim.featstep_id, claim.lEndTime);
					continue;
				}
				FeatRecord progress = new FeatRecord(record);
				progress.UpdateProgress(feat, (int)step.step_id, updated);
				progress.ToDB();
				for (int i = 0; i + 1 < step.ItemsId.Length; i += 2)
					items.AddRange(player.Items.Add(step.ItemsId[i], (int)step.ItemsId[i + 1], step.ItemsRank.ElementAtOrDefault(i / 2), player.LoginID));
			}
			if (updated.Count > 0)
				Send(session, new M2C_FeatCounterUpdate { Counters = updated.ToArray() });
			if (items.Count > 0)
				Send(session, new M2C_Items { items = items.ToArray() });
		}

		/// <summary>Counts the login time of the alive records (FeatRecord.CountUpLoginTime).</summary>
		void FeatUpLoginTime(Session session, C2M_FeatUpLoginTime up)
		{
			List<A_FEAT_COUNTER> updated = new List<A_FEAT_COUNTER>();
			foreach (DB_FEAT_RECORD record in session.Player.Feats)
			{
				FeatRecord counting = new FeatRecord(record);
				if (counting.IsAlive)
					updated.AddRange(counting.CountUpLoginTime(counting.EndTime));
			}
			Send(session, new M2C_FeatCounterUpdate { Counters = updated.ToArray() });
		}

		// awards and gifts

		void GetAward(Session session, C2M_GetAward get)
		{
			Player player = session.Player;
			Send(session, new M2C_GetAward {
				Award = new DB_AWARD_DATA[0],
				ActivityAward = player.Gifts.ToArray(),
				uInviteNumber = player.SelfData.InviteNumber,
			});
		}

		void AwardRecord(Session session, C2M_AwardRecord get)
		{
			Send(session, new M2C_AwardReocrd { AwardRecords = session.Player.SelfData.Awards });
		}

		void GetGift(Session session, C2M_GetGift get)
		{
			List<DB_ACTIVITYAWARD_DATA> gifts = session.Player.Gifts;
			Send(session, new M2C_GetGift { Gifts = gifts.ToArray(), PageNo = get.PageNo, Amount = gifts.Count });
		}

		/// <summary>Collects the named gifts (all when none is named): their money, free points, job experience and item.</summary>
		void CollectAward(Session session, C2M_CollectAward collect)
		{
			Player player = session.Player;
			List<DB_ACTIVITYAWARD_DATA> gifts = player.Gifts.Where(g => collect.AwardID.Length == 0 || collect.AwardID.Contains(g.UniqID)).ToList();
			Reward reward = new Reward();
			foreach (DB_ACTIVITYAWARD_DATA gift in gifts)
			{
				reward[WalletType.Free] += gift.Point;
				reward.EXP[(int)Reward.EXP_TYPE.JOB] += gift.Exp;
				if (gift.Item != 0)
				{
					ItemRankData item = new ItemRankData(gift.Item, gift.Rank);
					int count;
					reward.RewardItems.TryGetValue(item, out count);
					reward.RewardItems[item] = count + Math.Max(1, (int)gift.cItemCount);
				}
			}
			player.Gifts.RemoveAll(gifts.Contains);
			Give(session, reward);
			long money = gifts.Sum(g => (long)g.Money);
			player.Money += money; // the client adds the reply's money itself
			reward.Money = money;
			Send(session, new M2C_CollectAward {
				Money = money,
				AwardID = gifts.Select(g => g.UniqID).ToArray(),
				cType = gifts.Select(g => g.Type).ToArray(),
				pMessage = reward.BuildCollectAwardMessage().TrimStart(),
			});
		}

		// attendance

		DB_AWARD_RECORD AwardRecord(Player player, AwardFinType type)
		{
			return player.SelfData.Awards.FirstOrDefault(a => a.AwardType == (byte)type);
		}

		/// <summary>The day's claim of the consecutive logins (once a day): the day after the last claim goes on with the
		/// run, a later day starts it again; the run's day gives the item of its _AWARD_ row.</summary>
		void KeepLogin(Session session, C2M_KeepLogin keep)
		{
			Player player = session.Player;
			DB_AWARD_RECORD record = AwardRecord(player, AwardFinType.KEEP_LOGIN);
			_AWARD_ award = record == null ? null : _GAME_SETTING_<uint, _AWARD_>.GetData((uint)record.AwardID);
			if (award == null || new DateTime(record.UpdateTime).Date >= DateTime.Today)
			{
				Log("no answer for {0}: no consecutive login award to claim today", keep.ID);
				return;
			}
			record.Count = new DateTime(record.UpdateTime).Date == DateTime.Today.AddDays(-1) && record.Count < award.Item.Length ? record.Count + 1 : 1;
			record.UpdateTime = DateTime.Now.Ticks;
			Reward reward = new Reward();
			int day = record.Count - 1;
			reward.RewardItems[new ItemRankData(award.Item[day], award.cRank.ElementAtOrDefault(day))] = (int)Math.Max(1, award.ItemNum.ElementAtOrDefault(day));
			Give(session, reward);
			Send(session, new M2C_AwardReocrd { AwardRecords = player.SelfData.Awards });
			Send(session, new M2C_KeepLogin { LoginItemNum = record.Count });
		}

		/// <summary>The day's claim of the month's logins (once a day, up to its 25 days): the day's _MONTH_ row (month * 100
		/// + day, as the attendance window reads it) gives its money, free points and item; each 30th login its
		/// accumulation award.</summary>
		void LoginGetItem(Session session, C2M_LoginGetItem get)
		{
			Player player = session.Player;
			DB_AWARD_RECORD record = AwardRecord(player, AwardFinType.LOGIN_COUNT);
			if (record == null || new DateTime(record.UpdateTime).Date >= DateTime.Today)
			{
				Log("no answer for {0}: no month login award to claim today", get.ID);
				return;
			}
			bool monthly = record.Count < _MONTH_.MONTH_MAX_GET_NUMBER;
			record.AccumulationDate++;
			record.UpdateTime = DateTime.Now.Ticks;
			if (monthly)
			{
				record.Count++;
				_MONTH_ day = _GAME_SETTING_<uint, _MONTH_>.GetData((uint)(DateTime.Today.Month * 100 + record.Count));
				if (day != null)
				{
					Reward reward = new Reward { Money = day.Money };
					reward[WalletType.Free] = day.Point;
					if (day.Item != 0)
						reward.RewardItems[new ItemRankData(day.Item, day.cRank)] = (int)Math.Max(1, day.Number);
					Give(session, reward);
				}
			}
			// every 30th login gives the accumulation award of that count (_AWARD_ 1000 + count, as the window names it)
			_AWARD_ accumulation = record.AccumulationDate % 30 == 0 ? _GAME_SETTING_<uint, _AWARD_>.GetData((uint)(1000 + record.AccumulationDate)) : null;
			if (accumulation != null)
			{
				Reward reward = new Reward { Money = accumulation.Money };
				reward[WalletType.Free] = accumulation.Point;
				for (int i = 0; i < accumulation.Item.Length; i++)
					reward.RewardItems[new ItemRankData(accumulation.Item[i], accumulation.cRank.ElementAtOrDefault(i))] = (int)Math.Max(1, accumulation.ItemNum.ElementAtOrDefault(i));
				Give(session, reward);
			}
			Send(session, new M2C_AwardReocrd { AwardRecords = player.SelfData.Awards });
			Send(session, new M2C_LoginGetItem { m_LoginFlag = monthly, m_AccumulationFlag = record.AccumulationDate % 30 == 0 });
		}

		/// <summary>The _DRAWCARD_ rows (their indexes) of a day's wheel: its shop's draw group, every kind of prize.</summary>
		static int[] WheelRows(_SHOP_ shop)
		{
			if (shop == null || _DRAWCARD_.g_Group == null)
				return new int[0];
			return Enumerable.Range(0, _DRAWCARD_.g_Group.nProbs.Length).Where(r => _DRAWCARD_.g_Group.nProbs[r] == shop.EffectValue).ToArray();
		}

		/// <summary>The prizes of a day's wheel (an item counts one; money and points their amount, the item column).</summary>
		void DayBallotInfo(Session session, C2M_DayBallotInfo info)
		{
			int[] rows = WheelRows(_SHOP_.GetData(info.InfoShopID));
			Send(session, new M2C_DayBallotInfo {
				Type = rows.Select(r => (uint)_DRAWCARD_.g_Type.nProbs[r]).ToArray(),
				ItemID = rows.Select(r => (uint)_DRAWCARD_.g_Item.nProbs[r]).ToArray(),
				ItemRank = rows.Select(r => _DRAWCARD_.g_Rank.nProbs[r]).ToArray(),
				Number = rows.Select(r => _DRAWCARD_.g_Type.nProbs[r] == (int)_DRAWCARD_.Type.ITEM ? 1u : (uint)_DRAWCARD_.g_Item.nProbs[r]).ToArray(),
			});
		}

		/// <summary>The day's spin of the wheel (once a day, on today's wheel): a prize drawn by its one-draw weight is
		/// given, the month login record keeps the day of the spin.</summary>
		void BallotItem(Session session, C2M_BallotItem ballot)
		{
			Player player = session.Player;
			DB_AWARD_RECORD record = AwardRecord(player, AwardFinType.LOGIN_COUNT);
			_SHOP_ shop = _SHOP_.GetData(ballot.uShopID);
			int[] rows = WheelRows(shop);
			if (record == null || rows.Length == 0 || shop.id - 700 != (uint)DateTime.Today.DayOfWeek || new DateTime(record.UpWeekDayTimes).Date >= DateTime.Today)
			{
				Log("no answer for {0}: no wheel to spin today in shop {1}", ballot.ID, ballot.uShopID);
				Send(session, new M2C_BallotItem { Index = -1 });
				return;
			}
			int at = Utility.CumulativeDistribution(rows.Select(r => _DRAWCARD_.g_OneDraw.nProbs[r]).ToArray(), 0);
			int index = at < rows.Length ? at : 0, row = rows[index];
			record.UpWeekDayTimes = DateTime.Now.Ticks;
			Reward reward = new Reward();
			int amount = _DRAWCARD_.g_Item.nProbs[row];
			if (_DRAWCARD_.g_Type.nProbs[row] == (int)_DRAWCARD_.Type.MONEY)
				reward.Money = amount;
			else if (_DRAWCARD_.g_Type.nProbs[row] == (int)_DRAWCARD_.Type.POINT)
				reward[WalletType.Free] = amount;
			else
				reward.RewardItems[new ItemRankData((uint)amount, (byte)_DRAWCARD_.g_Rank.nProbs[row])] = 1;
			Give(session, reward);
			Send(session, new M2C_AwardReocrd { AwardRecords = player.SelfData.Awards });
			Send(session, new M2C_BallotItem { Index = index, Type = (uint)_DRAWCARD_.g_Type.nProbs[row] });
		}

		// ranking

		/// <summary>The players ranked by the asked value (of the job asked, all for 0): the top ones, or the player
		/// first and those around him.</summary>
		void RankingGet(Session session, C2M_RankingGet get)
		{
			C2M_RankingGet.QUERY_TYPE type = (C2M_RankingGet.QUERY_TYPE)get.cQuertType;
			List<M2C_RankingPlayer> ranked = m_Players
				.Where(p => get.uJobFilter == 0 || p.Jobs.CurrentType == get.uJobFilter)
				.OrderByDescending(p => RankingValue(p, type))
				.Select((p, i) => new M2C_RankingPlayer {
					uOrder = (uint)(i + 1), sName = p.SelfData.pName, uValue = RankingValue(p, type),
					login_id = p.LoginID, cPlayerIcon = p.SelfData.cPlayerIcon,
				})
				.ToList();
			int range = (int)Math.Max(1, Math.Min(get.uRange, C2M_RankingGet.QUERY_AMOUNT));
			List<M2C_RankingPlayer> shown;
			if (get.uOrder == 0)
			{
				M2C_RankingPlayer me = ranked.FirstOrDefault(r => r.login_id == session.Player.LoginID);
				int at = me == null ? 0 : ranked.IndexOf(me);
				shown = ranked.Skip(Math.Max(0, at - range / 2)).Take(range).Where(r => r != me).ToList();
				if (me != null)
					shown.Insert(0, me);
			}
			else
				shown = ranked.Take(range).ToList();
			Send(session, new M2C_RankingPlayers {
				uJobFilter = get.uJobFilter,
				cQuertType = get.cQuertType,
				topPlayer = ranked.FirstOrDefault() ?? new M2C_RankingPlayer { sName = string.Empty },
				novaPlayer = new M2C_RankingPlayer { sName = string.Empty },
				rankingPlayers = shown.ToArray(),
			});
		}

		static uint RankingValue(Player player, C2M_RankingGet.QUERY_TYPE type)
		{
			_ATTRIB_ attrib = player.Attribute;
			switch (type)
			{
				case C2M_RankingGet.QUERY_TYPE.BATPWR: return (uint)Math.Max(0, attrib.Power);
				case C2M_RankingGet.QUERY_TYPE.HP: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.MAX_HP]);
				case C2M_RankingGet.QUERY_TYPE.SP: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.MAX_MP]);
				case C2M_RankingGet.QUERY_TYPE.PHYATK: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.ATTACK]);
				case C2M_RankingGet.QUERY_TYPE.PHYDEF: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.DEFEND]);
				case C2M_RankingGet.QUERY_TYPE.MAGATK: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.MAGIC_ATTACK]);
				case C2M_RankingGet.QUERY_TYPE.MAGDEF: return (uint)Math.Max(0, attrib[_ATTRIB_.Index.MAGIC_DEFEND]);
				case C2M_RankingGet.QUERY_TYPE.MONEY: return (uint)Math.Min(uint.MaxValue, Math.Max(0, player.Money));
				default: return 0;
			}
		}
	}
}
