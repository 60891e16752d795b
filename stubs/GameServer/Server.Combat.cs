// Stand-in for the game's account and map servers (not rebuilt): fighting on the stage, as far as a request applies it.
// There is no AI: the monsters stand where their spawn points place them and never strike back. An attack or a cast is
// answered at once where the attacker stands: everyone on the stage sees it (M2C_NormalAttack, M2C_Cast), then the
// rules of its _MAGIC_ row land on the targets (an attack with no magic row is a plain blow): damage (the attacker's
// attack, magic attack for a magical skill, less the defender's defence, at least 1, by the element rule
// ElementExtends.AttackDamageRate; the rule's second parameter the element), fixed damage, HP and MP healed (the first
// parameter the amount) and buffs (the first parameter the buff, the second how long it lasts in ms, none for ever).
// A monster at 0 HP is removed and its kill is the attacker's: its money, experience and drops (_DROP_ rows), the
// kill counted by his quests and his monster record. A killed monster stands again when a player enters its stage.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.MagicSystem;
using TELRELIN.Game.StageSyatem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A monster standing on its stage, known by its spawn point's _OBJECT_ key.</summary>
		class Monster
		{
			public _OBJECT_ Spawn;
			public _MONSTER_ Setting;
			public int HP;
			public List<DB_BUFF_DATA> Buffs = new List<DB_BUFF_DATA>();

			public long ID { get { return (long)Spawn.uKey; } }

			public int MaxHP { get { return Math.Max(1, Setting.Attr[_ATTRIB_.Index.MAX_HP]); } }
		}

		readonly Dictionary<long, Monster> m_Monsters = new Dictionary<long, Monster>();

		void CombatAnswers()
		{
			On<C2M_NormalAttack>(NormalAttack);
			On<C2M_CastTarget>((session, cast) => Cast(session, cast.magic, cast.target, null));
			On<C2M_CastPos>((session, cast) => Cast(session, cast.magic, 0, cast.pos));
			On<C2M_AskRevive>(AskRevive);
			On<C2M_SelfRevive>(SelfRevive);
		}

		/// <summary>The monsters standing on the stage; those of its spawn points that stand no more stand again.</summary>
		List<Monster> PlaceMonsters(uint stage)
		{
			List<Monster> placed = new List<Monster>();
			foreach (_OBJECT_ spawn in StageObjects(stage, ObjectType.GEN).Where(o => !m_Monsters.ContainsKey((long)o.uKey)))
			{
				_MONSTER_ setting = _GAME_SETTING_<uint, _MONSTER_>.GetData((uint)spawn.nParam1);
				if (setting == null)
					continue;
				Monster monster = new Monster { Spawn = spawn, Setting = setting };
				monster.HP = monster.MaxHP;
				m_Monsters[monster.ID] = monster;
				placed.Add(monster);
			}
			return placed;
		}

		IEnumerable<Monster> MonstersOn(uint stage)
		{
			return m_Monsters.Values.Where(m => m.Spawn.uStage == stage);
		}

		/// <summary>The monster standing at its spawn point as an enemy.</summary>
		static M2C_Monster MonsterOf(Monster standing)
		{
			M2C_Monster monster = new M2C_Monster { monster = standing.Setting.id, flag = M2C_Char.FLAG_ENEMY, buffs = standing.Buffs.ToArray() };
			monster.mobility.id = standing.ID;
			monster.mobility.from = standing.Spawn.pos;
			monster.mobility.to = standing.Spawn.pos;
			return monster;
		}

		/// <summary>The player stops where he stands, turned to the point.</summary>
		static M2C_Stop StopFacing(Player player, Vector to)
		{
			Vector at = player.PositionNow();
			double degrees = (Math.Atan2(to.x - at.x, to.z - at.z) * 180 / Math.PI + 360) % 360;
			player.Walk(at, at, 0);
			return new M2C_Stop { id = player.LoginID, pos = at, dir_div_3 = (byte)(degrees / 3) };
		}

		/// <summary>An attack at a monster: the blow of the player's weapon (its normal attack magic where the settings
		/// have one).</summary>
		void NormalAttack(Session session, C2M_NormalAttack attack)
		{
			Player player = session.Player;
			Monster monster;
			if (!m_Monsters.TryGetValue(attack.target, out monster) || monster.Spawn.uStage != player.Stage)
			{
				Log("no answer for {0}: no monster {1} on stage {2}", attack.ID, attack.target, player.Stage);
				return;
			}
			DB_ITEM_DATA weapon = player.EquipManager.GetActual(EquipSlot.WEAPON);
			_MAGIC_ magic = weapon == null || weapon.ItemData == null ? null : _MAGIC_.GetNormalAttack(weapon.ItemData.type).FirstOrDefault();
			SendStage(player.Stage, new M2C_NormalAttack {
				stop = StopFacing(player, monster.Spawn.pos),
				magic = magic == null ? 0 : magic.id,
				defender = monster.ID,
				target = monster.Spawn.pos,
				attack_speed = (short)player.Attribute[_ATTRIB_.Index.ATTACK_SPEED],
			});
			if (magic == null || magic.Rule.All(r => r == MagicRule.NONE))
				Hurt(session, monster, Damage(player.Attribute, monster.Setting.Attr, false, Element.None, monster.Setting.MainElement), Element.None);
			else
				ApplyRules(session, magic, new object[] { monster });
		}

		/// <summary>A skill cast at a character (the caster himself for none) or at a point of the ground: its MP is paid
		/// and it cools down; a cast at a point reaches the monsters within the magic's range of it.</summary>
		void Cast(Session session, uint magicId, long target, Vector pos)
		{
			Player player = session.Player;
			_MAGIC_ magic = _GAME_SETTING_<uint, _MAGIC_>.GetData(magicId);
			if (pos == null && target == 0 && magic != null && magic.target == MagicTarget.POS)
				pos = player.PositionNow(); // a ground skill shot from the hotkeys lands where the caster stands
			List<object> targets = new List<object>();
			Monster monster;
			Session other = m_Sessions.FirstOrDefault(s => s.Player != null && s.Player.LoginID == target && s.Player.Stage == player.Stage);
			if (pos != null)
				targets.AddRange(MonstersOn(player.Stage).Where(m => magic != null && magic.IsInEffectiveRange(pos, m.Spawn.pos, m.Setting.fRange)));
			else if (target == 0)
				targets.Add(session);
			else if (other != null)
				targets.Add(other);
			else if (m_Monsters.TryGetValue(target, out monster) && monster.Spawn.uStage == player.Stage)
				targets.Add(monster);
			string refused = magic == null ? "no magic " + magicId
				: player.State.MP < magic.nCostMP ? "the MP is short"
				: player.MagicsBase.AtCooldown(magic.uGroup) ? "the skill cools down"
				: pos == null && targets.Count == 0 ? "no target " + target
				: magic.IsGuildSkill ? GuildSkillRefused(player, magic) : null;
			if (refused != null)
			{
				Log("no answer for a cast of magic {0}: {1}", magicId, refused);
				return;
			}
			Vector at = pos ?? (targets[0] is Monster ? ((Monster)targets[0]).Spawn.pos : ((Session)targets[0]).Player.PositionNow());
			SendStage(player.Stage, new M2C_Cast {
				stop = StopFacing(player, at),
				magic = magic.id,
				defender = pos != null ? 0 : targets[0] is Monster ? ((Monster)targets[0]).ID : ((Session)targets[0]).Player.LoginID,
				target = at,
				stun = (short)magic.nStunAttacker,
			});
			if (magic.nCostMP > 0)
			{
				player.State.MP -= magic.nCostMP;
				SendStage(player.Stage, new M2C_UpdateMP { target = player.LoginID, mp = player.State.MP });
			}
			if (magic.nCD > 0)
			{
				DB_COOLDOWN_DATA cooldown = new DB_COOLDOWN_DATA { id = magic.uGroup, total_msec = magic.nCD, expire = DateTime.Now.AddMilliseconds(magic.nCD) };
				((PlayerMagics)player.MagicsBase).Cooldown(cooldown);
				Send(session, new M2C_MagicCoolDown { CDs = new[] { cooldown } });
			}
			if (magic.IsGuildSkill)
				GuildSkillUsed(session, magic);
			ApplyRules(session, magic, targets);
		}

		/// <summary>The magic's rules on each target (a Monster, or the Session of a player).</summary>
		void ApplyRules(Session session, _MAGIC_ magic, IEnumerable<object> targets)
		{
			Player player = session.Player;
			foreach (object target in targets)
				for (int i = 0; i < magic.Rule.Length; i++)
				{
					Monster monster = target as Monster;
					Player friend = target is Session ? ((Session)target).Player : null;
					int amount = magic.nParam[i, 0];
					Element element = (Element)(byte)magic.nParam[i, 1];
					switch (magic.Rule[i])
					{
						case MagicRule.NONE:
							break;
						case MagicRule.DAMAGE:
						case MagicRule.FixedDamage:
							if (monster != null && monster.HP > 0)
								Hurt(session, monster, magic.Rule[i] == MagicRule.FixedDamage ? amount
									: Damage(player.Attribute, monster.Setting.Attr, magic.bMagical, element, monster.Setting.MainElement), element);
							break;
						case MagicRule.ADD_HP:
							if (friend != null)
							{
								int before = friend.State.HP;
								friend.Heal(amount, 0);
								SendStage(player.Stage, new M2C_JumpHP { attacker = player.LoginID, target = friend.LoginID, delta = friend.State.HP - before,
									hp = friend.State.HP, max_hp = friend.Attribute[_ATTRIB_.Index.MAX_HP] });
							}
							break;
						case MagicRule.ADD_MP:
							if (friend != null)
							{
								int before = friend.State.MP;
								friend.Heal(0, amount);
								SendStage(player.Stage, new M2C_JumpMP { target = friend.LoginID, delta = friend.State.MP - before, mp = friend.State.MP });
							}
							break;
						case MagicRule.BUFF:
							if (_GAME_SETTING_<uint, _BUFF_>.GetData((uint)amount) != null && (monster == null || monster.HP > 0))
							{
								List<DB_BUFF_DATA> buffs = monster != null ? monster.Buffs : friend.Buffs;
								DB_BUFF_DATA buff = new DB_BUFF_DATA {
									buff = (uint)amount,
									expire = magic.nParam[i, 1] > 0 ? DateTime.Now.AddMilliseconds(magic.nParam[i, 1]).Ticks : DateTime.MaxValue.Ticks,
								};
								buffs.RemoveAll(b => b.buff == buff.buff);
								buffs.Add(buff);
								SendStage(player.Stage, new M2C_UpdateBuffs { Targets = new[] { monster != null ? monster.ID : friend.LoginID }, Buffs = new[] { buff } });
							}
							break;
						default:
							Log("no answer for rule {0} of magic {1}: the stand-in applies damage, heals and buffs", magic.Rule[i], magic.id);
							break;
					}
				}
		}

		/// <summary>The plainest damage: attack less defence (magic attack and defence for a magical blow), at least 1,
		/// by the element the blow has against the defender's (the shared element rule).</summary>
		static int Damage(_ATTRIB_ attacker, _ATTRIB_ defender, bool magical, Element element, Element defenderElement)
		{
			int attack = attacker[magical ? _ATTRIB_.Index.MAGIC_ATTACK : _ATTRIB_.Index.ATTACK];
			int defend = defender[magical ? _ATTRIB_.Index.MAGIC_DEFEND : _ATTRIB_.Index.DEFEND];
			return Math.Max(1, element.AttackDamageRate(defenderElement, Math.Max(1, attack - defend)));
		}

		/// <summary>The monster takes the damage; at 0 HP it is killed by the player.</summary>
		void Hurt(Session session, Monster monster, int damage, Element element)
		{
			Player player = session.Player;
			monster.HP = Math.Max(0, monster.HP - damage);
			SendStage(player.Stage, new M2C_JumpHP {
				attacker = player.LoginID, target = monster.ID, delta = -damage, hp = monster.HP, max_hp = monster.MaxHP, attackerElement = (int)element,
			});
			if (monster.HP <= 0)
				Kill(session, monster);
		}

		/// <summary>The monster falls and leaves the stage; the player gets its money, experience and drops, his quests
		/// count the kill and his monster record the group's kills.</summary>
		void Kill(Session session, Monster monster)
		{
			Player player = session.Player;
			_MONSTER_ setting = monster.Setting;
			Reward reward = new Reward { Money = setting.nMoney };
			reward.EXP[(int)Reward.EXP_TYPE.JOB] = setting.nExp;
			foreach (uint dropId in setting.uDrop)
			{
				_DROP_ drop = _GAME_SETTING_<uint, _DROP_>.GetData(dropId);
				uint item, count;
				byte rank;
				if (drop == null || !drop.TryProbOnce(out item, out rank, out count) || _ITEM_.GetData(item) == null)
					continue;
				ItemRankData key = new ItemRankData(item, rank);
				int had;
				reward.RewardItems.TryGetValue(key, out had);
				reward.RewardItems[key] = had + (int)Math.Max(1, count);
			}
			if (reward.Money > 0)
				Send(session, new M2C_KillMobMoney { MonsterId = monster.ID, Money = reward.Money });
			if (reward.RewardItems.Count > 0)
				Send(session, new M2C_ShowDrop { MonsterId = monster.ID, Rank = (byte)reward.RewardItems.Keys.Max(k => k.Rank) });
			m_Monsters.Remove(monster.ID);
			SendStage(player.Stage, new M2C_MoveSegment { stage = player.Stage, removed = new[] { monster.ID } });
			Give(session, reward);
			if (PetOut(player))
				PetExp(session, setting.nExp);
			foreach (DB_QUEST_DATA quest in player.Quests.Quests.Values.Where(q => q.QuestData != null && q.IsOnGoing()).ToList())
				for (int i = 0; i < quest.param.Length; i++)
				{
					_QUESTDEMAND_ demand = quest.QuestData.GetDemand(i);
					if (demand == null || (demand.type != QUEST.DemandType.Kill && demand.type != QUEST.DemandType.Exam)
						|| !demand.IsTargetMob(setting.id, player.Stage) || quest.param[i] >= demand.needAmount)
						continue;
					quest.param[i]++;
					Send(session, new M2C_UpdateQuestDemand { questId = quest.questId, paramId = (byte)i, paramValue = quest.param[i] });
				}
			DB_MOB_RECORD record = player.SelfData.MobRecord.FirstOrDefault(r => r.uGroup == setting.uGroup);
			if (record == null)
			{
				record = new DB_MOB_RECORD { uGroup = setting.uGroup };
				player.SelfData.MobRecord = player.SelfData.MobRecord.Concat(new[] { record }).ToArray();
			}
			record.KillCount++;
			Send(session, new M2C_UpdateMobRecord { uGroup = record.uGroup, KillCount = record.KillCount });
		}

		/// <summary>The buffs whose time is over leave their characters; everyone on the stage sees them go.</summary>
		void ExpireBuffs()
		{
			long now = DateTime.Now.Ticks;
			foreach (Monster monster in m_Monsters.Values)
				ExpireBuffs(monster.Spawn.uStage, monster.ID, monster.Buffs, now);
			foreach (Session session in m_Sessions.Where(s => s.Player != null))
				ExpireBuffs(session.Player.Stage, session.Player.LoginID, session.Player.Buffs, now);
		}

		void ExpireBuffs(uint stage, long target, List<DB_BUFF_DATA> buffs, long now)
		{
			uint[] over = buffs.Where(b => b.expire <= now).Select(b => b.buff).ToArray();
			if (over.Length == 0)
				return;
			buffs.RemoveAll(b => b.expire <= now);
			SendStage(stage, new M2C_RemoveBuff { target = target, buffs = over });
		}

		/// <summary>The player died: he is offered the revive window, where he has no HP left.</summary>
		void AskRevive(Session session, C2M_AskRevive ask)
		{
			if (session.Player.State.HP > 0)
			{
				Log("no answer for {0}: the player has HP left", ask.ID);
				return;
			}
			Send(session, new M2C_OpenUI { cType = (byte)M2C_OpenUI.TYPE.REVIVE });
		}

		/// <summary>The free revive: full HP and MP at the stage's revive map (where he stands when it has none). The
		/// revive paid with points is not sold (billing answers unpaid).</summary>
		void SelfRevive(Session session, C2M_SelfRevive revive)
		{
			Player player = session.Player;
			if (revive.cType != C2M_SelfRevive.NORMAL_REVIVE || player.State.HP > 0)
			{
				Log("no answer for {0} of type {1}: only the free revive of a dead player is answered", revive.ID, revive.cType);
				return;
			}
			player.Heal(int.MaxValue / 2, int.MaxValue / 2);
			_STAGE_ stage = _GAME_SETTING_<uint, _STAGE_>.GetData(player.Stage);
			if (stage != null && stage.uReviveMap != 0 && stage.uReviveMap != player.Stage)
				ChangeStage(session, stage.uReviveMap, 0);
			else
				SendStage(player.Stage, new M2C_UpdateHP { target = player.LoginID, hp = player.State.HP, max_hp = player.Attribute[_ATTRIB_.Index.MAX_HP] });
			Send(session, player.State);
		}
	}
}
