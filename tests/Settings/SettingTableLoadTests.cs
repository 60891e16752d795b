/*
 * Loads small XML setting tables through SettingXml.Load, then checks how each table's rows are
 * keyed, parsed and queried. Each test loads only the tables it needs. The reload and equip-skill
 * tests rely on a later load of one table replacing its earlier rows while the other tables keep
 * theirs. The "GameSettings" collection stops these tests from running in parallel with other
 * classes that share the same static tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.StageSyatem;
using TELRELIN.GameData;
using UnityEngine;
using Xunit;

namespace Tests.Settings
{
	[Collection("GameSettings")]
	public class SettingTableLoadTests
	{
		[Fact]
		public void EventRowsOfAllEventFilesLoadWithDefineAliasNumberedColumnsAndChildKeys()
		{
			// The DEFINE maps the type text DIALOG to 1, and the ALIAS names nparam1 wait_ms and
			// pparam2 content, so the first row's named columns land in numbered slots. Two rows
			// share id 5, and the event_main file is loaded in the same call.
			SettingXml.Load(
				("event_base",
					"<event_base>" +
					"<DEFINE name=\"DIALOG\" value=\"1\"/>" +
					"<ALIAS nparam1=\"wait_ms\" pparam2=\"content\"/>" +
					"<event_base id=\"5\" type=\"DIALOG\" wait_ms=\"300\" nparam2=\"1\" pparam1=\"Maid\" content=\"Hello\"/>" +
					"<event_base id=\"5\" type=\"8\" nparam1=\"40\"/>" +
					"</event_base>"),
				("event_main", "<event_main><event_main id=\"6\" type=\"8\" nparam1=\"10\"/></event_main>"));

			// Rows that share an id form a group keyed by the id shifted left 8 bits plus the
			// row's position: id 5 gives keys 1280 and 1281.
			var group = _EVENT_.Range(5);
			Assert.Equal(new uint[] { 5u << 8, (5u << 8) + 1 }, group.Select(e => e.key));
			var dialog = group[0];
			Assert.Equal(_EVENT_.Type.Dialog, dialog.EventType);
			// wait_ms fills nParam slot 0 with 300 and nparam2 fills slot 1; unset slots read 0.
			// nParam has five slots and pParam six.
			Assert.Equal(new[] { 300, 1, 0, 0, 0 }, dialog.nParam);
			Assert.Equal(6, dialog.pParam.Length);
			// The row type decides which params reader wraps the row: DIALOG gives
			// DialogEventParams, which reads AutoMillSec, Name and Content from the numbered
			// slots, and type 8 gives DelayEventParams.
			var reader = Assert.IsType<DialogEventParams>(dialog.Params);
			Assert.Equal(300, reader.AutoMillSec);
			Assert.Equal("Maid", reader.Name);
			Assert.Equal("Hello", reader.Content);
			Assert.Equal(5u, dialog.Group);
			Assert.Equal(40, Assert.IsType<DelayEventParams>(group[1].Params).MSec);
			// A row from event_main is found through the same table under key 6 << 8 = 1536, so
			// both event files feed one lookup.
			Assert.Equal(10, ((DelayEventParams)_GAME_SETTING_<uint, _EVENT_>.GetData(6u << 8).Params).MSec);
		}

		[Fact]
		public void ObjectRowsAreKeyedByStageTagAndSequence()
		{
			// Object rows have no id column; stage and tag build the key.
			SettingXml.Load(("object",
				"<object>" +
				"<object stage=\"10\" tag=\"2\" name=\"A\" x=\"1.5\" z=\"2\" type=\"1\"/>" +
				"<object stage=\"10\" tag=\"2\" name=\"B\"/>" +
				"<object stage=\"10\" tag=\"3\" name=\"C\" event=\"7;-8\"/>" +
				"<object stage=\"0\" tag=\"1\" name=\"no stage\"/>" +
				"</object>"));

			Assert.Equal("A", _OBJECT_.GetData(10, 2).pName);
			// The stage sits in the upper 32 bits and the tag starts at bit 24: stage 10, tag 2
			// gives 42949672960 + 33554432 = 42983227392. GetData returns A, the first of the rows
			// sharing that stage and tag.
			Assert.Equal((10UL << 32) | (2UL << 24), _OBJECT_.GetData(10, 2).uKey);
			Assert.Equal(new[] { "A", "B" }, _OBJECT_.RangeData(10, 2).Select(o => o.pName));
			Assert.Equal(new[] { "A", "B", "C" }, _OBJECT_.RangeData(10).Select(o => o.pName));
			// The stage 0 row is not stored, so three rows remain.
			Assert.Equal(3, _GAME_SETTING_<ulong, _OBJECT_>.GetDataList().Count);
			Assert.Equal(1.5f, _OBJECT_.GetData(10, 2).pos.x);
			// The event column splits on ';' and the minus sign is dropped: "7;-8" reads as 7 and
			// 8.
			Assert.Equal(new uint[] { 7, 8 }, _OBJECT_.GetData(10, 3).uEvent);
		}

		[Fact]
		public void StringLookupOfAMissingId()
		{
			SettingXml.Load(("string", "<string><string id=\"207\" text=\"Load {0} fail\"/></string>"));

			Assert.Equal("Load x fail", _STRING_.Format(207, "x"));
			// For a missing id, GetData and GetStringOrDefeult return null. GetString and Format
			// fall back to '#' plus the id, and Format then ignores its arguments.
			Assert.Null(_STRING_.GetData(208));
			Assert.Null(_STRING_.GetStringOrDefeult(208));
			Assert.Equal("#208", _STRING_.GetString(208));
			Assert.Equal("#208", _STRING_.Format(208, "x"));
		}

		[Fact]
		public void ReloadMakesHeldRowsStaleAndEnsureAvailableFetchesTheNewRow()
		{
			SettingXml.Load(("job", "<job><job id=\"3\" name=\"Old\"/></job>"));
			// A row fetched before a reload stays the old object. The reload marks it not Valid
			// and does not update it in place.
			_JOB_ held = _GAME_SETTING_<uint, _JOB_>.GetData(3);
			Assert.True(held.Available());

			SettingXml.Load(("job", "<job><job id=\"3\" name=\"New\"/></job>"));
			Assert.False(held.Valid);
			// When the held row is stale, EnsureAvailable looks id 3 up again, writes the fresh
			// row through the ref and returns it. Given a valid row, it returns that same
			// instance.
			Assert.Equal("New", Verification.EnsureAvailable(held, 3u, ref held).pName);
			Assert.Equal("New", held.pName);
			Assert.Same(held, Verification.EnsureAvailable(held, 3u, ref held));
		}

		[Fact]
		public void ItemStackLockAndReinforceRules()
		{
			SettingXml.Load(("item",
				"<item>" +
				$"<item id=\"1\" type=\"{(int)ItemType.Water}\" sex_cond=\"{(int)SexCond.FemaleOnly}\"/>" +
				$"<item id=\"2\" type=\"{(int)ItemType.Sword}\" reinforce_limit=\"5;10;15\"/>" +
				$"<item id=\"3\" type=\"{(int)ItemType.Quest}\"/>" +
				"</item>"));

			var potion = _ITEM_.GetData(1);
			var sword = _ITEM_.GetData(2);
			// Water items stack up to 999999 and swords only to 1. Quest items cannot be locked,
			// and sex_cond FemaleOnly rejects Male.
			Assert.Equal(999999u, potion.GetStackCount());
			Assert.Equal(1u, sword.GetStackCount());
			Assert.True(sword.Lockable);
			Assert.False(_ITEM_.GetData(3).Lockable);
			Assert.False(potion.ForSex(TELRELIN.Game.Sex.Male));
			Assert.True(potion.ForSex(TELRELIN.Game.Sex.Female));
			// Without reinforce_limit the cap is byte.MaxValue (255). With "5;10;15" the argument
			// picks an entry: index 1 gives 10, and index 9, past the end, gives the last entry,
			// 15.
			Assert.Equal(byte.MaxValue, potion.GetMaxReinforceLevel(0));
			Assert.Equal(10, sword.GetMaxReinforceLevel(1));
			Assert.Equal(15, sword.GetMaxReinforceLevel(9));
		}

		[Fact]
		public void DropRollPicksAWeightedEntryUnlessNothingDrops()
		{
			// Row 1 has no_drop_prob 0 and only slot 2 filled, so the roll returns item 77, rank
			// 3, count 4. The test expects row 2, with no_drop_prob 1000, to return false and
			// leave item at 0.
			SettingXml.Load(("drop",
				"<drop>" +
				"<drop id=\"1\" no_drop_prob=\"0\" drop2=\"77\" drop_rank2=\"3\" drop_num2=\"4\" drop_prob2=\"10\"/>" +
				"<drop id=\"2\" no_drop_prob=\"1000\" drop1=\"77\" drop_prob1=\"10\"/>" +
				"</drop>"));

			uint item, count;
			byte rank;
			Assert.True(_GAME_SETTING_<uint, _DROP_>.GetData(1).TryProbOnce(out item, out rank, out count));
			Assert.Equal((77u, (byte)3, 4u), (item, rank, count));
			Assert.False(_GAME_SETTING_<uint, _DROP_>.GetData(2).TryProbOnce(out item, out rank, out count));
			Assert.Equal(0u, item);
		}

		[Fact]
		public void MakeItemGroupSumsCountsPerItemAndRank()
		{
			SettingXml.Load(("make_item",
				"<make_item>" +
				"<make_item id=\"1\" group=\"9\" item_id=\"50\" item_rank=\"1\" item_count=\"2\"/>" +
				"<make_item id=\"2\" group=\"9\" item_id=\"50\" item_rank=\"1\" item_count=\"3\"/>" +
				"<make_item id=\"3\" group=\"9\" item_id=\"50\" item_rank=\"2\" item_count=\"1\"/>" +
				"<make_item id=\"4\" group=\"8\" item_id=\"51\" item_count=\"1\"/>" +
				"</make_item>"));

			// Group 9 rows are summed per item and rank: item 50 rank 1 gets 2 + 3 = 5 and rank 2
			// gets 1, which makes two entries. Ranks 1 and 2 read as ItemRank.R and SR. An unknown
			// group gives an empty collection, not null.
			var group = _MAKE_ITEM_.GetGroup(9);
			Assert.Equal(2, group.Count);
			Assert.Equal(5, group[new TELRELIN.Game.ItemRankData(50, ItemRank.R)]);
			Assert.Equal(1, group[new TELRELIN.Game.ItemRankData(50, ItemRank.SR)]);
			Assert.Empty(_MAKE_ITEM_.GetGroup(7));
		}

		[Fact]
		public void ExpTableFindsLevelsAndRates()
		{
			// SettingXml.Exp builds a table with thresholds 0, 100 and 300 for levels 1 to 3.
			SettingXml.Load(("exp", SettingXml.Exp(0, 100, 300)));

			var exp = _EXP_.g_PlayerExp;
			Assert.Equal(3, exp.GetMaxLevel());
			// FindLevel returns the highest level whose threshold has been reached: 150 passes 100
			// but not 300, which gives 2. Any value at or above 300 gives the top level, 3. GetExp
			// clamps level 9 to the last threshold.
			Assert.Equal(2, exp.FindLevel(150));
			Assert.Equal(3, exp.FindLevel(300));
			Assert.Equal(3, exp.FindLevel(100000));
			Assert.Equal(300, exp.GetExp(9));
			// GetExpRate is the progress from the level's threshold to the next one: at level 2,
			// (200 - 100) / (300 - 100) = 0.5. At the top level it reads 1.
			Assert.Equal(0.5f, exp.GetExpRate(2, 200));
			Assert.Equal(1f, exp.GetExpRate(3, 300));
		}

		[Fact]
		public void QuestKindsComeFromIdGroupAndDemands()
		{
			SettingXml.Load(("quest",
				"<quest>" +
				"<quest id=\"40001\" difficulty=\"2\" type1=\"1\" param1_1=\"5\"/>" +
				$"<quest id=\"100\" group=\"10017\" seq_demand=\"1\" type1=\"{(int)TELRELIN.Game.QUEST.DemandType.AllDone}\"/>" +
				"</quest>"));

			// Quest 40001 with difficulty 2 counts as an easy guild quest and is registered in
			// g_GuildQuest under Easy. Quest 100, in group 10017 with seq_demand set, is a
			// sequential tutorial chapter. param1_1 fills the first slot of demand 0.
			var guild = _QUEST_.GetData(40001);
			var tutorial = _QUEST_.GetData(100);
			Assert.True(guild.IsGuildQuestEasy());
			Assert.False(guild.IsQuestChapter());
			Assert.Equal(new[] { 5, 0, 0, 0, 0 }, guild.GetDemandParam(0));
			Assert.Contains(40001u, _QUEST_.g_GuildQuest[_QUEST_.Difficulty.Easy]);
			Assert.True(tutorial.IsTutorialQuest());
			Assert.True(tutorial.IsSequential());
			Assert.True(tutorial.IsQuestChapter());
			Assert.False(tutorial.IsGuildQuest());
		}

		[Fact]
		public void FeatStepNeedAmountFollowsItsTypeAndLoginSumNeedsAOnceFeat()
		{
			SettingXml.Load(
				("feat", "<feat><feat id=\"1\" group_id=\"1\" type=\"3\" param1=\"2020/1/1\" param2=\"2020/2/1\"/><feat id=\"2\" group_id=\"2\" type=\"2\"/></feat>"),
				("featstep",
					"<featstep>" +
					$"<featstep feat_id=\"1\" type=\"{(int)_FEAT_STEP_.TYPE.MOB_KILL}\" param1=\"20\" param2=\"300\" param3=\"4\"/>" +
					$"<featstep feat_id=\"1\" type=\"{(int)_FEAT_STEP_.TYPE.QST_PASSED}\" param1=\"1\" param2=\"88\"/>" +
					$"<featstep feat_id=\"1\" type=\"{(int)_FEAT_STEP_.TYPE.LOGIN_SUM}\" param1=\"7\"/>" +
					"</featstep>"));

			// Steps have no id of their own; each gets feat_id << 32 plus its position, so feat
			// 1's steps are 4294967296, 4294967297 and 4294967298.
			var steps = _FEAT_STEP_.GetFeatSteps(1);
			Assert.Equal(new ulong[] { 1UL << 32, (1UL << 32) + 1, (1UL << 32) + 2 }, steps.Select(s => s.id));
			// What the param columns mean depends on the step type. MOB_KILL reads amount, mob and
			// stage from param1 to param3. QST_PASSED reads amount from param1 and the quest from
			// param2. LOGIN_SUM reads the amount from param1.
			Assert.Equal((20, 300u, 4u), (steps[0].needAmount, steps[0].MobId, steps[0].StageId));
			Assert.Equal((1, 88u), (steps[1].needAmount, steps[1].QuestId));
			Assert.Equal(7, steps[2].needAmount);

			// Loading a LOGIN_SUM step under feat 2, whose type is 2, throws. Feat 1, with type 3,
			// accepted one.
			Assert.ThrowsAny<System.Exception>(() => SettingXml.Load(("featstep",
				$"<featstep><featstep feat_id=\"2\" type=\"{(int)_FEAT_STEP_.TYPE.LOGIN_SUM}\" param1=\"7\"/></featstep>")));
		}

		/// <summary>
		/// A test provider that answers the client platform parameter with a fixed platform string
		/// and every other parameter with 7.
		/// </summary>
		class UrlParams : _URL_ParamProvider
		{
			public object GetValue(_URL_InjectPatam param)
			{
				return param == _URL_InjectPatam.ClientPlatform ? "Android" : (object)7;
			}
		}

		[Fact]
		public void UrlOfEnvironmentAndFunctionGetsItsInjectedParameters()
		{
			SettingXml.Load(("url",
				"<url><url id=\"1\" environment=\"10\" function=\"5\" url_pattern=\"http://127.0.0.1/{0}/setting?v={1}\" inject_param1=\"1\" inject_param2=\"2\"/></url>"));

			var provider = new UrlParams();
			// inject_param1 and inject_param2 fill {0} and {1}. For an unmatched environment
			// FirstOrDefault returns null, while First throws KeyNotFoundException for an
			// unmatched function.
			Assert.Equal("http://127.0.0.1/Android/setting?v=7", _URL_.First(provider, ServerEnvironment.Develop, _URL_Function.SettingBase));
			Assert.Null(_URL_.FirstOrDefault(provider, ServerEnvironment.Product, _URL_Function.SettingBase));
			Assert.Throws<KeyNotFoundException>(() => _URL_.First(provider, ServerEnvironment.Develop, _URL_Function.Eula));
		}

		[Fact]
		public void UrlOptionInjectsTheDesktopPlayersBuildTargetAsTheClientPlatform()
		{
			SettingXml.Load(("url",
				"<url><url id=\"1\" environment=\"10\" function=\"5\" url_pattern=\"http://127.0.0.1/{0}/setting\" inject_param1=\"1\"/></url>"));

			// A UrlOption component on an object named GameMainObject serves as the provider.
			// Under the desktop player it injects a client platform that starts with Standalone.
			var option = new GameObject("GameMainObject").AddComponent<UrlOption>();
			Assert.StartsWith("http://127.0.0.1/Standalone", _URL_.First(option, ServerEnvironment.Develop, _URL_Function.SettingBase));
		}

		[Fact]
		public void ReservedWordsAndFullWidthNameLength()
		{
			SettingXml.Load(("reserved", "<reserved><reserved id=\"1\" text=\"GM\"/></reserved>"));

			// The reserved word matches anywhere in the text, ignoring case: "GM" is found in "the
			// gm room".
			Assert.True(_RESERVED_.IsReservedWord("the gm room"));
			Assert.False(_RESERVED_.IsReservedWord("Alice"));
			// Full-width characters count as two: three full-width letters make 6, which is over
			// 5. Five ASCII letters make exactly 5, which is not over. Two CJK characters plus a
			// letter make 5, which is over 4.
			Assert.True(_GAME_SETTING_.IsStringLengthOver("\uFF21\uFF22\uFF23", 5));
			Assert.False(_GAME_SETTING_.IsStringLengthOver("ABCDE", 5));
			Assert.True(_GAME_SETTING_.IsStringLengthOver("\u5B57\u5B57A", 4));
		}

		[Fact]
		public void EquipSkillReplaceNeedsAnItemAndAJobUnlockedOriginalGroup()
		{
			var rule = (int)BuffRuleArguments.Rule.UnlockMagicGroup;
			SettingXml.Load(
				("item", "<item><item id=\"5\" type=\"3\"/></item>"),
				("equip_skill_replace", "<equip_skill_replace><equip_skill_replace id=\"5\" original_magic_group=\"11\" target_magic_group=\"12\"/></equip_skill_replace>"),
				("buff", "<buff/>"),
				("job_buff", $"<job_buff><job_buff cond_job=\"1\" enable=\"1\" rule1=\"{rule}\" param1_1=\"11\"/></job_buff>"));
			// Validation passes because item 5 exists and a job_buff row with the UnlockMagicGroup
			// rule unlocks original group 11. Each later reload changes one table to break one of
			// these conditions.
			_EQUIP_SKILL_REPLACE_.ValidateItemIdOrThrow();

			// When the job buff unlocks group 12 instead of 11, the validation throws with a
			// message that says the original group is not a job unlock.
			SettingXml.Load(("job_buff", $"<job_buff><job_buff cond_job=\"1\" enable=\"1\" rule1=\"{rule}\" param1_1=\"12\"/></job_buff>"));
			Assert.Contains("not a job unlock", Assert.ThrowsAny<Exception>(() => _EQUIP_SKILL_REPLACE_.ValidateItemIdOrThrow()).Message);

			// Replacing the item table with one that lacks id 5 makes the validation throw and
			// name the missing item.
			SettingXml.Load(("item", "<item><item id=\"6\" type=\"3\"/></item>"));
			Assert.Contains("#5 not found in _ITEM_", Assert.ThrowsAny<Exception>(() => _EQUIP_SKILL_REPLACE_.ValidateItemIdOrThrow()).Message);
		}
	}
}
