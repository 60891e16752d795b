// Stand-in for the game's account and map servers (not rebuilt): the attribute window's requests (job, skills and
// their hotkeys, icon, message, name, look, character flags), applied to the player and answered as the client waits.
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		void AttributeAnswers()
		{
			On<C2M_SkillCoolDownGet>(SkillCoolDownGet);
			On<C2M_ChangeJob>(ChangeJob);
			On<C2M_UpgradeMagic>(UpgradeMagic);
			On<C2M_SetHotkey>(SetHotkey);
			On<C2M_ChangePlayerIcon>(ChangePlayerIcon);
			On<C2M_EditPlayerMessage>(EditPlayerMessage);
			On<C2M_PlayerNaming>(PlayerNaming);
			On<C2M_ResetOutlook>(ResetOutlook);
			On<C2M_SetNudeOutlook>(SetNudeOutlook);
			On<C2M_ModifyCharacterFlag>(ModifyCharacterFlag);
			On<C2M_SetEquipSkillReplace>(SetEquipSkillReplace);
		}

		/// <summary>The skills that cool down still.</summary>
		void SkillCoolDownGet(Session session, C2M_SkillCoolDownGet get)
		{
			Send(session, new M2C_SkillCoolDownGet { CooldownMagics = session.Player.MagicsBase.AllCooldownData.ToArray() });
		}

		/// <summary>Adds job experience; the level follows the job's experience table (up to the job's limit). A level
		/// gained shows its effect on the player to everyone on the stage.</summary>
		void AddJobExp(Session session, uint type, long exp)
		{
			DB_JOB_DATA job = session.Player.JobOf(type);
			byte level = job.cLevel;
			job.lExp += exp;
			_JOB_ setting = _GAME_SETTING_<uint, _JOB_>.GetData(type);
			_EXP_ table = setting == null ? null : _EXP_.GetData(setting.uExp);
			if (table != null)
			{
				job.cLevel = table.FindLevel(job.lExp);
				if (setting.LevelLimit > 0 && job.cLevel > setting.LevelLimit)
					job.cLevel = setting.LevelLimit;
			}
			Send(session, new M2C_UpdateJob { job = job, AddExp = exp });
			if (job.cLevel > level)
				SendStage(session.Player.Stage, new M2C_Effect { stop = StopOf(session.Player), effect = _EFFECT_.JobLevelUp });
		}

		/// <summary>The player takes the job (made at level 1 if new to him): he gets the job, everyone his new look, and he
		/// his state after it (MainTask.HandleM2C_ChangeJob: UpdateJob and UpdateState follow a change).</summary>
		void ChangeJob(Session session, C2M_ChangeJob change)
		{
			Player player = session.Player;
			if (_GAME_SETTING_<uint, _JOB_>.GetData(change.job) == null)
			{
				Log("no answer for {0}: no job {1} in the settings", change.ID, change.job);
				return;
			}
			player.Jobs.CurrentType = change.job;
			player.Outlook.job = change.job;
			player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET).uJob = change.job;
			Send(session, new M2C_UpdateJob { job = player.JobOf(change.job) });
			SendAll(new M2C_ChangeJob { stop = StopOf(player), outlook = player.Outlook });
			Send(session, player.State);
		}

		/// <summary>Raises the skill group one level, paying what _MAGIC_UPGRADE_COST_ asks of the player's job.</summary>
		void UpgradeMagic(Session session, C2M_UpgradeMagic upgrade)
		{
			Player player = session.Player;
			DB_MAGIC_UPGRADE_DATA data = player.SelfData.MagicUpgrades.FirstOrDefault(m => m.GroupID == upgrade.GroupID);
			byte level = (byte)((data == null ? 0 : data.UpgradeTimes) + 1);
			_MAGIC_ next = _MAGIC_.GetMagicGroupLevel(upgrade.GroupID, (byte)(level + 1));
			_MAGIC_UPGRADE_COST_ cost = next == null ? null : _GAME_SETTING_<uint, _MAGIC_UPGRADE_COST_>.GetDataList()
				.FirstOrDefault(c => c.uMagicID == next.id && c.uJob == player.Jobs.CurrentType);
			if (cost == null || player.Money < cost.lCostMoney
				|| cost.GetMaterials().Any(m => player.Items.CountBagItemsBySettingID(m.Key) < m.Value))
			{
				Log("no answer for {0}: skill group {1} has no next level the player can pay", upgrade.ID, upgrade.GroupID);
				return;
			}
			player.Money -= cost.lCostMoney;
			M2C_Items items = new M2C_Items {
				items = cost.GetMaterials().SelectMany(m => TakeBySetting(player, m.Key, (int)m.Value)).ToArray()
			};
			if (data == null)
			{
				data = new DB_MAGIC_UPGRADE_DATA { GroupID = upgrade.GroupID };
				player.SelfData.MagicUpgrades = player.SelfData.MagicUpgrades.Concat(new[] { data }).ToArray();
			}
			data.UpgradeTimes++;
			player.MagicsBase.LoadMagicUpgrades(player.SelfData.MagicUpgrades);
			Send(session, new M2C_LoadMagicUpgrades { lMoney = player.Money, MagicUpgrades = player.SelfData.MagicUpgrades, M2CItems = items });
		}

		void SetHotkey(Session session, C2M_SetHotkey set)
		{
			DB_EQPSET_DATA actual = session.Player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			actual.SetHotkeysInSet(0, set.Set1HotkeyList);
			actual.SetHotkeysInSet(1, set.Set2HotkeyList);
			Send(session, new M2C_SetHotkey { Set1HotkeyList = set.Set1HotkeyList, Set2HotkeyList = set.Set2HotkeyList });
		}

		void ChangePlayerIcon(Session session, C2M_ChangePlayerIcon change)
		{
			session.Player.SelfData.cPlayerIcon = change.cIcon;
			Send(session, new M2C_ChangePlayerIcon { cIcon = change.cIcon });
		}

		void EditPlayerMessage(Session session, C2M_EditPlayerMessage edit)
		{
			session.Player.SelfData.pMessage = edit.pMessage ?? string.Empty;
			Send(session, new M2C_EditPlayerMessage { bSuccess = true, pMessage = session.Player.SelfData.pMessage });
		}

		/// <summary>Names the player, unless another has the name or it holds a reserved word.</summary>
		void PlayerNaming(Session session, C2M_PlayerNaming naming)
		{
			Player player = session.Player;
			bool taken = string.IsNullOrEmpty(naming.Name) || _RESERVED_.IsReservedWord(naming.Name)
				|| m_Players.Any(p => p != player && p.SelfData.pName == naming.Name);
			if (!taken)
				player.SelfData.pName = naming.Name;
			Send(session, new M2C_PlayerNaming {
				result = taken ? M2C_PlayerNaming.Result.Fail : M2C_PlayerNaming.Result.Succeed,
				LoginID = player.LoginID,
				Name = player.SelfData.pName,
			});
		}

		void ResetOutlook(Session session, C2M_ResetOutlook reset)
		{
			Player player = session.Player;
			player.Outlook.hair = reset.HairID;
			player.Outlook.hairColor = reset.HairColor;
			player.Outlook.voice = reset.VoiceId;
			SendOutlook(session);
		}

		/// <summary>The nude flags are character flags; the look leaves out what is set nude.</summary>
		void SetNudeOutlook(Session session, C2M_SetNudeOutlook nude)
		{
			Player player = session.Player;
			CharacterFlag flag = (CharacterFlag)player.SelfData.uFlag
				& ~(CharacterFlag.NudeFace | CharacterFlag.NudeHead | CharacterFlag.NudeSuit | CharacterFlag.NudeBack);
			if (nude.NudeFaceFlag) flag |= CharacterFlag.NudeFace;
			if (nude.NudeHeadFlag) flag |= CharacterFlag.NudeHead;
			if (nude.NudeSuitFlag) flag |= CharacterFlag.NudeSuit;
			if (nude.NudeBackFlag) flag |= CharacterFlag.NudeBack;
			player.SelfData.uFlag = (uint)flag;
			Send(session, new M2C_ModifyCharacterFlag { flag = player.SelfData.uFlag });
			SendOutlook(session);
		}

		/// <summary>Turns the skill replacement of an equipment (its _EQUIP_SKILL_REPLACE_ row) on or off.</summary>
		void SetEquipSkillReplace(Session session, C2M_SetEquipSkillReplace set)
		{
			_EQUIP_SKILL_REPLACE_ row = _GAME_SETTING_<uint, _EQUIP_SKILL_REPLACE_>.GetData(set.ItmeId);
			if (row == null)
			{
				Log("no answer for {0}: item {1} replaces no skill", set.ID, set.ItmeId);
				return;
			}
			DB_EQUIP_SKILL_REPLACE_DATA data = session.Player.SelfData.EquipSkillReplace;
			data.ItemIds = set.Select ? data.ItemIds.Union(new[] { set.ItmeId }).ToArray() : data.ItemIds.Where(id => id != set.ItmeId).ToArray();
			Send(session, new M2C_UpdateEquipSkillReplace {
				Data = data,
				OriginalMagicGroup = set.Select ? row.OriginalMagicGroup : row.TargetMagicGroup,
				TargetMagicGroup = set.Select ? row.TargetMagicGroup : row.OriginalMagicGroup,
			});
		}

		void ModifyCharacterFlag(Session session, C2M_ModifyCharacterFlag modify)
		{
			M2C_SelfData self = session.Player.SelfData;
			self.uFlag = ((self.uFlag | modify.add) & ~modify.del) ^ modify.reverse;
			Send(session, new M2C_ModifyCharacterFlag { flag = self.uFlag });
		}
	}
}
