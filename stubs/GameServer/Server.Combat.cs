// Stand-in for the game's account and map servers (not rebuilt): fighting on the stage, as far as a request applies it.
// There is no AI: the monsters stand where their spawn points place them; one that is attacked strikes back at its
// attacker (M2C_NormalAttack, a plain blow) every BlowMsec while he stands near it, alive, on its stage. A blow, the
// monster's or a player's normal attack, may miss: the roll of the attacker's hit against the defender's dodge (M2C_Miss).
// An attack or a cast is answered at once where the attacker stands (a cast with a wind-up, charge_time, after it:
// M2C_Charge first): everyone on the stage sees it (M2C_NormalAttack, M2C_Cast, the first hit's voice), then the rules of
// its _MAGIC_ row land on the targets (an attack with no magic row is a plain blow): damage (the attacker's
// attack, magic attack for a magical skill, less the defender's defence, at least 1, by the element rule
// ElementExtends.AttackDamageRate; the rule's second parameter the element), fixed damage, HP and MP healed (the first
// parameter the amount), buffs (the first parameter the buff, the second how long it lasts in ms, none for ever; a
// RECOVER buff heals its first parameter's HP and second's MP each second, M2C_JumpMulti) and knock-backs (BUMP: the
// first parameter how far, the second in how many ms, M2C_MobilityAcc). A magic's stun_defender stuns the monsters it
// reaches (M2C_Stun: no blow till it ends), its cost_ocp is paid in SP and its add_ocp gained on a hit (M2C_UpdateOCP,
// M2C_JumpOCP). A magic whose effect has a HitCircle row strikes the monsters within that circle (its second parameter
// the centre: 1, 2 the caster, else the target; the third and fourth the radius; the first the effect each shows,
// M2C_StageCharEffect).
// A monster at 0 HP is removed and its kill is the attacker's: its money, experience and drops (_DROP_ rows), the
// kill counted by his quests and his monster record. A killed monster stands again when a player enters its stage.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.EffectSystem;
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
			/// <summary>Where it stands (where a knock-back threw it).</summary>
			public Vector Pos;
			/// <summary>The player it strikes back at (none: null), and when it strikes next (later while stunned).</summary>
			public Session Foe;
			public DateTime NextBlow;

			public long ID { get { return (long)Spawn.uKey; } }

			public int MaxHP { get { return Math.Max(1, Setting.Attr[_ATTRIB_.Index.MAX_HP]); } }
		}

		readonly Dictionary<long, Monster> m_Monsters = new Dictionary<long, Monster>();
		/// <summary>What happens later (a cast at the end of its wind-up, a regeneration's heals), by its time.</summary>
		readonly List<KeyValuePair<DateTime, Action>> m_Later = new List<KeyValuePair<DateTime, Action>>();

		/// <summary>How near (beyond its size) a monster strikes back at its attacker, and how often.</summary>
		const float StrikeReach = 30;
		const int BlowMsec = 1500;
		/// <summary>The SP (OCP) a player holds at most (the main screen shows "SP n/1000").</summary>
		const int MaxOCP = 1000;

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
				Monster monster = new Monster { Spawn = spawn, Setting = setting, Pos = spawn.pos };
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
			monster.mobility.from = standing.Pos;
			monster.mobility.to = standing.Pos;
			return monster;
		}

		/// <summary>The player stops where he stands, turned to the point.</summary>
		static M2C_Stop StopFacing(Player player, Vector to)
		{
			Vector at = player.PositionNow();
			player.Walk(at, at, 0);
			return new M2C_Stop { id = player.LoginID, pos = at, dir_div_3 = (byte)(Degrees(at, to) / 3) };
		}

		/// <summary>The direction from the point to the other in degrees (0 up the z axis, 90 along x).</summary>
		static double Degrees(Vector from, Vector to)
		{
			return (Math.Atan2(to.x - from.x, to.z - from.z) * 180 / Math.PI + 360) % 360;
		}

		static long IdOf(object target)
		{
			return target is Monster ? ((Monster)target).ID : ((Session)target).Player.LoginID;
		}

		static Vector PosOf(object target)
		{
			return target is Monster ? ((Monster)target).Pos : ((Session)target).Player.PositionNow();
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
				stop = StopFacing(player, monster.Pos),
				magic = magic == null ? 0 : magic.id,
				defender = monster.ID,
				target = monster.Pos,
				attack_speed = (short)player.Attribute[_ATTRIB_.Index.ATTACK_SPEED],
			});
			Provoke(session, monster);
			if (Missed(player.Attribute, monster.Setting.Attr))
				SendStage(player.Stage, new M2C_Miss { target = monster.ID });
			else if (magic == null || magic.Rule.All(r => r == MagicRule.NONE))
				Hurt(session, monster, Damage(player.Attribute, monster.Setting.Attr, false, Element.None, monster.Setting.MainElement), Element.None);
			else
				ApplyRules(session, magic, new object[] { monster });
		}

		/// <summary>A skill cast at a character (the caster himself for none) or at a point of the ground: its MP is paid
		/// and it cools down; a cast at a point reaches the monsters within the magic's range of it. A wind-up comes first
		/// (the cast follows, charged); a hit area reaches the monsters within it.</summary>
		void Cast(Session session, uint magicId, long target, Vector pos, bool charged = false)
		{
			Player player = session.Player;
			_MAGIC_ magic = _GAME_SETTING_<uint, _MAGIC_>.GetData(magicId);
			if (pos == null && target == 0 && magic != null && magic.target == MagicTarget.POS)
				pos = player.PositionNow(); // a ground skill shot from the hotkeys lands where the caster stands
			List<object> targets = new List<object>();
			Monster monster;
			Session other = m_Sessions.FirstOrDefault(s => s.Player != null && s.Player.LoginID == target && s.Player.Stage == player.Stage);
			if (pos != null)
				targets.AddRange(MonstersOn(player.Stage).Where(m => magic != null && magic.IsInEffectiveRange(pos, m.Pos, m.Setting.fRange)));
			else if (target == 0)
				targets.Add(session);
			else if (other != null)
				targets.Add(other);
			else if (m_Monsters.TryGetValue(target, out monster) && monster.Spawn.uStage == player.Stage)
				targets.Add(monster);
			string refused = magic == null ? "no magic " + magicId
				: player.State.MP < magic.nCostMP ? "the MP is short"
				: player.State.OCP < magic.nCostOCP ? "the SP is short"
				: player.MagicsBase.AtCooldown(magic.uGroup) ? "the skill cools down"
				: pos == null && targets.Count == 0 ? "no target " + target
				: magic.IsGuildSkill ? GuildSkillRefused(player, magic) : null;
			if (refused != null)
			{
				Log("no answer for a cast of magic {0}: {1}", magicId, refused);
				return;
			}
			Vector at = pos ?? PosOf(targets[0]);
			long defender = pos != null ? 0 : IdOf(targets[0]);
			if (magic.nChargeTime > 0 && !charged)
			{
				// the wind-up, standing still: the cast follows at its end (if he is still there)
				SendStage(player.Stage, new M2C_Charge { stop = StopFacing(player, at), magic = magic.id, defender = defender, target = at, stun = (short)magic.nChargeTime });
				Later(magic.nChargeTime, () => { if (m_Sessions.Contains(session)) Cast(session, magicId, target, pos, true); });
				return;
			}
			_EFFECT_ area = _EFFECT_.Range(magic.uEffect).FirstOrDefault(e => e.cType == EffectType.HitCircle);
			if (area != null)
			{
				Vector centre = area.nParam[1] == 1 || area.nParam[1] == 2 ? player.PositionNow() : at;
				targets = MonstersOn(player.Stage).Where(m => Vector.PointInCircle(centre, new Vector(area.nParam[2], area.nParam[3]), m.Setting.fRange, m.Pos)).ToList<object>();
			}
			SendStage(player.Stage, new M2C_Cast {
				stop = StopFacing(player, at),
				magic = magic.id,
				defender = defender,
				target = at,
				stun = (short)magic.nStunAttacker,
			});
			if (magic.nCostMP > 0)
			{
				player.State.MP -= magic.nCostMP;
				SendStage(player.Stage, new M2C_UpdateMP { target = player.LoginID, mp = player.State.MP });
			}
			if (magic.nCostOCP > 0)
			{
				player.State.OCP -= magic.nCostOCP;
				SendStage(player.Stage, new M2C_UpdateOCP { target = player.LoginID, ocp = player.State.OCP });
			}
			if (magic.nCD > 0)
			{
				DB_COOLDOWN_DATA cooldown = new DB_COOLDOWN_DATA { id = magic.uGroup, total_msec = magic.nCD, expire = DateTime.Now.AddMilliseconds(magic.nCD) };
				((PlayerMagics)player.MagicsBase).Cooldown(cooldown);
				Send(session, new M2C_MagicCoolDown { CDs = new[] { cooldown } });
			}
			if (magic.IsGuildSkill)
				GuildSkillUsed(session, magic);
			if (area != null)
				foreach (object struck in targets)
					SendStage(player.Stage, new M2C_StageCharEffect { magic = magic.id, effect = (uint)area.nParam[0], attacker = player.LoginID,
						defender = IdOf(struck), cast_pos = player.PositionNow(), target = PosOf(struck) });
			ApplyRules(session, magic, targets);
		}

		/// <summary>The magic's rules on each target (a Monster, or the Session of a player), after the first hit's voice;
		/// a monster reached turns on the caster and is stunned by the magic's stun; a hit gains the caster its SP.</summary>
		void ApplyRules(Session session, _MAGIC_ magic, IEnumerable<object> targets)
		{
			Player player = session.Player;
			object first = targets.FirstOrDefault();
			if (first != null)
				SendStage(player.Stage, new M2C_TriggerMagicFirstHitVoice { MagicId = magic.id, EffectId = magic.uEffect, AttackerId = player.LoginID,
					DefenderId = IdOf(first), CastPos = player.PositionNow(), TargetPos = PosOf(first) });
			foreach (object target in targets)
			{
				Monster monster = target as Monster;
				Player friend = target is Session ? ((Session)target).Player : null;
				if (monster != null)
					Provoke(session, monster);
				if (monster != null && magic.nStunDefender > 0)
				{
					DateTime end = DateTime.Now.AddMilliseconds(magic.nStunDefender);
					monster.NextBlow = monster.NextBlow > end ? monster.NextBlow : end;
					SendStage(player.Stage, new M2C_Stun { target = monster.ID, stun = (short)magic.nStunDefender });
				}
				for (int i = 0; i < magic.Rule.Length; i++)
				{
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
								BuffRuleArguments rules = buff.BuffData.RuleArgs;
								int regen = Array.IndexOf(rules.Rules, BuffRuleArguments.Rule.RECOVER);
								for (int msec = 1000; friend != null && regen >= 0 && msec < magic.nParam[i, 1]; msec += 1000)
									Later(msec, () => Regen(friend, buff, rules.Params[regen, 0], rules.Params[regen, 1]));
							}
							break;
						case MagicRule.BUMP:
							if (monster != null && monster.HP > 0)
							{
								Vector from = monster.Pos, away = Vector.Unit((float)Degrees(player.PositionNow(), from));
								monster.Pos = new Vector(from.x + away.x * amount, from.z + away.z * amount);
								SendStage(player.Stage, new M2C_MobilityAcc { id = monster.ID, msec = (short)magic.nParam[i, 1], from = from, to = monster.Pos, power = 0.5f });
							}
							break;
						default:
							Log("no answer for rule {0} of magic {1}: the stand-in applies damage, heals, buffs and knock-backs", magic.Rule[i], magic.id);
							break;
					}
				}
			}
			if (magic.nAddOCP > 0 && first != null)
			{
				int before = player.State.OCP;
				player.State.OCP = Math.Min(MaxOCP, player.State.OCP + magic.nAddOCP);
				SendStage(player.Stage, new M2C_JumpOCP { target = player.LoginID, delta = player.State.OCP - before, ocp = player.State.OCP });
			}
		}

		/// <summary>A second of a regeneration: while the buff is on the player and he lives, his HP and MP rise at once.</summary>
		void Regen(Player player, DB_BUFF_DATA buff, int hp, int mp)
		{
			if (!player.Buffs.Contains(buff) || player.State.HP <= 0)
				return;
			int hpBefore = player.State.HP, mpBefore = player.State.MP;
			player.Heal(hp, mp);
			SendStage(player.Stage, new M2C_JumpMulti { target = player.LoginID, HPdelta = player.State.HP - hpBefore, hp = player.State.HP,
				max_hp = player.Attribute[_ATTRIB_.Index.MAX_HP], MPdelta = player.State.MP - mpBefore, mp = player.State.MP, ocp = player.State.OCP });
		}

		/// <summary>The roll of a blow's hit against the defender's dodge: it misses in dodge of (hit + dodge).</summary>
		static bool Missed(_ATTRIB_ attacker, _ATTRIB_ defender)
		{
			int hit = Math.Max(0, attacker[_ATTRIB_.Index.HIT]), dodge = Math.Max(0, defender[_ATTRIB_.Index.DODGE]);
			return dodge > 0 && s_Random.Next(hit + dodge) < dodge;
		}

		/// <summary>The monster turns on the player who attacks it, unless it fights someone already.</summary>
		void Provoke(Session session, Monster monster)
		{
			if (monster.Foe != null)
				return;
			monster.Foe = session;
			monster.NextBlow = DateTime.Now.AddMilliseconds(BlowMsec);
		}

		/// <summary>The monsters strike back at their attackers who still stand near them, alive, on their stage (they forget
		/// the others); what was put off till now happens.</summary>
		void CombatTick()
		{
			DateTime now = DateTime.Now;
			foreach (Monster monster in m_Monsters.Values.Where(m => m.Foe != null && m.NextBlow <= now).ToList())
			{
				Player foe = monster.Foe.Player;
				if (foe == null || !m_Sessions.Contains(monster.Foe) || foe.Stage != monster.Spawn.uStage || foe.State.HP <= 0
					|| !Vector.PointInCircle(monster.Pos, new Vector(StrikeReach, StrikeReach), monster.Setting.fRange, foe.PositionNow()))
					monster.Foe = null;
				else
					Blow(monster, foe);
			}
			foreach (KeyValuePair<DateTime, Action> later in m_Later.Where(l => l.Key <= now).ToList())
			{
				m_Later.Remove(later);
				later.Value();
			}
		}

		void Later(int msec, Action action)
		{
			m_Later.Add(new KeyValuePair<DateTime, Action>(DateTime.Now.AddMilliseconds(msec), action));
		}

		/// <summary>The monster's plain blow at the player: unless it misses, his HP falls by its attack less his defence; at
		/// 0 HP he dies (his client asks for the revive).</summary>
		void Blow(Monster monster, Player foe)
		{
			Vector at = foe.PositionNow();
			monster.NextBlow = DateTime.Now.AddMilliseconds(BlowMsec);
			SendStage(foe.Stage, new M2C_NormalAttack {
				stop = new M2C_Stop { id = monster.ID, pos = monster.Pos, dir_div_3 = (byte)(Degrees(monster.Pos, at) / 3) },
				defender = foe.LoginID,
				target = at,
			});
			if (Missed(monster.Setting.Attr, foe.Attribute))
			{
				SendStage(foe.Stage, new M2C_Miss { target = foe.LoginID });
				return;
			}
			int damage = Damage(monster.Setting.Attr, foe.Attribute, false, Element.None, Element.None);
			foe.State.HP = Math.Max(0, foe.State.HP - damage);
			SendStage(foe.Stage, new M2C_JumpHP { attacker = monster.ID, target = foe.LoginID, delta = -damage, hp = foe.State.HP,
				max_hp = foe.Attribute[_ATTRIB_.Index.MAX_HP] });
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

		/// <summary>The free revive: full HP and MP at the stage's revive map (where he stands when it has none). The paid
		/// revive is the revive shop item's (_SHOP_.GetReviveItem), paid with points the player holds: full HP and
		/// MP where he fell.</summary>
		void SelfRevive(Session session, C2M_SelfRevive revive)
		{
			Player player = session.Player;
			_SHOP_ shop = _SHOP_.GetReviveItem();
			long price = shop == null ? 0 : player.SumShopDiscountsPrice(DateTime.Now, shop, 1);
			bool nonFreeOnly = shop != null && shop.Paid == ShopPaid.ShopPointNotFreeOnly;
			if (player.State.HP > 0 || (revive.cType != C2M_SelfRevive.NORMAL_REVIVE && (revive.cType != C2M_SelfRevive.PAYPOINT_REVIVE || shop == null || !player.Points.IsPointsEnough(price, nonFreeOnly))))
			{
				Log("no answer for {0} of type {1}: the player has HP left, or no revive of the type he can pay", revive.ID, revive.cType);
				return;
			}
			if (revive.cType == C2M_SelfRevive.PAYPOINT_REVIVE)
			{
				player.Points.PointsUse(price, nonFreeOnly);
				Send(session, new M2C_PointUpdate { points = player.Points.WalletClone() });
				ReviveHere(session);
				return;
			}
			_STAGE_ stage = _GAME_SETTING_<uint, _STAGE_>.GetData(player.Stage);
			if (stage == null || stage.uReviveMap == 0 || stage.uReviveMap == player.Stage)
			{
				ReviveHere(session);
				return;
			}
			player.Heal(int.MaxValue / 2, int.MaxValue / 2);
			ChangeStage(session, stage.uReviveMap, 0);
			Send(session, player.State);
		}

		/// <summary>The dead player stands again where he fell, with full HP and MP; everyone on the stage sees it.</summary>
		void ReviveHere(Session session)
		{
			Player player = session.Player;
			player.Heal(int.MaxValue / 2, int.MaxValue / 2);
			SendStage(player.Stage, new M2C_UpdateHP { target = player.LoginID, hp = player.State.HP, max_hp = player.Attribute[_ATTRIB_.Index.MAX_HP] });
			Send(session, player.State);
		}
	}
}
