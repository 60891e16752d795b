// Stand-in for the game's account and map servers (not rebuilt): one player of the player file, as the map
// server keeps him: his account, the self data sent at map login, where and how he stands on the stage, the pet he has out, and the
// records the map server keeps beside the self data (feats, point records, gifts, pool draws, friends, guild). The self data
// is loaded into the shared game rules (ICharacter and its managers) on first use, and written back for each login.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public class Player : ICharacter
	{
		public string Account = string.Empty;
		/// <summary>The note (a _STRING_ id) the account server refuses his login with; 0: it lets him in.</summary>
		public uint Refused;
		public uint Stage;
		/// <summary>The channel (map server) he is on.</summary>
		[JsonIgnore]
		public uint MapServerID = 1;
		public Vector Position = new Vector();
		public M2C_Outlook Outlook = new M2C_Outlook();
		public M2C_UpdateState State = new M2C_UpdateState();
		/// <summary>The pet that is out (none: null): its id its pet card's, its HP, MP, experience and repletion (the rest
		/// is filled from the card and the settings, Server.Pets.cs).</summary>
		public M2C_PetAttrib Pet;
		public M2C_SelfData SelfData = new M2C_SelfData();
		public List<DB_FEAT_RECORD> Feats = new List<DB_FEAT_RECORD>();
		public List<DB_POINT_RECORD> PointRecords = new List<DB_POINT_RECORD>();
		public List<DB_ACTIVITYAWARD_DATA> Gifts = new List<DB_ACTIVITYAWARD_DATA>();
		public List<DB_POOL_DRAW_RECORD> PoolDrawRecords = new List<DB_POOL_DRAW_RECORD>();
		public List<long> TrackIDs = new List<long>();
		public List<long> TargetIDs = new List<long>();
		public List<long> BlackListIDs = new List<long>();
		public DB_GUILD_DATA Guild;
		public DB_GUILDMEMBER_DATA GuildMember;
		public System.DateTime LastLoginTime;
		public System.DateTime LastLogoutTime;
		[JsonIgnore]
		public CharacterCoverData Cover;
		[JsonIgnore]
		public DB_GROUP_DATA Group;
		[JsonIgnore]
		public long GroupInviter;
		[JsonIgnore]
		public bool AutoGroup = true;
		public byte DropPriority = 2;
		[JsonIgnore]
		public HashSet<long> ChatRoomInvites = new HashSet<long>();
		[JsonIgnore]
		public List<DB_BUFF_DATA> Buffs = new List<DB_BUFF_DATA>();

		Vector m_WalkFrom;
		System.DateTime m_WalkStart;
		short m_WalkMsec;

		PlayerItems m_Items;
		EquipManager m_Equips;
		PlayerJobs m_Jobs;
		PlayerMagics m_Magics;
		PlayerFriends m_Friends;
		PlayerQuests m_Quests;
		PointManager m_Points;
		_ATTRIB_ m_Worn;

		void Load()
		{
			if (m_Items != null)
				return;
			m_Items = new PlayerItems(SelfData.Items, SelfData.ShopRecord);
			m_Equips = new EquipManager(m_Items);
			m_Equips.LoadEquipSetList(SelfData.EqpsetList);
			m_Worn = m_Equips.CollectEquipSetAttributes(true, DB_EQPSET_DATA.ACTUAL_EQPSET);
			m_Jobs = new PlayerJobs(m_Equips);
			m_Jobs.LoadData(true, SelfData.JobList);
			m_Jobs.CurrentType = SelfData.uJob;
			m_Magics = new PlayerMagics();
			m_Magics.LoadMagicUpgrades(SelfData.MagicUpgrades);
			m_Friends = new PlayerFriends();
			m_Friends.LoadTrackFriendIDs(TrackIDs);
			m_Friends.LoadTargetFriendIDs(TargetIDs);
			m_Friends.LoadBlackListIDs(BlackListIDs);
			m_Quests = new PlayerQuests(this);
			m_Quests.QuestLeafLoad(SelfData.questLeaf);
			m_Quests.LoadQuestsAndSetMainQuest(SelfData.Quests);
			m_Points = new PointManager();
			m_Points.PointsSet(SelfData.wallets);
		}

		/// <summary>The self data with what has changed since the file was read.</summary>
		public M2C_SelfData SelfDataNow()
		{
			Load();
			SelfData.Items = m_Items.All;
			SelfData.ShopRecord = m_Items.ShopRecords.ToArray();
			SelfData.EqpsetList = m_Equips.GetAllEqpset();
			SelfData.JobList = m_Jobs.Datas.ToArray();
			SelfData.uJob = m_Jobs.CurrentType;
			SelfData.Quests = m_Quests.Quests.Values.ToArray();
			SelfData.questLeaf = m_Quests.QuestsPassedLeaf.ToArray();
			SelfData.wallets = m_Points.WalletClone();
			return SelfData;
		}

		public long LoginID { get { return SelfData.login_id; } }

		public long Money
		{
			get { return SelfData.ResourcesData.money; }
			set { SelfData.ResourcesData.money = value; }
		}

		[JsonIgnore]
		public PlayerItems Items { get { Load(); return m_Items; } }

		[JsonIgnore]
		public PlayerJobs Jobs { get { Load(); return m_Jobs; } }

		[JsonIgnore]
		public PlayerQuests Quests { get { Load(); return m_Quests; } }

		[JsonIgnore]
		public PointManager Points { get { Load(); return m_Points; } }

		/// <summary>The job of the type, made at level 1 when the player has none of it yet.</summary>
		public DB_JOB_DATA JobOf(uint type)
		{
			DB_JOB_DATA job = Jobs.GetDataByType(type);
			if (job == null)
			{
				job = new DB_JOB_DATA { uType = type, cLevel = 1 };
				Jobs.LoadData(false, job);
			}
			return job;
		}

		/// <summary>The player walks from the point to the other in the time (he stands at the end of it).</summary>
		public void Walk(Vector from, Vector to, short msec)
		{
			m_WalkFrom = from;
			m_WalkStart = System.DateTime.Now;
			m_WalkMsec = msec;
			Position = to;
		}

		/// <summary>Where the player is now, on his way if he walks.</summary>
		public Vector PositionNow()
		{
			double done = m_WalkMsec <= 0 ? 1 : (System.DateTime.Now - m_WalkStart).TotalMilliseconds / m_WalkMsec;
			if (done >= 1 || m_WalkFrom == null)
				return Position;
			return new Vector((float)(m_WalkFrom.x + (Position.x - m_WalkFrom.x) * done), (float)(m_WalkFrom.z + (Position.z - m_WalkFrom.z) * done));
		}

		/// <summary>The player's character as the others on the stage (and he himself) see it.</summary>
		public M2C_Player ToStagePlayer()
		{
			M2C_Player player = new M2C_Player { name = SelfData.pName, outlook = Outlook, buffs = Buffs.ToArray(), flag = State.HP > 0 ? (byte)0 : M2C_Char.FLAG_DEAD };
			player.mobility.id = LoginID;
			player.mobility.from = PositionNow();
			player.mobility.to = PositionNow();
			return player;
		}

		/// <summary>The player as the others see him in lists (friends, guild, chat).</summary>
		public DB_CLIENT_DATA ToClientData()
		{
			return new DB_CLIENT_DATA {
				login_id = LoginID,
				invite_id = SelfData.pInviteId ?? string.Empty,
				name = SelfData.pName,
				stage = Stage,
				vPos = Position,
				cPlayerIcon = SelfData.cPlayerIcon,
				CurrentJobType = Jobs.CurrentType,
				CurrentJobLevel = Jobs.CurrentJobLevel,
				guildId = GuildID,
				sAccount = Account,
				group_id = GroupID,
				bAutoGroup = AutoGroup,
				GroupDropPriority = DropPriority,
			};
		}

		/// <summary>HP and MP up by the amounts, each kept within its maximum.</summary>
		public void Heal(int hp, int mp)
		{
			State.HP = System.Math.Min(State.HP + hp, Max(_ATTRIB_.Index.MAX_HP, State.HP));
			State.MP = System.Math.Min(State.MP + mp, Max(_ATTRIB_.Index.MAX_MP, State.MP));
		}

		/// <summary>The state's attributes follow the equipment worn now: what the equipment worn before gave is taken off,
		/// what the worn equipment gives is added.</summary>
		public void WearEquipAttributes()
		{
			Load();
			_ATTRIB_ worn = m_Equips.CollectEquipSetAttributes(true, DB_EQPSET_DATA.ACTUAL_EQPSET);
			State.AttribData = AttribData.FromSetting(Attribute + m_Worn * -1 + worn);
			m_Worn = worn;
		}

		int Max(_ATTRIB_.Index index, int current)
		{
			int i = System.Array.IndexOf(State.AttribData.Indexs, (int)index);
			return i < 0 ? current : State.AttribData.Values[i];
		}

		#region ICharacter

		public byte Align { get { return SelfData.cAlign; } }

		public uint StageID { get { return Stage; } }

		public long GroupID { get { return Group == null ? 0 : Group.group_id; } }

		public long GuildID { get { return Guild == null ? 0 : Guild.lUniqueID; } }

		[JsonIgnore]
		public _ATTRIB_ Attribute { get { return State.AttribData.ToSetting(); } }

		[JsonIgnore]
		public CharacterFlag CharacterFlag
		{
			get { return (CharacterFlag)SelfData.uFlag; }
			set { SelfData.uFlag = (uint)value; }
		}

		[JsonIgnore]
		public EquipManager EquipManager { get { Load(); return m_Equips; } }

		[JsonIgnore]
		public ItemManagerBase ItemsBase { get { return Items; } }

		[JsonIgnore]
		public MagicManagerBase MagicsBase { get { Load(); return m_Magics; } }

		[JsonIgnore]
		public JobManagerBase JobsBase { get { return Jobs; } }

		[JsonIgnore]
		public FriendManagerBase FriendsBase { get { Load(); return m_Friends; } }

		[JsonIgnore]
		public QuestManagerBase QuestBase { get { return Quests; } }

		public DB_GUILD_DATA GetGuildQuickRef()
		{
			return Guild;
		}

		[JsonIgnore]
		public HashSet<uint> StageVisited { get { return new HashSet<uint>(SelfData.StageVisited); } }

		#endregion
	}
}
