/*
 * Sorts item settings into equipment categories by their ItemType, works out their reinforced
 * attributes and skill ids, and checks the skill replacement table against other settings tables.
 * The extension methods only read the _ITEM_ they are given. IsEquipment and CanEquip are built on
 * the category switches, so a type added to one switch can change their results.
 * _EQUIP_SKILL_REPLACE_ rows each name an original and a target magic group. ValidateItemIdOrThrow
 * blocks until the item, job buff and buff tables report Done, then throws on the first row that
 * breaks a cross-table rule.
 */
using System;
using System.Linq;
using System.Threading;
using TELRELIN.Game.ItemSystem;

namespace TELRELIN.GameData
{
	/// <summary>
	/// Shield, Ring and Wrist also count as defense, so an item can be both offhand and defense.
	/// </summary>
	public static class _ITEM_EquipExpansion
	{
		public static bool IsOffhand(this _ITEM_ itemSetting) {
			switch(itemSetting.type) {
			case ItemType.Shield:// オフハンド
			case ItemType.Ring:
			case ItemType.Wrist:
				return true;
			default:
				return false;
			}
		}
		public static bool IsWeapon(this _ITEM_ itemSetting) {
			switch(itemSetting.type) {
			case ItemType.Dagger:// 短剣
			case ItemType.Sword:// 剣
			case ItemType.Epee:// レイピア
			case ItemType.Bow:// 弓
			case ItemType.Book:// 本
			case ItemType.Stick:// 杖
			case ItemType.Staff:// 槍
			case ItemType.Dual:// ツインブレイド
			case ItemType.Gun:// マスケット銃
			case ItemType.Boxing:// グローブ
				return true;
			default:
				return false;
			}
		}
		public static bool IsDefense(this _ITEM_ itemSetting) {
			switch(itemSetting.type) {
			case ItemType.Shield:// シールド
			case ItemType.Suit:// 服
			case ItemType.Head:// 帽子
			case ItemType.Face:// 眼鏡
			case ItemType.Back:// マント
			case ItemType.Hair:// ヘアアクセサリー
			case ItemType.Armor:// 鎧
			case ItemType.Boots:// ブーツ
			case ItemType.Decoration:// デコレーション
			case ItemType.Ring:// リング
			case ItemType.Wrist:// ブレスレット
				return true;
			default:
				return false;
			}
		}
		public static bool IsDecoration(this _ITEM_ itemSetting) {
			switch(itemSetting.type) {
			case ItemType.Suit:// 服
			case ItemType.Head:// 帽子
			case ItemType.Face:// 眼鏡
			case ItemType.Back:// マント
			case ItemType.Hair:// ヘアアクセサリー
			case ItemType.Decoration:// デコレーション
			case ItemType.Ring:// リング
				return true;
			default:
				return false;
			}
		}
		/// <summary>
		/// True when the type is in any of the weapon, offhand, defense or decoration sets; any
		/// other type is not equipment.
		/// </summary>
		public static bool IsEquipment(this _ITEM_ itemSetting) {
			if(itemSetting.IsWeapon()) 
				return true;
			if(itemSetting.IsOffhand())
				return true;
			if(itemSetting.IsDefense())
				return true;
			if(itemSetting.IsDecoration())
				return true;
			return false;
		}
		public static bool IsOutlookEquip(this _ITEM_ itemSetting) {
			switch(itemSetting.type) {
			case ItemType.Shield:// オフハンド
			case ItemType.Dagger:
			case ItemType.Sword:
			case ItemType.Epee:
			case ItemType.Bow:
			case ItemType.Book:
			case ItemType.Stick:
			case ItemType.Staff:
			case ItemType.Dual:
			case ItemType.Gun:
			case ItemType.Boxing:
			case ItemType.Suit:
			case ItemType.Head:
			case ItemType.Face:
			case ItemType.Back:
				return true;
			default:
				return false;
			}
		}
		public static bool IsOneHandEquip(this _ITEM_ setting)
		{
			switch(setting.type)
			{
			case ItemType.Shield:
			case ItemType.Dagger:
			case ItemType.Sword:
				return true;
			default:
				return false;
			}
		}
		/// <summary>
		/// Weapons and shields depend on the job's allowed types. Every other defense type is
		/// allowed for any job, and non-equipment types are refused.
		/// </summary>
		public static bool CanEquip(this _ITEM_ itemSetting, _JOB_ job) {
			if(itemSetting.IsWeapon() || itemSetting.type == ItemType.Shield) {
				return job.IsAllowEquipType(itemSetting.type);
			}
			switch(itemSetting.type) {
			case ItemType.Suit:// 服
			case ItemType.Head:// 帽子
			case ItemType.Face:// 眼鏡
			case ItemType.Back:// マント
			case ItemType.Hair:// ヘアアクセサリー
			case ItemType.Armor:// 鎧
			case ItemType.Boots:// ブーツ
			case ItemType.Decoration:// デコレーション
			case ItemType.Ring:// リング
			case ItemType.Wrist:// ブレスレット
				return true;
			default:
				return false;
			}
		}
		/// <summary>
		/// 0 selects uSkill1 and 1 selects uSkill2. Every other value, including negatives and
		/// values above 2, selects uSkill3.
		/// </summary>
		public static uint[] GetSkillSet(this _ITEM_ itemSetting, int num) {
			if(num == 0) return itemSetting.uSkill1;
			if(num == 1) return itemSetting.uSkill2;
			return itemSetting.uSkill3;
		}
		// 装備modelの強化係数をかけて返す
		public static _ATTRIB_ GetRankAttrInReinforce(this _ITEM_ itemSetting, ItemRank rank, int reinforce) {
			// The rank's gain rate is a percentage, so a table value of 150 scales the result by
			// 1.5.
			var multiply = (_EXP_.EquipStateRankupGainRate100[rank])/100.0f;
			// Only the last entry counts. An empty MaxReinforceLevel gives the default, which
			// takes the unscaled-by-level path below.
			var maxReinforce = itemSetting.MaxReinforceLevel.LastOrDefault();
			// With a maximum of 2 or less the reinforce level is ignored and only the rank
			// multiplier applies.
			if(maxReinforce <= 2) return itemSetting.Attr*multiply;
			// For example, a last entry of 11 gives maxLevel 10, which is passed to Lerp along
			// with the current reinforce level.
			var maxLevel = (byte)(maxReinforce-1);
			// 開始がattr, 最大値がAttrMaxからの補完. 
			return _ATTRIB_.Lerp(itemSetting.Attr, itemSetting.AttrMax, reinforce, maxLevel)*multiply;
		}

