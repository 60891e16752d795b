// Stand-in for the game's account and map servers (not rebuilt): the stage the player stands on. There is no AI: the
// stage keeps where the players stand and walk, what they visited, its talkable objects and the monsters its spawn
// points place (_OBJECT_ GEN rows, the first parameter the monster; the fighting is Server.Combat.cs). Talking runs the
// object's event group, entering a stage its enter events, the plain way: the rows the client shows (dialogs, options,
// windows) go out in one M2C_Dialog, an option waits for the player's choice, a map change moves him (after he has read
// the dialog), a character flag condition branches and a tutorial row starts the tutorial; the rest of the event script
// (other conditions, rewards) is not run here, each such row is logged. A player entering a stage is shown there to his
// partners and followers (M2C_UpdateClientData).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.StageSyatem;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		const int MoveSpeed = 60;

		void StageAnswers()
		{
			On<C2M_StageReady>(StageReady);
			On<C2M_RequestMove>(RequestMove);
			On<C2M_Stop>(Stop);
			On<C2M_Emotion>((session, emotion) => SendStage(session.Player.Stage, new M2C_Emotion { target = session.Player.LoginID, emotion = emotion.emotion }));
			On<C2M_ChangeStage>((session, change) => ChangeStage(session, change.stageId, change.tag));
			On<C2M_ChangeMapToSelectPlayer>(ChangeMapToSelectPlayer);
			On<C2M_RequestMapList>(RequestMapList);
			On<C2M_ChangeMapServer>(ChangeMapServer);
			On<C2M_RequestTalk>(RequestTalk);
			On<C2M_Option>(Option);
			On<C2M_Dialog>(Dialog);
			On<C2M_DialogDiscard>((session, discard) => { session.Option = null; session.Rest = null; });
			On<C2M_UpdateCharacterCover>((session, update) => session.Player.Cover = update.CoverData);
			On<C2M_RequestCharacterCover>(RequestCharacterCover);
			On<C2M_ScoringGame>(ScoringGame);
			On<C2M_BugReport>((session, report) => Log("bug report from {0}: {1}", session.Player.SelfData.pName, report.Content));
		}

		IEnumerable<Session> OnStage(uint stage)
		{
			return m_Sessions.Where(s => s.Staged && s.Player != null && s.Player.Stage == stage);
		}

		void SendStage(uint stage, ProtocolBase protocol)
		{
			foreach (Session session in OnStage(stage))
				Send(session, protocol);
		}

		/// <summary>The stage's talkable objects and colliders, each known by its _OBJECT_ key.</summary>
		static IEnumerable<_OBJECT_> StageObjects(uint stage, ObjectType type)
		{
			return _OBJECT_.RangeData(stage).Where(o => o.bEnabled && o.cType == type);
		}

		/// <summary>The stage the player stands on, with its objects, monsters and the players there; they see him come (and
		/// the monsters that stand again).</summary>
		void RequestStage(Session session, C2M_RequestStage request)
		{
			Player player = session.Player;
			session.Staged = true;
			List<Monster> placed = PlaceMonsters(player.Stage);
			List<Player> here = OnStage(player.Stage).Select(s => s.Player).Concat(new[] { player }).Distinct().ToList();
			Send(session, new M2C_StageData {
				stage = player.Stage,
				MapServerID = player.MapServerID,
				login_id = player.LoginID,
				state = player.State,
				pet_attrib = player.Pet == null ? new M2C_PetAttrib[0] : new[] { PetAttribOf(player) },
				talkables = StageObjects(player.Stage, ObjectType.TALKABLE).Select(o => new M2C_Talkable { id = (long)o.uKey, object_key = o.uKey }).ToArray(),
				colliders = StageObjects(player.Stage, ObjectType.COLLIDER).Select(o => new M2C_Collider { id = (long)o.uKey, object_key = o.uKey }).ToArray(),
				monsters = MonstersOn(player.Stage).Select(MonsterOf).ToArray(),
				players = here.Select(p => p.ToStagePlayer()).ToArray(),
				pets = here.Where(PetOut).Select(StagePetOf).ToArray(),
			});
			foreach (Session other in OnStage(player.Stage).Where(s => s.Player != player))
				Send(other, new M2C_MoveSegment {
					stage = player.Stage,
					players = new[] { player.ToStagePlayer() },
					monsters = placed.Select(MonsterOf).ToArray(),
					pets = PetOut(player) ? new[] { StagePetOf(player) } : new M2C_Pet[0],
				});
			foreach (int group in _GAME_SETTING_<uint, _STAGE_>.GetData(player.Stage).EnterEvents.Where(g => g > 0))
				RunEvents(session, (uint)group);
			// his partners and followers see where he is now (the party's stage names, the warp to him)
			IEnumerable<Player> knowing = (player.Group == null ? new Player[0] : Partners(player.Group)).Concat(player.FriendsBase.TrackFriendIDs.Select(FindPlayer));
			foreach (Session other in knowing.Where(p => p != null && p != player).Distinct().SelectMany(Online))
				Send(other, new M2C_UpdateClientData { client = ClientOf(player) });
		}

		/// <summary>The player leaves his stage: those still there see him (and his pet) go.</summary>
		void LeaveStage(Player player)
		{
			foreach (Session other in OnStage(player.Stage).Where(s => s.Player != player))
				Send(other, new M2C_MoveSegment { stage = player.Stage, removed = PetOut(player) ? new[] { player.LoginID, player.Pet.id } : new[] { player.LoginID } });
		}

		/// <summary>The client has the stage up: a stage the player had not visited is now visited.</summary>
		void StageReady(Session session, C2M_StageReady ready)
		{
			M2C_SelfData self = session.Player.SelfData;
			if (self.StageVisited.Contains(ready.stage))
				return;
			self.StageVisited = self.StageVisited.Concat(new[] { ready.stage }).ToArray();
			Send(session, new M2C_UpdateStageVisited { stageId = ready.stage });
		}

		/// <summary>The player walks from where he stands to the point, at his move speed; everyone on the stage sees it.</summary>
		void RequestMove(Session session, C2M_RequestMove move)
		{
			Player player = session.Player;
			Vector from = player.PositionNow();
			double distance = Math.Sqrt((move.to.x - from.x) * (move.to.x - from.x) + (move.to.z - from.z) * (move.to.z - from.z));
			int speed = player.Attribute[_ATTRIB_.Index.MOVE_SPEED];
			short msec = (short)Math.Min(short.MaxValue - 1, distance * 1000 / (speed > 0 ? speed : MoveSpeed));
			double degrees = (Math.Atan2(move.to.x - from.x, move.to.z - from.z) * 180 / Math.PI + 360) % 360;
			player.Walk(from, move.to, msec);
			SendStage(player.Stage, new M2C_Mobility { id = player.LoginID, msec = msec, from = from, to = move.to, dir_div_3 = (byte)(degrees / 3) });
		}

		void Stop(Session session, C2M_Stop stop)
		{
			Player player = session.Player;
			player.Walk(player.PositionNow(), player.PositionNow(), 0);
			SendStage(player.Stage, StopOf(player));
		}

		/// <summary>Moves the player to the stage, at its object of the tag (if any); he gets the new stage.</summary>
		void ChangeStage(Session session, uint stage, byte tag)
		{
			Player player = session.Player;
			if (_GAME_SETTING_<uint, _STAGE_>.GetData(stage) == null)
			{
				Log("no answer for a stage change: no stage {0} in the settings", stage);
				return;
			}
			LeaveStage(player);
			_OBJECT_ at = tag == 0 ? null : _OBJECT_.GetData(stage, tag);
			player.Stage = stage;
			player.Walk(at == null ? new Vector() : at.pos, at == null ? new Vector() : at.pos, 0);
			RequestStage(session, null);
		}

		/// <summary>Warps to where the chosen player stands, where the shared warp rules allow it.</summary>
		void ChangeMapToSelectPlayer(Session session, C2M_ChangeMapToSelectPlayer change)
		{
			Player target = change.player == null ? null : FindPlayer(change.player.login_id);
			StageBase.CheckAllowWarpResult allow = target == null ? StageBase.CheckAllowWarpResult.FAIL_TO_STAGE__MISS : session.Player.IsAllowWarp(ClientOf(target));
			if (!StageBase.IsOK(allow))
			{
				Log("no answer for {0}: {1}", change.ID, allow);
				return;
			}
			ChangeStage(session, target.Stage, 0);
		}

		/// <summary>The map servers (channels) the stand-in is at once, each serving every subset of the stages.</summary>
		static readonly uint[] MapServers = { 1, 2 };

		void RequestMapList(Session session, C2M_RequestMapList request)
		{
			Send(session, new M2C_RequestMapList {
				MapServerList = MapServers.Select(id => new DB_MAP_SERVER { MapServerID = id, cSubset = _GAME_SETTING_<uint, _STAGE_>.GetDataList().Select(s => s.cSubset).Distinct().ToArray() }).ToArray(),
			});
		}

		/// <summary>The player moves to the other channel: he is sent to its address (this one), logs in there and gets his
		/// stage on it.</summary>
		void ChangeMapServer(Session session, C2M_ChangeMapServer change)
		{
			if (!MapServers.Contains(change.MapServerID))
			{
				Log("no answer for {0}: no channel {1}", change.ID, change.MapServerID);
				return;
			}
			session.Player.MapServerID = change.MapServerID;
			Send(session, new M2C_EntryWorld { login_id = session.Player.LoginID, pIP = System.Net.IPAddress.Loopback.ToString(), wPort = (ushort)Port, server_time = DateTime.Now });
		}

		void RequestCharacterCover(Session session, C2M_RequestCharacterCover request)
		{
			Player player = FindPlayer(request.PlayerID);
			if (player == null || player.Cover == null)
			{
				Log("no answer for {0}: player {1} has no cover", request.ID, request.PlayerID);
				return;
			}
			Send(session, new M2C_RequestCharacterCover { CoverData = player.Cover });
		}

		void ScoringGame(Session session, C2M_ScoringGame scoring)
		{
			session.Player.CharacterFlag |= CharacterFlag.CompleteGameScoring;
			Send(session, new M2C_ModifyCharacterFlag { flag = session.Player.SelfData.uFlag });
		}

		// talking

		static bool ShownByClient(_EVENT_.Type type)
		{
			switch (type)
			{
				case _EVENT_.Type.Dialog:
				case _EVENT_.Type.Option:
				case _EVENT_.Type.QuestList:
				case _EVENT_.Type.QuestCatch:
				case _EVENT_.Type.OpenStore:
				case _EVENT_.Type.OpenSetOutlook:
				case _EVENT_.Type.NPCShop:
				case _EVENT_.Type.OpenNaming:
				case _EVENT_.Type.CameraMoving:
				case _EVENT_.Type.MonsterAction:
					return true;
				default:
					return false;
			}
		}

		void RequestTalk(Session session, C2M_RequestTalk talk)
		{
			_OBJECT_ talkable = StageObjects(session.Player.Stage, ObjectType.TALKABLE).FirstOrDefault(o => (long)o.uKey == talk.id);
			if (talkable == null || talkable.uEvent.Length == 0 || talkable.uEvent[0] == 0)
			{
				Log("no answer for {0}: object {1} has no event", talk.ID, talk.id);
				return;
			}
			RunEvents(session, talkable.uEvent[0]);
		}

		/// <summary>The player chose an option of the shown event group: its event runs.</summary>
		void Option(Session session, C2M_Option option)
		{
			OptionEventParams shown = session.Option;
			int next = shown == null || option.start_group != shown.id ? 0
				: option.option == 1 ? shown.Event1 : option.option == 2 ? shown.Event2 : option.option == 3 ? shown.Event3 : 0;
			session.Option = null;
			if (next <= 0)
			{
				Log("no answer for {0}: no option {1} of group {2}", option.ID, option.option, option.start_group);
				return;
			}
			RunEvents(session, (uint)next);
		}

		/// <summary>The player has read the dialog shown: the rest of its event script runs.</summary>
		void Dialog(Session session, C2M_Dialog dialog)
		{
			if (session.Rest == null)
			{
				Log("no answer for {0}: group {1} has nothing left to run", dialog.ID, dialog.start_group);
				return;
			}
			RunRows(session, dialog.start_group, session.Rest);
		}

		void RunEvents(Session session, uint group)
		{
			RunRows(session, group, _EVENT_.Range(group));
		}

		/// <summary>Runs the rows of an event script. The rows the client shows go out in one M2C_Dialog; an option waits for
		/// the player's choice; a map change after shown rows waits till he has read them (C2M_Dialog), else he is moved; a
		/// character flag condition goes on with the group it names for the flag set or not (0: the next row); a tutorial
		/// row starts the tutorial.</summary>
		void RunRows(Session session, uint group, List<_EVENT_> rows)
		{
			List<_EVENT_> shown = new List<_EVENT_>();
			session.Option = null;
			session.Rest = null;
			for (int i = 0; i < rows.Count && session.Option == null && session.Rest == null; i++)
			{
				_EVENT_ row = rows[i];
				if (ShownByClient(row.EventType))
				{
					shown.Add(row);
					if (row.EventType == _EVENT_.Type.Option)
						session.Option = (OptionEventParams)row.Params;
				}
				else if (row.EventType == _EVENT_.Type.ChangeMap && shown.Count > 0)
					session.Rest = rows.Skip(i).ToList();
				else if (row.EventType == _EVENT_.Type.ChangeMap)
				{
					ChangeMapEventParams change = (ChangeMapEventParams)row.Params;
					ChangeStage(session, change.Stage, change.Tag);
				}
				else if (row.EventType == _EVENT_.Type.CondCharacterFlag)
				{
					CondCharacterFlagEventParams cond = (CondCharacterFlagEventParams)row.Params;
					int next = (session.Player.CharacterFlag & cond.Flag) == cond.Flag ? cond.EventSet : cond.EventNotSet;
					if (next > 0)
					{
						group = (uint)next;
						rows = rows.Take(i + 1).Concat(_EVENT_.Range(group)).ToList();
					}
				}
				else if (row.EventType == _EVENT_.Type.Tutorial)
					Send(session, new M2C_StartTutorial { TutotialID = ((TutorialEventParams)row.Params).Tutorial });
				else
					Log("no answer for event {0}: a {1} event is not run by the stand-in", row.id, row.EventType);
			}
			if (shown.Count == 0)
				return;
			Send(session, new M2C_Dialog {
				start_group = group,
				dialogs = shown.Select(e => e.key).ToArray(),
				IsComplete = session.Option == null && session.Rest == null,
				stage_id = session.Player.Stage,
			});
		}
	}
}
