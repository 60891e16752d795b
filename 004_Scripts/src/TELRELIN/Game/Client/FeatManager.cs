/*
 * Builds the client's feat panels, one FeatList per UI tab, from the feat records kept by the base
 * manager. A refresh runs in two calls: RefreshBegin clears every panel, re-adds finished work
 * from recently expired records, and returns a request naming stale record keys and groups whose
 * time window is open but which have no live record. RefreshEnd applies the server's updates and
 * then adds the units of live records. Counter updates only re-step the units already on the
 * panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class FeatManager : FeatManagerBase
	{
		private PlayerParams m_PlayerParams;
		private Dictionary<_FEAT_.UI_TAB, FeatList> FeatListUI;

		public FeatManager(PlayerParams character = null) : base(character)
		{
			m_PlayerParams = character;
			// Only these four tabs exist; AddListUI indexes this map by a feat's tab, so a feat
			// whose tab is not among them throws KeyNotFoundException.
			FeatListUI = new Dictionary<_FEAT_.UI_TAB, FeatList>();
			FeatListUI.Add(_FEAT_.UI_TAB.FIXED, new FeatList(m_PlayerParams));
			FeatListUI.Add(_FEAT_.UI_TAB.DAILY, new FeatList(m_PlayerParams));
			FeatListUI.Add(_FEAT_.UI_TAB.EVENT, new FeatList(m_PlayerParams));
			FeatListUI.Add(_FEAT_.UI_TAB.LOGINTIME, new FeatList(m_PlayerParams));
		}

		public override void FeatLoad(DB_FEAT_RECORD[] records)
		{
			base.FeatLoad(records);
		}

		public override void FeatUpdate(DB_FEAT_RECORD[] records)
		{
			base.FeatUpdate(records);
		}

		public override void FeatCounterUpdate(A_FEAT_COUNTER[] updates, List<A_FEAT_COUNTER> newAdded = null)
		{
			base.FeatCounterUpdate(updates, newAdded);
			// Counters changed, so every panel re-evaluates its units' steps and drops those that
			// no longer resolve.
			FlushAllUI();
		}

		public C2M_FeatRefresh RefreshBegin()
		{
			long[] invalids = FlushExpiredUI();
			uint[] addeds = FlushNew();

			C2M_FeatRefresh result = null;
			// Null when nothing was added and nothing expired, e.g. 0 groups and 0 stale keys, so
			// there is no request to send.
			if (addeds.Length + invalids.Length > 0)
			{
				result = new C2M_FeatRefresh();
				result.AddedGroups = addeds;
				result.InvalidRecords = invalids;
			}

			return result;
		}

		public void RefreshEnd(M2C_FeatRefresh protocol)
		{
			// Updates are applied before the panels are filled, so records the server just created
			// are included; a null reply still rebuilds from the records already held.
			if (protocol != null)
			{
				FeatUpdate(protocol.Updates);
			}
			// FlushAliveUI appends without clearing, so RefreshBegin must have run first or the
			// same units are added twice.
			FlushAliveUI();
		}

		private uint[] FlushNew()
		{
			List<uint> addeds = new List<uint>();
			foreach (uint uGroup in _FEAT_.GetAllGroups())
			{
				_FEAT_ fs = _FEAT_.GetSymbol(uGroup);
				if (fs == null)
				{
					Logger.Instance.Warning("Feat FlushNew pass obsolete uGroup={0}", uGroup);
					continue;
				}
				
				FeatTimeHelper helper = new FeatTimeHelper(fs);
				FeatRecord record = this.FindGroupLast(uGroup);

				// A group whose latest record is still alive needs nothing; otherwise it is
				// requested when its time window is open now.
				if (record != null
					&& record.IsAlive)
				{
					continue;
				}

				if (helper.IsAlive)
				{
					addeds.Add(uGroup);
				}
			}
			return addeds.ToArray();
		}

		public void FlushAliveUI()
		{
			List<_FEAT_> allF = _FEAT_.GetDataList().ToList();
			foreach (_FEAT_ fs in allF)
			{
				if (fs.isHide)
				{
					continue;
				}
				FeatRecord record = this.FindGroupLast(fs.uGroup);
				if (record == null)
				{
					continue;
				}

				// A record outside its time window is logged and left off the panels.
				if (!record.IsInTime)
				{
					Logger.Instance.Warning(" FlushAliveUI !fr.IsInTime {0}~{1} fd.{2}", record.StartTime.ToString("yyyy/MM/dd HH:mm:ss"), record.EndTime.ToString("yyyy/MM/dd HH:mm:ss"), fs.id);
					continue;
				}
                
				FeatUnit unit = new FeatUnit(fs, record);

				if (unit.IsNull)
				{
					continue;
				}

				// Units whose current step has type NONE are not shown.
				if (unit.Step.type == _FEAT_STEP_.TYPE.NONE)
				{
					continue;
				}



				AddListUI(fs, unit);
			}
		}

		public void FlushAllUI()
		{
			foreach (KeyValuePair<_FEAT_.UI_TAB, FeatList> kv in FeatListUI)
			{
				kv.Value.PanelUpdate();
			}
		}

		public long[] FlushExpiredUI()
		{
			foreach (KeyValuePair<_FEAT_.UI_TAB, FeatList> kv in FeatListUI)
			{
				kv.Value.PanelClear();
			}
			
			// 過期的活動還有完成項目的一一重新加入
			List<FeatRecord> expired = m_PlayerParams.FeatManager.FindExpiredAll();
			List<long> invalids = new List<long>();
			foreach (FeatRecord fr in expired)
			{
				// Expired records get three days of grace past EndTime: one that ended four days
				// ago has its lEndTime returned as stale, one that ended yesterday stays.
				if (fr.EndTime.AddDays(3d) < DateTime.Now)
				{
					Logger.Instance.Debug("FlushExpiredUI Record.{0} expired over {1} days, Remove", fr.lEndTime, 3d);
					invalids.Add(fr.lEndTime);
					continue;
				}

				uint[] finisheds = m_PlayerParams.FeatManager.GetFinished(fr);
				// An expired record with no finished feats is also reported stale, so only expired
				// records with finished work stay on the panels.
				if (finisheds.Length <= 0)
				{
					Logger.Instance.Debug("FlushExpiredUI Expired Record.{0} have no Finished, Remove", fr.lEndTime);
					invalids.Add(fr.lEndTime);
					continue;
				}

				foreach (uint uF in finisheds)
				{
					// Finished feat ids that no longer resolve to a setting, or whose setting is
					// hidden, are skipped.
					_FEAT_ fd = _GAME_SETTING_<uint, _FEAT_>.GetData(uF);
					if (fd == null)
					{
						continue;
					}
					if (fd.isHide)
					{
						continue;
					}
                    
					FeatUnit unit = new FeatUnit(fd, fr);

					if (unit.IsNull)
					{
						continue;
					}

					if (unit.Step.type == _FEAT_STEP_.TYPE.NONE)
					{
						continue;
					}

					AddListUI(fd, unit);
				}
			}
			return invalids.ToArray();

		}

		private void AddListUI(_FEAT_ fd, FeatUnit fu)
		{
			FeatListUI[_FEAT_.GetSymbol(fd.uGroup).UI_tab].PanelAdd(fu);
		}

		/// <summary>
		/// The feats of the tab that are done and wait to be claimed.
		/// </summary>
		public List<FeatUnit> GetFeatFinishList(_FEAT_.UI_TAB tab)
		{
			FeatList list = GetFeatList(tab);
			// An unknown tab gives an empty list; otherwise the tab's sorted units filtered by
			// IsFinished.
			return list == null ? new List<FeatUnit>() : list.All.Where(unit => IsFinished(unit)).ToList();
		}

		public FeatList GetFeatList(_FEAT_.UI_TAB tab)
		{
			if (FeatListUI.ContainsKey(tab))
			{
				return FeatListUI[tab];
			}
			return null;
		}
	}
}
