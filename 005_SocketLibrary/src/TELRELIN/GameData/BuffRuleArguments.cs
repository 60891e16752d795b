/*
 * Holds a buff's rule list as two parallel tables: Rules names the kind of each entry, and the
 * matching row of the two-dimensional Params holds that entry's numeric arguments. Every lookup
 * starts from FindRuleIndex, which yields the positions whose rule matches. FindParams and
 * CollectParamsAtRuleIndex then read Params at those positions, either one filtered column or
 * whole rows. UnlockMagicGroupIDs is built on CollectParamsAtRuleIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData
{
	/// <summary>
	/// rule 參數修改時, 需要同時修改 
	/// BuffRuleArguments.cs
	/// BuffArgument.cs
	/// BuffRuleOp.cs
	/// Buff_bias.cs
	/// </summary>
	public class BuffRuleArguments
	{
		/// <summary>
		/// Every member has an explicit number, and the obsolete members keep their slots, so the
		/// numbers of the other members stay fixed.
		/// </summary>
		public enum Rule {
			NONE =				0,
			DAMAGE_RANGE_RATE =	1,
			RESIST_STUN =		2,
			RESIST_BUMP =		3,
			TAUNT =				4,
			RECOVER =			5,
			ADD_OCP =				6,
			TRANSFORM =			7,
			HIDE =				8,
			CONTINUE =			9,
			EQUIP_ATTACK =		10,
			EQUIP_MAGIC_ATTACK =	11,
			EQUIP_DEFEND =		12,
			RACE_DAMAGE =		13,
			ADD_MAX_HP =			14,
			ADD_MAX_MP =			15,
			ADD_ATTACK =			16,
			ADD_DEFEND =			17,
			ADD_MAGIC_ATTACK =	18,
			ADD_MAGIC_DEFEND =	19,
			ADD_HIT =			20,
			ADD_DODGE =			21,
			ADD_MOVE =			22,
			ADD_ATTACK_SPEED =	23,
			ADD_CRITICAL =		24,
			ELEMENT =			25,
			
			[Obsolete("六大基礎能力點系統已移除, 保留給表格定義")] 
			ADD_STR_VIT_INT =	26,
			[Obsolete("六大基礎能力點系統已移除, 保留給表格定義")] 
			ADD_FAI_DEX_AGI =	27,
			
			ADD_SELL =			28,
			CONSOCIATE = 		29, // 相關技能(技能書)
			REVENGE =			30,
			CAST_JUMP = 		31,
			REDUCE =			32,
			REBOUND =			33,
			HIT_AND_CAST =		34,
			BLEED =				35,
			DIZZY =				36,
			PARALYSIS =			37,
			FREEZE =			38,
			STONE =				39,
			POISON = 			40,
			AMBUSH =			41,
			COND_HP = 			42,
			COND_PROB = 		43,
			OCP_REGAN =			44,
			AUTO_CAST = 		45,
			ANIMATION_CHANGE = 	46,
			MP_DRAIN = 			47,
			HPToMP = 			48,
			MAGICL_LIMIT = 		49,
			KILL_HP_CHANGE = 	50,
			ATTACK_HP_CHANGE =	51,
			MP_COST_CHANGE =	52,
			ELEMENT_DAMAGE_CHANGE = 53,
			ATTACK_AND_CAST	=	54,
			SKILL_DAMAGE_CHANGE = 55,
			HP_DRAIN = 			56,
			[Obsolete("魔法迴避攻能併入迴避率, 保留給表格定義")] 
			DODGE_MAGIC = 		57,
			ITEM_HP_RECOVER_BOOST = 58,
			BUY_DISCOUNT = 59,
			UnlockMagicGroup = 60,
			[Obsolete("六大基礎能力點系統已移除, 保留給表格定義")] 
			BasicGrow = 61,
			BumpRate = 62,
			MagicCooldownSpeed = 63,
			ExtendBuffExpire = 64,
			SummonsIncrease = 65,
			SummonsDamageGain = 66,
			ThrowsDamageGain = 67,
			MagicHealGain = 68,
			Burns = 69, // 燃燒
			ResistDebuff = 70, // debuff 機率 (正數減少, 負數增加)
			// read by StageEffectManager (jump HP/OCP/multi buff effects); no table row uses them yet
			STATUS = 71,
			HOLDING = 72,
			HURT = 73,
			DONTMOVE = 74,
			HIT = 75,
			NOCURE = 76,
			JOB_BUFF_SHARE = 77, // job buffs the attribute window lists leave out (AttribWnd, PresentSkill)
		}

		/// <summary>
		/// Flattens every argument of every UnlockMagicGroup entry and keeps only positive ones;
		/// rows {3, 0} and {7, -1} yield 3 and 7.
		/// </summary>
		public IEnumerable<UInt32> UnlockMagicGroupIDs {
			get {
				return CollectParamsAtRuleIndex (Rule.UnlockMagicGroup)
					.Where (id => id > 0)
					.Select (id => (UInt32)id);
			}
		}

		/// <summary>
		/// Rules[i] owns row i of Params, so Params needs at least Rules.Length rows; every rule
		/// shares the same column count.
		/// </summary>
		public Rule[] Rules = { };
		public int[,] Params = { };

		/// <summary>
		/// Evaluated lazily against the current Rules array in ascending order; a rule listed twice
		/// yields both positions, and an absent rule yields nothing.
		/// </summary>
		public IEnumerable<Int32> FindRuleIndex (Rule rule){
			return Enumerable.Range (0, Rules.Length)
				.Where (index => Rules [index] == rule);
		}

		/// <summary>
		/// Among entries of the given rule, keeps those whose matchParamIndex column equals
		/// matchValue and returns their retuenParamIndex column; both column indexes must be below
		/// Params.GetLength(1).
		/// </summary>
		public IEnumerable<int> FindParams (Rule rule, int matchParamIndex, int matchValue, int retuenParamIndex) {
			return FindRuleIndex (rule)
				.Where (index => Params [index, matchParamIndex] == matchValue)
				.Select (index => Params [index, retuenParamIndex]);
		}

		/// <summary>
		/// Row-major flattening: for two matching rows with three columns, yields all three values
		/// of the first row, then all three of the second.
		/// </summary>
		public IEnumerable<int> CollectParamsAtRuleIndex (Rule rule){
			return FindRuleIndex (rule)
				.SelectMany (index => Enumerable.Range (0, Params.GetLength (1))
				             .Select (i => Params [index, i]));
		}
	}
}
