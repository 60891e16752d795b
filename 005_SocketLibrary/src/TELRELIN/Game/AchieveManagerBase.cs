/*
 * Keeps stored achievement records in a two-level map, outer key the step setting's group and
 * inner key the achievement id, and checks them against the achievement step settings. Load clears
 * the map and keeps a record only when its setting exists, is enabled, has the same condition hash
 * and is not a received record of a timed-out setting. ReflashDataFromSetting later prunes each
 * stored group whose id appears in the settings through RemoveInValidData, which is stricter than
 * Load. AllData and Find read across all groups at once.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.Game
{
	public abstract class AchieveManagerBase
	{
		protected readonly IDictionary<UInt32, IDictionary<UInt32, DB_ACHIEVE_DATA>> Datas;

		public IEnumerable<DB_ACHIEVE_DATA> AllData
		{ get { return this.Datas.Values.SelectMany(d => d.Values); } }

		protected AchieveManagerBase()
		{
			this.Datas = new Dictionary<UInt32, IDictionary<UInt32, DB_ACHIEVE_DATA>>();
		}

		public void Load(IEnumerable<DB_ACHIEVE_DATA> datas)
		{
			var cache = this.Datas;
			cache.Clear();
			foreach (var data in datas)
			{
				var setting = _GAME_SETTING_<UInt32, _ACHIEVE_STEP_>.GetData(data.AchieveId);
				if (setting == null)
				{
					Logger.Instance.Warning("Ignore achieve data with setting miss. {0}", data);
					continue;
				}
				if (setting.Disable)
				{
					Logger.Instance.Notice("Ignore achieve data with disable. {0}", data);
					continue;
				}
				if (setting.CondHash != data.CondHash)
				{
					Logger.Instance.Warning("Ignore achieve data with type hash mismatch. {0}", data);
					continue;
				}
				if (setting.IsTimeout
					&& data.AwardStatus == AchieveAwardStatus.Received)
				{
					Logger.Instance.Notice("Ignore achieve data with timeout. {0}", data);
					continue;
				}
				// A record whose achievement id is already in the same group makes Add throw, and
				// the records read before it stay in the map.
				cache.GetOrCreate(setting.Group, this.CreateEmptyGroupData).Add(data.AchieveId, data);
			}
		}

		protected IDictionary<UInt32, DB_ACHIEVE_DATA> CreateEmptyGroupData()
		{
			return new Dictionary<UInt32, DB_ACHIEVE_DATA>();
		}

		public DB_ACHIEVE_DATA Find(UInt32 achieveId)
		{
			// A linear scan over every group; it returns the default value when no record has this
			// id.
			return this.AllData.FirstOrDefault(d=>d.AchieveId==achieveId);
		}

		/// <summary>
		/// 因为条件需要不停的被调整, 客户端 可能会取到错误的信息并在本地缓存这种过期数据
		/// 数据载入后对这些可能为错误的数据进行检查并尝试更新
		/// </summary>
		public virtual void ReflashDataFromSetting()
		{
			foreach(var gid in _ACHIEVE_STEP_.AllGroupId)
			{
				var setting = _GAME_SETTING_<uint, _ACHIEVE_STEP_>.GetGroupSetting(gid);

				IDictionary<uint, DB_ACHIEVE_DATA> dic;
				if (this.Datas.TryGetValue(gid, out dic))
				{
					this.RemoveInValidData(ref dic);
				}
			}	
		}

		protected void RemoveInValidData(ref IDictionary<UInt32, DB_ACHIEVE_DATA> groupData)
		{
			//使用array是为了在遍历的时候修改数据
			foreach(var item in groupData.Values.ToArray())
			{
				// Received records leave the group even when their setting has not timed out,
				// whereas Load keeps them in that case.
				if (item.AwardStatus == AchieveAwardStatus.Received)
				{
					groupData.Remove(item.AchieveId);
				}
				else
				{
					var setting = _GAME_SETTING_<UInt32, _ACHIEVE_STEP_>.GetData(item.AchieveId);
					// ComingSoon is checked here but not in Load, so such records survive loading
					// and are only removed by a refresh.
					if (setting == null || setting.Disable || setting.IsTimeout || setting.ComingSoon || setting.CondHash != item.CondHash)
						groupData.Remove(item.AchieveId);
				}
			}
		}
	}
}
