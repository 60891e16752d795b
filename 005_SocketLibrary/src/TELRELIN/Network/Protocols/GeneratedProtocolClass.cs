/*
 * Message classes that carry a few fields between clients and servers, each able to turn itself
 * into bytes or comma-separated text and back. Load(byte[]) and Load(string) build an empty
 * message, whose constructor sets its ProtocolID, and then fill it through the inherited Unpack or
 * Parse. Every class writes the base members first and then its own fields in a fixed order.
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse must all share that order, so a
 * field added or moved in one of them has to be added or moved in all four. Nested messages and
 * arrays go through the same packer and unpacker calls with a false flag on both sides.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols{
	/// <summary>
	/// Carries a 64-bit UniqID and a lock flag, packed as int64 then boolean after the base
	/// members.
	/// </summary>
	public class M2C_LockMail : ProtocolBase
	{
		public long UniqID;
		public bool IsLock;

		/// <summary>
		/// The ID set here is what DefaultPack writes first when packID is true, and it stays in
		/// place when DefaultUnpack is told not to read an ID.
		/// </summary>
		public M2C_LockMail()
		{
			ID = ProtocolID.M2C_LockMail;
		}

		/// <summary>
		/// Builds a fresh message and fills it from the buffer through the inherited Unpack; the
		/// bytes must follow the layout PackMembers writes, or each field after the first mismatch
		/// is read from the wrong place.
		/// </summary>
		public static M2C_LockMail Load(byte[] d)
		{
			M2C_LockMail p = new M2C_LockMail();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// Text counterpart of Load(byte[]); the string must follow the layout DefaultToString
		/// produces.
		/// </summary>
		public static M2C_LockMail Load(string s)
		{
			M2C_LockMail p = new M2C_LockMail();
			p.Parse(s);
			return p;
		}

		/// <summary>
		/// The ID goes in as an unsigned 32-bit value only when packID is true, so the reader must
		/// pass the same flag to DefaultUnpack or every field is read from a shifted position.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// Base members go first, so this class's fields always follow whatever ProtocolBase
		/// writes; UnpackMembers reads them back in the same order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(UniqID);
			p.Pack_boolean(IsLock);
		}

		/// <summary>
		/// Returns the unpacker's Index after the last field, the position reading stopped at
		/// within d.
		/// </summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				// When unpackID is true, the ID read from the buffer overwrites the one the
				// constructor set.
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			UniqID = p.Get_int64();
			IsLock = p.Get_boolean();
		}

		/// <summary>
		/// Text form is the base text, if any, wrapped as {base},, then each field followed by a
		/// comma, with numbers in lowercase hex and booleans as 1 or 0. With an empty base, UniqID
		/// 255 and IsLock true give "ff,1,"; a base text X gives "{X},ff,1,".
		/// </summary>
		public override string DefaultToString()
		{
			// The builder comes from ProtocolStringBuilderCache and goes back through
			// GetStringAndRelease, so it must not be kept or touched after that call.
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			builder.AppendFormat("{0:x}", this.UniqID).Append(',');
			builder.Append(IsLock ? "1," : "0,");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		/// <summary>
		/// Consumes fields from p in the order DefaultToString writes them and returns false at the
		/// first field that fails, so fields read before the failure keep their new values. A null
		/// or empty string returns true and changes nothing.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			// A leading brace marks the base text. base.DefaultParse reads from just after the
			// brace, and p then skips past the first "}," in s1 as the base parse left it. If the
			// base parse fails or no "}," is found, p is left as it was.
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseLong(ref p, ref UniqID)) return false;
			if (!ParseBool(ref p, ref IsLock)) return false;
			return true;
		}
	}

	// ------------------登陆服务器---------------
	public class A2M_Login : ProtocolBase
	{
		public bool bAck;// 回复 或者 踢人
		public byte cServer;

		public A2M_Login()
		{
			ID = ProtocolID.A2M_Login;
		}

		public static A2M_Login Load(byte[] d)
		{
			A2M_Login p = new A2M_Login();
			p.Unpack(d);
			return p;
		}

		public static A2M_Login Load(string s)
		{
			A2M_Login p = new A2M_Login();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// Layout after the base members is one boolean then one byte, the order UnpackMembers
		/// reads them back in.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_boolean(bAck);
			p.Pack_byte(cServer);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			bAck = p.Get_boolean();
			cServer = p.Get_byte();
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			builder.Append(bAck ? "1," : "0,");
			// cServer is printed in hex, so a value of 10 becomes "a,"; with an empty base and
			// bAck true the whole text is "1,a,".
			builder.AppendFormat("{0:x}", this.cServer).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			if (p[0] == '{') {
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1)) {
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) {
						p = s1.Substring(i + 2);
					}
				}
			}
			// bAck is parsed before cServer to mirror DefaultToString; swapping these two lines
			// alone would misread every text this class writes.
			if (!ParseBool(ref p, ref bAck)) return false;
			if (!ParseByte(ref p, ref cServer)) return false;
			return true;
		}
	}

	/// <summary>
	/// Carries an account string, a version number and a nested ClientInfo. pAccount and ClientInfo
	/// start as an empty string and a new instance rather than null.
	/// </summary>
	public class C2A_Login : ProtocolBase
	{
		public string pAccount = string.Empty;
		public uint uVersion;
		public ClientInfo ClientInfo = new ClientInfo();

		public C2A_Login()
		{
			ID = ProtocolID.C2A_Login;
		}

		public static C2A_Login Load(byte[] d)
		{
			C2A_Login p = new C2A_Login();
			p.Unpack(d);
			return p;
		}

		public static C2A_Login Load(string s)
		{
			C2A_Login p = new C2A_Login();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(pAccount);
			p.Pack_uint32(uVersion);
			// ClientInfo is packed inline with the false flag, the same flag GetProtocolBase gets
			// in UnpackMembers, so both sides agree on the nested layout.
			p.PackProtocolBase(ClientInfo, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			pAccount = p.Get_string();
			uVersion = p.Get_uint32();
			// The unpacked ClientInfo replaces the instance made by the field initializer; it is
			// not filled in place.
			ClientInfo = p.GetProtocolBase<ClientInfo>(false);
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			builder.Append(pAccount).Append(',');
			// uVersion is written in hex, so version 16 appears as "10,".
			builder.AppendFormat("{0:x}", this.uVersion).Append(',');
			// A nested message is written through its own ToString between braces and then a
			// comma, so a ClientInfo text X appears as "{X},".
			builder.Append('{').Append(ClientInfo).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseString(ref p, ref pAccount)) return false;
			if (!ParseUInt(ref p, ref uVersion)) return false;
			// ParseProtocol takes ClientInfo as an out argument, so the field holds whatever the
			// call assigned, even when it returns false.
			if (!ParseProtocol(ref p, out ClientInfo)) return false;
			return true;
		}
	}

	/// <summary>
	/// Carries one 64-bit NowTime after the base members.
	/// </summary>
	public class C2M_LoginGetItem : ProtocolBase
	{
		public long NowTime;

		public C2M_LoginGetItem()
		{
			ID = ProtocolID.C2M_LoginGetItem;
		}

		public static C2M_LoginGetItem Load(byte[] d)
		{
			C2M_LoginGetItem p = new C2M_LoginGetItem();
			p.Unpack(d);
			return p;
		}

		public static C2M_LoginGetItem Load(string s)
		{
			C2M_LoginGetItem p = new C2M_LoginGetItem();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(NowTime);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			NowTime = p.Get_int64();
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// NowTime is written in hex, so 4096 becomes "1000,".
			builder.AppendFormat("{0:x}", this.NowTime).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseLong(ref p, ref NowTime)) return false;
			return true;
		}
	}

	/// <summary>
	/// Three boolean flags packed one after another after the base members.
	/// </summary>
	public class M2C_LoginGetItem : ProtocolBase
	{
		public bool m_AsynchronousTimeFlag;
		public bool m_LoginFlag;
		public bool m_AccumulationFlag;

		public M2C_LoginGetItem()
		{
			ID = ProtocolID.M2C_LoginGetItem;
		}

		public static M2C_LoginGetItem Load(byte[] d)
		{
			M2C_LoginGetItem p = new M2C_LoginGetItem();
			p.Unpack(d);
			return p;
		}

		public static M2C_LoginGetItem Load(string s)
		{
			M2C_LoginGetItem p = new M2C_LoginGetItem();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_boolean(m_AsynchronousTimeFlag);
			p.Pack_boolean(m_LoginFlag);
			p.Pack_boolean(m_AccumulationFlag);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			m_AsynchronousTimeFlag = p.Get_boolean();
			m_LoginFlag = p.Get_boolean();
			m_AccumulationFlag = p.Get_boolean();
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// With all three flags false and an empty base the text is "0,0,0,"; only the position
			// of each digit tells which flag it belongs to.
			builder.Append(m_AsynchronousTimeFlag ? "1," : "0,");
			builder.Append(m_LoginFlag ? "1," : "0,");
			builder.Append(m_AccumulationFlag ? "1," : "0,");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			// The flags are parsed in the order they are printed; if the second one fails, the
			// first keeps its new value and the third keeps its old one.
			if (!ParseBool(ref p, ref this.m_AsynchronousTimeFlag)) return false;
			if (!ParseBool(ref p, ref this.m_LoginFlag)) return false;
			if (!ParseBool(ref p, ref this.m_AccumulationFlag)) return false;
			return true;
		}
	}

	/// <summary>
	/// Wraps a single DB_MAP_SERVER record, packed inline after the base members.
	/// </summary>
	public class M2A_Login : ProtocolBase
	{
		public DB_MAP_SERVER ServerData = new DB_MAP_SERVER();

		public M2A_Login()
		{
			ID = ProtocolID.M2A_Login;
		}

		public static M2A_Login Load(byte[] d)
		{
			M2A_Login p = new M2A_Login();
			p.Unpack(d);
			return p;
		}

		public static M2A_Login Load(string s)
		{
			M2A_Login p = new M2A_Login();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackProtocolBase(ServerData, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			// ServerData is replaced by the unpacked instance rather than filled in place.
			ServerData = p.GetProtocolBase<DB_MAP_SERVER>(false);
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// The record's own text goes between braces and is ended with a comma, giving "{X},"
			// for a record text X.
			builder.Append('{').Append(ServerData).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseProtocol(ref p, out ServerData)) return false;
			return true;
		}
	}

	// 给客户端玩家的魔法CD时间
	public class M2C_MagicCoolDown : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array rather than null, so a freshly built message already holds an
		/// array to pack or print.
		/// </summary>
		public DB_COOLDOWN_DATA[] CDs = new DB_COOLDOWN_DATA[0];

		public M2C_MagicCoolDown()
		{
			ID = ProtocolID.M2C_MagicCoolDown;
		}

		public static M2C_MagicCoolDown Load(byte[] d)
		{
			M2C_MagicCoolDown p = new M2C_MagicCoolDown();
			p.Unpack(d);
			return p;
		}

		public static M2C_MagicCoolDown Load(string s)
		{
			M2C_MagicCoolDown p = new M2C_MagicCoolDown();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The whole array goes through PackArray; UnpackMembers reads it back with
			// GetArray_ProtocolBase as DB_COOLDOWN_DATA elements.
			p.PackArray(CDs);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			CDs = p.GetArray_ProtocolBase<DB_COOLDOWN_DATA>();
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// ArrayToString renders the whole array as one item, which then gets a single trailing
			// comma.
			builder.Append(ArrayToString(CDs)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			// ParseArray assigns CDs through out, so the field is replaced whenever this line is
			// reached, even if parsing fails.
			if (!ParseArray(ref p, out CDs)) return false;
			return true;
		}
	}

	// ------------------MapServer---------------
	public class M2C_MaintainServer : ProtocolBase
	{
		/// <summary>
		/// Has no fields of its own; its bytes and text hold only the optional ID and whatever
		/// ProtocolBase contributes.
		/// </summary>
		public M2C_MaintainServer()
		{
			ID = ProtocolID.M2C_MaintainServer;
		}

		public static M2C_MaintainServer Load(byte[] d)
		{
			M2C_MaintainServer p = new M2C_MaintainServer();
			p.Unpack(d);
			return p;
		}

		public static M2C_MaintainServer Load(string s)
		{
			M2C_MaintainServer p = new M2C_MaintainServer();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// The base call still writes the base members; this class adds nothing after them.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// Returns only the braced base text, or an empty string when the base text is empty.
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			// Returns true once the base part is handled, since there are no fields of its own to
			// parse.
			return true;
		}
	}

	// 玩家连到地图服务器
	public class A2M_MapLogin : ProtocolBase
	{
		/// <summary>
		/// Apart from ClientInfo and the empty partners array, the reference fields here start null
		/// until Unpack or Parse assigns them.
		/// </summary>
		public string EndPointID;
		public long login_id; // 玩家的 unqiID
		public PlayerDBData playerDBData;
		public DB_GROUP_DATA group;
		public DB_CLIENT_DATA[] partners = new DB_CLIENT_DATA[0];
		public DB_GUILD_DATA guild;
		public C2A_NotifyToken notify_token;
		public ClientInfo ClientInfo = new ClientInfo();

		public A2M_MapLogin()
		{
			ID = ProtocolID.A2M_MapLogin;
		}

		public static A2M_MapLogin Load(byte[] d)
		{
			A2M_MapLogin p = new A2M_MapLogin();
			p.Unpack(d);
			return p;
		}

		public static A2M_MapLogin Load(string s)
		{
			A2M_MapLogin p = new A2M_MapLogin();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// Wire order is EndPointID, login_id, playerDBData, notify_token, group, partners, guild,
		/// ClientInfo, which differs from the declaration order. UnpackMembers, DefaultToString and
		/// DefaultParse follow this wire order, and any change has to keep all four in step.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(EndPointID);
			p.Pack_int64(login_id);
			p.PackProtocolBase(playerDBData, false);
			p.PackProtocolBase(notify_token, false);
			p.PackProtocolBase(group, false);
			p.PackArray(partners);
			p.PackProtocolBase(guild, false);
			p.PackProtocolBase(ClientInfo, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			EndPointID = p.Get_string();
			login_id = p.Get_int64();
			playerDBData = p.GetProtocolBase<PlayerDBData>(false);
			notify_token = p.GetProtocolBase<C2A_NotifyToken>(false);
			group = p.GetProtocolBase<DB_GROUP_DATA>(false);
			partners = p.GetArray_ProtocolBase<DB_CLIENT_DATA>();
			guild = p.GetProtocolBase<DB_GUILD_DATA>(false);
			ClientInfo = p.GetProtocolBase<ClientInfo>(false);
		}

		public override string DefaultToString()
		{
			// After any braced base text, this writes eight items each ended by a comma: two plain
			// values, five braced records, and partners through ArrayToString, all in wire order.
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			builder.Append(EndPointID).Append(',');
			// login_id is written in hex, so 4660 appears as "1234,".
			builder.AppendFormat("{0:x}", this.login_id).Append(',');
			builder.Append('{').Append(playerDBData).Append("},");
			builder.Append('{').Append(notify_token).Append("},");
			builder.Append('{').Append(group).Append("},");
			builder.Append(ArrayToString(partners)).Append(',');
			builder.Append('{').Append(guild).Append("},");
			builder.Append('{').Append(ClientInfo).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		/// <summary>
		/// Stops at the first item that fails. Items before it keep their parsed values and later
		/// ones keep their old values, except that the item whose ParseProtocol or ParseArray call
		/// failed is still assigned, because those calls take it as out.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseString(ref p, ref EndPointID)) return false;
			if (!ParseLong(ref p, ref login_id)) return false;
			if (!ParseProtocol(ref p, out playerDBData)) return false;
			if (!ParseProtocol(ref p, out notify_token)) return false;
			if (!ParseProtocol(ref p, out group)) return false;
			if (!ParseArray(ref p, out partners)) return false;
			if (!ParseProtocol(ref p, out guild)) return false;
			if (!ParseProtocol(ref p, out ClientInfo)) return false;
			return true;
		}
	}

	public class C2M_MapLogin : ProtocolBase
	{
		public string pInviteID = string.Empty;// 邀请CD Key
		public string pVerifyToken = string.Empty;
		public long login_id; // 玩家的 unqiID
		public C2A_NotifyToken notify_token;
		/// <summary>
		/// ClientInfo has no initializer here, so it is null until Unpack or Parse assigns it.
		/// </summary>
		public ClientInfo ClientInfo;

		public C2M_MapLogin()
		{
			ID = ProtocolID.C2M_MapLogin;
		}

		public static C2M_MapLogin Load(byte[] d)
		{
			C2M_MapLogin p = new C2M_MapLogin();
			p.Unpack(d);
			return p;
		}

		public static C2M_MapLogin Load(string s)
		{
			C2M_MapLogin p = new C2M_MapLogin();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// login_id and notify_token are written before the two strings even though the strings are
		/// declared first; UnpackMembers, DefaultToString and DefaultParse use this same order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(login_id);
			p.PackProtocolBase(notify_token, false);
			p.Pack_string(pInviteID);
			p.Pack_string(pVerifyToken);
			p.PackProtocolBase(ClientInfo, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			login_id = p.Get_int64();
			notify_token = p.GetProtocolBase<C2A_NotifyToken>(false);
			pInviteID = p.Get_string();
			pVerifyToken = p.Get_string();
			ClientInfo = p.GetProtocolBase<ClientInfo>(false);
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			// With an empty base, a login_id of 26 starts the text as "1a,".
			builder.AppendFormat("{0:x}", this.login_id).Append(',');
			builder.Append('{').Append(notify_token).Append("},");
			builder.Append(pInviteID).Append(',');
			builder.Append(pVerifyToken).Append(',');
			builder.Append('{').Append(ClientInfo).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseLong(ref p, ref login_id)) return false;
			if (!ParseProtocol(ref p, out notify_token)) return false;
			if (!ParseString(ref p, ref pInviteID)) return false;
			if (!ParseString(ref p, ref pVerifyToken)) return false;
			if (!ParseProtocol(ref p, out ClientInfo)) return false;
			return true;
		}
	}

	/// <summary>
	/// Carries the endpoint, login_id, token and ClientInfo again, plus an Onlines count packed as
	/// a 32-bit unsigned value.
	/// </summary>
	public class M2A_MapLogin : ProtocolBase
	{
		public string EndPointID;
		public long login_id;
		public C2A_NotifyToken notify_token;
		public uint Onlines;
		public ClientInfo ClientInfo = new ClientInfo();

		public M2A_MapLogin()
		{
			ID = ProtocolID.M2A_MapLogin;
		}

		public static M2A_MapLogin Load(byte[] d)
		{
			M2A_MapLogin p = new M2A_MapLogin();
			p.Unpack(d);
			return p;
		}

		public static M2A_MapLogin Load(string s)
		{
			M2A_MapLogin p = new M2A_MapLogin();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)this.ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(EndPointID);
			p.Pack_int64(login_id);
			p.PackProtocolBase(notify_token, false);
			// Onlines sits between notify_token and ClientInfo both on the wire and in the text
			// form.
			p.Pack_uint32(Onlines);
			p.PackProtocolBase(ClientInfo, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)p.GetU32();
			}
			UnpackMembers(ref p);
			return p.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker p)
		{
			base.UnpackMembers(ref p);
			EndPointID = p.Get_string();
			login_id = p.Get_int64();
			notify_token = p.GetProtocolBase<C2A_NotifyToken>(false);
			Onlines = p.Get_uint32();
			ClientInfo = p.GetProtocolBase<ClientInfo>(false);
		}

		public override string DefaultToString()
		{
			StringBuilder builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0)
			{
				builder.Insert(0, '{').Append("},");
			}
			builder.Append(EndPointID).Append(',');
			builder.AppendFormat("{0:x}", this.login_id).Append(',');
			builder.Append('{').Append(notify_token).Append("},");
			// Onlines is also printed in hex, so 300 appears as "12c,".
			builder.AppendFormat("{0:x}", this.Onlines).Append(',');
			builder.Append('{').Append(ClientInfo).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string s1 = p.Substring(1);
				if (base.DefaultParse(ref s1))
				{
					int i = s1.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s1.Substring(i + 2);
					}
				}
			}
			if (!ParseString(ref p, ref EndPointID)) return false;
			if (!ParseLong(ref p, ref login_id)) return false;
			if (!ParseProtocol(ref p, out notify_token)) return false;
			// ParseUInt fills Onlines in place through ref, so a failure here leaves ClientInfo as
			// it was before this parse.
			if (!ParseUInt(ref p, ref Onlines)) return false;
			if (!ParseProtocol(ref p, out ClientInfo)) return false;
			return true;
		}
	}
}