		/// <summary>
		/// A lazy iterator that yields at most three ids, in uSkill1, uSkill2, uSkill3 order. Each
		/// id is the entry at index rank. ElementAtOrDefault gives 0 when rank is past the array's
		/// end, and zero ids are skipped.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<uint> GetAllInRankBaseBuffIds(this _ITEM_ setting, byte rank) {
			if(!setting.IsEquipment()) yield break;
			{
				var skill = setting.uSkill1.ElementAtOrDefault(rank);
				if(skill > 0) yield return skill;
			}
			{
				var skill = setting.uSkill2.ElementAtOrDefault(rank);
				if(skill > 0) yield return skill;
			}
			{
				var skill = setting.uSkill3.ElementAtOrDefault(rank);
				if(skill > 0) yield return skill;
			}
		}
	}

	public sealed class _EQUIP_SKILL_REPLACE_ : _GAME_SETTING_<_EQUIP_SKILL_REPLACE_>
	{
		/// <summary>
		/// Each SpinWait loop blocks the calling thread until that table's Done flag is set, so the
		/// tables must be loaded elsewhere for this method to return.
		/// </summary>
		public static void ValidateItemIdOrThrow() {
			Logger.Instance.Debug("Begin SpinWait _ITEM_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			while(!_GAME_SETTING_<uint,_ITEM_>.Done) {
				Thread.SpinWait(4);
			}
			Logger.Instance.Debug("End SpinWait _ITEM_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			// Every replacement row's key must also be an _ITEM_ key.
			var itemIds = _GAME_SETTING_<uint,_ITEM_>.m_datas.Keys.ToArray();
			foreach(var itemId in _GAME_SETTING_<uint,_EQUIP_SKILL_REPLACE_>.m_datas.Keys.ToArray()) {
				if(!itemIds.Contains(itemId)) {
					throw new Exception($"_EQUIP_SKILL_REPLACE_#{itemId} not found in _ITEM_");
				}
			}

			// 拡張させるあたいを事前に確認する
			var targets = _GAME_SETTING_<uint,_EQUIP_SKILL_REPLACE_>.m_datas.Values.Select(s => s.TargetMagicGroup).ToArray();
			Logger.Instance.Debug("Begin SpinWait _JOB_BUFF_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			while(!_GAME_SETTING_<uint,_JOB_BUFF_>.Done) {
				Thread.SpinWait(4);
			}
			Logger.Instance.Debug("End SpinWait _JOB_BUFF_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			// Gathers every magic group that any _JOB_BUFF_ with the UnlockMagicGroup rule
			// unlocks.
			var originals = _GAME_SETTING_<uint, _JOB_BUFF_>.GetDataList()
				.Where(s => s.RuleArgs.Rules.Contains(BuffRuleArguments.Rule.UnlockMagicGroup))
				.SelectMany(s => s.RuleArgs.UnlockMagicGroupIDs)
				.ToArray();
			// An original group has to be one that a job buff unlocks, while a target must not
			// already be unlocked by a job buff.
			foreach(var original in _EQUIP_SKILL_REPLACE_.m_datas.Values.Select(s => s.OriginalMagicGroup)) {
				if(!originals.Contains(original)) {
					throw new Exception($"_EQUIP_SKILL_REPLACE_ original group#{original} not a job unlock");
				}
			}
			foreach(var target in targets) {
				if(originals.Contains(target)) {
					throw new Exception($"_EQUIP_SKILL_REPLACE_ target group#{target} already unlock by _JOB_BUFF_");
				}
			}
			Logger.Instance.Debug("Begin SpinWait _BUFF_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			while(!_GAME_SETTING_<uint,_BUFF_>.Done) {
				Thread.SpinWait(4);
			}
			Logger.Instance.Debug("End SpinWait _BUFF_ load by _EQUIP_SKILL_REPLACE_.ValidateItemId");
			// The same target check is repeated against _BUFF_ unlock groups, once that table is
			// done loading.
			var values = _GAME_SETTING_<uint, _BUFF_>.GetDataList()
				.Where(s => s.RuleArgs.Rules.Contains(BuffRuleArguments.Rule.UnlockMagicGroup))
				.SelectMany(s => s.RuleArgs.UnlockMagicGroupIDs)
				.ToArray();
			foreach(var target in targets) {
				if(values.Contains(target)) {
					throw new Exception($"_EQUIP_SKILL_REPLACE_ target group#{target} already unlock by _BUFF_");
				}
			}
		}
		/// <summary>
		/// Both fields are read from the current row's columns when the instance is constructed.
		/// </summary>
		public uint OriginalMagicGroup = GetUInt("original_magic_group");
		public uint TargetMagicGroup = GetUInt("target_magic_group");
	}
}
