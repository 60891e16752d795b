/*
 * Defines guild message classes on ProtocolBase: guild data, level-up and join/leave sync, guild
 * logs and guild master change, each tagged in its constructor with its own ProtocolID. Every
 * class follows one pattern: DefaultPack optionally writes the ID as a U32, then PackMembers
 * writes the base members followed by the class's own fields, and DefaultUnpack with UnpackMembers
 * reads them back in the same order. DefaultToString and DefaultParse give a text form where the
 * base part is wrapped in braces, long fields appear as hex and nested records sit in their own
 * braces. The static Load overloads build a fresh instance from bytes or from text.
 */
using System;
namespace TELRELIN.Network.Protocols
{
	//---------------------------工会-------------------------------------------------//
	/// <summary>
	/// 获取工会信息 M服务器的回应
	/// </summary>
	public class M2C_GuildGet : ProtocolBase
	{
		//操作有效  DB_GUILD_APPLIED_DATA表存储申请加入公会的玩家数据
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_APPLIED_DATA Guild = new TELRELIN.Network.Protocols.Structure.DB_GUILD_APPLIED_DATA();
		/// <summary>
		/// Setting ID here lets DefaultPack write the matching tag when packID is true;
		/// DefaultUnpack overwrites ID only when unpackID is true.
		/// </summary>
		public M2C_GuildGet()
		{
			ID = ProtocolID.M2C_GuildGet;
		}
		/// <summary>
		/// Creates an empty instance and hands the bytes to the inherited Unpack, so Guild starts
		/// as a fresh record and is then replaced by whatever the unpacker returns.
		/// </summary>
		public static M2C_GuildGet Load(byte[] d)
		{
			M2C_GuildGet p = new M2C_GuildGet();
			p.Unpack(d);
			return p;
		}
		/// <summary>
		/// Text counterpart of the byte overload: the string goes to the inherited Parse, and any
		/// result from Parse is not used before the instance is returned.
		/// </summary>
		public static M2C_GuildGet Load(string s)
		{
			M2C_GuildGet p = new M2C_GuildGet();
			p.Parse(s);
			return p;
		}
		/// <summary>
		/// With packID true the buffer starts with the ID as a U32 ahead of the members. The reader
		/// must make the same choice in DefaultUnpack, or every later field is read from the wrong
		/// position.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			// Base members go first, then Guild. UnpackMembers reads in this same order, so a new
			// field must be added at the same position on both sides.
			base.PackMembers(ref p);
			p.PackProtocolBase(Guild, false);	//操作有效  DB_GUILD_APPLIED_DATA表存储申请加入公会的玩家数据
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			// Reads the tag only when asked, mirroring the packID choice made when the buffer was
			// written.
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			// Returns the unpacker's Index after the last member, so the caller can tell where
			// reading of this message stopped inside d.
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Replaces the default Guild instance with the record read back, using the same false
			// flag that PackMembers passes to PackProtocolBase.
			Guild = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_APPLIED_DATA>(false);	//操作有效  DB_GUILD_APPLIED_DATA表存储申请加入公会的玩家数据
		}
		public override string DefaultToString()
		{
			// The text starts from the base part. When that part is not empty it is wrapped, so
			// base text "x" becomes "{x}," before Guild is appended inside its own braces.
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			ss.Append('{').Append(Guild).Append("},");	//操作有效  DB_GUILD_APPLIED_DATA表存储申请加入公会的玩家数据
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text counts as success and leaves every field as it was.
			if (string.IsNullOrEmpty(p)) return true;
			// A leading brace marks a base section. base.DefaultParse reads the text after the
			// brace, and p moves to just past the first "}," only when that parse succeeds and the
			// marker is found; otherwise p keeps its value.
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// ParseProtocol assigns Guild through out, so the old instance is replaced even when
			// the call reports failure; false stops the parse.
			if(!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_GUILD_APPLIED_DATA>(ref p, out this.Guild )) return false;	//操作有效  DB_GUILD_APPLIED_DATA表存储申请加入公会的玩家数据
			return true;
		}
	}

	/// <summary>
	/// 工会升级和加入&离开同步 A服务器向M服务器请求
	/// </summary>
	public class A2M_GuildLevelUp : ProtocolBase
	{
		/// <summary>
		/// login_id always comes before Guild, in both the binary and the text form.
		/// </summary>
		public long login_id;
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA Guild = new TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA();
		/// <summary>
		/// Constructor only sets the tag; login_id starts at 0 and Guild at a new empty record.
		/// </summary>
		public A2M_GuildLevelUp()
		{
			ID = ProtocolID.A2M_GuildLevelUp;
		}
		public static A2M_GuildLevelUp Load(byte[] d)
		{
			A2M_GuildLevelUp p = new A2M_GuildLevelUp();
			p.Unpack(d);
			return p;
		}
		public static A2M_GuildLevelUp Load(string s)
		{
			A2M_GuildLevelUp p = new A2M_GuildLevelUp();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Order is base, login_id, then Guild; UnpackMembers and DefaultParse follow exactly
			// this order.
			p.Pack_int64(login_id);
			p.PackProtocolBase(Guild, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Must stay in step with PackMembers: the long is read before the nested record.
			login_id = u.Get_int64();
			Guild = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(false);
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// Longs are written as lowercase hex, so login_id 26 shows as "1a," and -1 as
			// "ffffffffffffffff,".
			ss.AppendFormat("{0:x}",login_id).Append(',');
			ss.Append('{').Append(Guild).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Fields are parsed in the order DefaultToString writes them; the first failure
			// returns false, and fields after it keep their earlier values.
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			if(!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(ref p, out this.Guild )) return false;
			return true;
		}
	}

	/// <summary>
	/// 工会升级和加入&离开同步  C服务器向M服务器请求
	/// </summary>
	public class C2M_GuildLevelUp : ProtocolBase
	{
		/// <summary>
		/// Only lGuildID is carried; unlike the A2M form there is no login_id and no guild record.
		/// </summary>
		public long lGuildID;
		public C2M_GuildLevelUp()
		{
			ID = ProtocolID.C2M_GuildLevelUp;
		}
		public static C2M_GuildLevelUp Load(byte[] d)
		{
			C2M_GuildLevelUp p = new C2M_GuildLevelUp();
			p.Unpack(d);
			return p;
		}
		public static C2M_GuildLevelUp Load(string s)
		{
			C2M_GuildLevelUp p = new C2M_GuildLevelUp();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The single long follows the base members.
			p.Pack_int64(lGuildID);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lGuildID = u.Get_int64();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// With an empty base part and lGuildID 255, the whole text is "ff,".
			ss.AppendFormat("{0:x}",lGuildID).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// p is passed by reference, so whatever ParseLong leaves in it is the text after this
			// field.
			if(!ProtocolBase.ParseLong(ref p,ref lGuildID)) return false;
			return true;
		}
	}

	/// <summary>
	/// 工会升级和加入&离开同步 M服务器向A服务器请求
	/// </summary>
	public class M2A_GuildLevelUp : ProtocolBase
	{
		/// <summary>
		/// login_id and lGuildID travel in this order on every path: pack, unpack, text and parse.
		/// </summary>
		public long login_id;
		public long lGuildID;
		public M2A_GuildLevelUp()
		{
			ID = ProtocolID.M2A_GuildLevelUp;
		}
		public static M2A_GuildLevelUp Load(byte[] d)
		{
			M2A_GuildLevelUp p = new M2A_GuildLevelUp();
			p.Unpack(d);
			return p;
		}
		public static M2A_GuildLevelUp Load(string s)
		{
			M2A_GuildLevelUp p = new M2A_GuildLevelUp();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Swapping these two writes without changing UnpackMembers and DefaultParse would
			// silently exchange the ids at the receiver.
			p.Pack_int64(login_id);
			p.Pack_int64(lGuildID);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			// Read second, matching the second Pack_int64 in PackMembers.
			lGuildID = u.Get_int64();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			ss.AppendFormat("{0:x}",login_id).Append(',');
			// With an empty base part, login_id 26 and lGuildID 255 give "1a,ff,".
			ss.AppendFormat("{0:x}",lGuildID).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// The two ParseLong calls run in the order the text was written; if the first fails,
			// lGuildID is not touched.
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			if(!ProtocolBase.ParseLong(ref p,ref lGuildID)) return false;
			return true;
		}
	}

	/// <summary>
	/// 工会升级和加入&离开同步 M服务器的回应
	/// </summary>
	public class M2C_GuildLevelUp : ProtocolBase
	{
		//操作有效 DB_GUILD_DATA是工会数据表
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA Guild = new TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA();
		/// <summary>
		/// Same layout as M2C_GuildGet, but the nested record is DB_GUILD_DATA instead of the
		/// applied-member record.
		/// </summary>
		public M2C_GuildLevelUp()
		{
			ID = ProtocolID.M2C_GuildLevelUp;
		}
		public static M2C_GuildLevelUp Load(byte[] d)
		{
			M2C_GuildLevelUp p = new M2C_GuildLevelUp();
			p.Unpack(d);
			return p;
		}
		public static M2C_GuildLevelUp Load(string s)
		{
			M2C_GuildLevelUp p = new M2C_GuildLevelUp();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Nested record packed with the false flag; UnpackMembers uses the same flag to read
			// it.
			p.PackProtocolBase(Guild, false);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// The unpacked record replaces the initial empty instance.
			Guild = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(false);
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// The record's own string is placed inside braces so DefaultParse can find where it
			// ends.
			ss.Append('{').Append(Guild).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Guild is assigned through out whether or not the parse succeeds.
			if(!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(ref p, out this.Guild)) return false;//操作有效 DB_GUILD_DATA是工会数据表
			return true;
		}
	}

	/// <summary>
	/// 工会日志A服务器向M服务器请求
	/// </summary>
	public class A2M_GuildLogGet : ProtocolBase
	{
		/// <summary>
		/// Sent ahead of the logs array on every path.
		/// </summary>
		public long login_id;
		//操作有效 TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG是工会日志数据表
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG[] logs = new TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG[0];
		/// <summary>
		/// logs starts as an empty array, not null, so a fresh instance can be packed or printed
		/// without setting it.
		/// </summary>
		public A2M_GuildLogGet()
		{
			ID = ProtocolID.A2M_GuildLogGet;
		}
		public static A2M_GuildLogGet Load(byte[] d)
		{
			A2M_GuildLogGet p = new A2M_GuildLogGet();
			p.Unpack(d);
			return p;
		}
		public static A2M_GuildLogGet Load(string s)
		{
			A2M_GuildLogGet p = new A2M_GuildLogGet();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(login_id);
			// PackArray gets logs as it is; on a fresh instance that is the empty initial array.
			p.PackArray(logs);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			// The array from GetArray_ProtocolBase replaces logs entirely; earlier entries are not
			// merged in.
			logs =u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			ss.AppendFormat("{0:x}",login_id).Append(',');
			// ArrayToString writes the whole array as one item followed by a comma, which
			// ParseArray reads back.
			ss.Append(ArrayToString(logs)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			// ParseArray assigns logs through out, so the previous array is replaced even when it
			// returns false.
			if(!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG>(ref p, out this.logs)) return false;	//操作有效 TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG是工会日志数据表
			return true;
		}
	}
	/// <summary>
	/// Carries one long, lLastLogId, after the base members; M2A_GuildLogGet sends the same field
	/// after a login_id.
	/// </summary>
	public class C2M_GuildLogGet : ProtocolBase
	{
		public long lLastLogId;	//工会最后记录的log的id
		public C2M_GuildLogGet()
		{
			ID = ProtocolID.C2M_GuildLogGet;
		}
		public static C2M_GuildLogGet Load(byte[] d)
		{
			C2M_GuildLogGet p = new C2M_GuildLogGet();
			p.Unpack(d);
			return p;
		}
		public static C2M_GuildLogGet Load(string s)
		{
			C2M_GuildLogGet p = new C2M_GuildLogGet();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Only field packed after the base members.
			p.Pack_int64(lLastLogId);	//工会最后记录的log的id
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lLastLogId = u.Get_int64();	//工会最后记录的log的id
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// A last log id of 0 is written as "0,".
			ss.AppendFormat("{0:x}",lLastLogId).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Empty input never reaches here, since DefaultParse already returned true.
			if(!ProtocolBase.ParseLong(ref p,ref lLastLogId)) return false;	//工会最后记录的log的id
			return true;
		}
	}

	/// <summary>
	/// 工会日志 M服务器向A服务器请求
	/// </summary>
	public class M2A_GuildLogGet : ProtocolBase
	{
		/// <summary>
		/// login_id precedes lLastLogId in every form.
		/// </summary>
		public long login_id;
		public long lLastLogId;	//工会最后记录的log的id
		public M2A_GuildLogGet()
		{
			ID = ProtocolID.M2A_GuildLogGet;
		}
		public static M2A_GuildLogGet Load(byte[] d)
		{
			M2A_GuildLogGet p = new M2A_GuildLogGet();
			p.Unpack(d);
			return p;
		}
		public static M2A_GuildLogGet Load(string s)
		{
			M2A_GuildLogGet p = new M2A_GuildLogGet();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Same order as M2A_GuildLevelUp: login_id first, then the second long.
			p.Pack_int64(login_id);
			p.Pack_int64(lLastLogId);	//工会最后记录的log的id
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			// Read after login_id, matching the pack order.
			lLastLogId = u.Get_int64();	//工会最后记录的log的id
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			ss.AppendFormat("{0:x}",login_id).Append(',');
			// With an empty base part, login_id 16 and lLastLogId 10 give "10,a,".
			ss.AppendFormat("{0:x}",lLastLogId).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			// Reached only if login_id parsed; otherwise lLastLogId keeps its earlier value.
			if(!ProtocolBase.ParseLong(ref p,ref lLastLogId)) return false;	//工会最后记录的log的id
			return true;
		}
	}

	/// <summary>
	/// 工会日志 M服务器的回应
	/// </summary>
	public class M2C_GuildLogGet : ProtocolBase
	{
		//操作有效 TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG是工会日志数据表
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG[] logs = new TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG[0];
		/// <summary>
		/// logs stays an empty array until UnpackMembers or DefaultParse replaces it.
		/// </summary>
		public M2C_GuildLogGet()
		{
			ID = ProtocolID.M2C_GuildLogGet;
		}
		public static M2C_GuildLogGet Load(byte[] d)
		{
			M2C_GuildLogGet p = new M2C_GuildLogGet();
			p.Unpack(d);
			return p;
		}
		public static M2C_GuildLogGet Load(string s)
		{
			M2C_GuildLogGet p = new M2C_GuildLogGet();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The array is the only field after the base members.
			p.PackArray(logs);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// The unpacked array becomes the new logs; a fresh instance's empty array is dropped.
			logs =u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// An empty array is still written, followed by a comma, so the text always has this
			// item.
			ss.Append(ArrayToString(logs)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Last and only field; success here means the whole message parsed.
			if(!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG>(ref p, out this.logs)) return false;	//操作有效 TELRELIN.Network.Protocols.Structure.DB_GUILD_LOG是工会日志数据表
			return true;
		}
	}

	/// <summary>
	/// 工会修改会长 A服务器向M服务器请求
	/// </summary>
	public class A2M_GuildMasterChange : ProtocolBase
	{
		/// <summary>
		/// login_id comes before member_id in every form.
		/// </summary>
		public long login_id;
		public long member_id;	// 新会长的id
		public A2M_GuildMasterChange()
		{
			ID = ProtocolID.A2M_GuildMasterChange;
		}
		public static A2M_GuildMasterChange Load(byte[] d)
		{
			A2M_GuildMasterChange p = new A2M_GuildMasterChange();
			p.Unpack(d);
			return p;
		}
		public static A2M_GuildMasterChange Load(string s)
		{
			A2M_GuildMasterChange p = new A2M_GuildMasterChange();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Order is base, login_id, member_id; all other methods of this class follow it.
			p.Pack_int64(login_id);
			p.Pack_int64(member_id);	// 新会长的id
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Read order matches PackMembers exactly.
			login_id = u.Get_int64();
			member_id = u.Get_int64();	// 新会长的id
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// Both ids are printed as hex: login_id 1 and member_id 42 give "1,2a,".
			ss.AppendFormat("{0:x}",login_id).Append(',');
			ss.AppendFormat("{0:x}",member_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// If login_id fails to parse, member_id is not attempted.
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			if(!ProtocolBase.ParseLong(ref p,ref member_id)) return false;	// 新会长的id
			return true;
		}
	}

	/// <summary>
	/// 工会修改会长 C服务器向M服务器请求
	/// </summary>
	public class C2M_GuildMasterChange : ProtocolBase
	{
		/// <summary>
		/// member_id is the only field; the A2M and M2A forms carry login_id ahead of it.
		/// </summary>
		public long member_id;
		public C2M_GuildMasterChange()
		{
			ID = ProtocolID.C2M_GuildMasterChange;
		}
		public static C2M_GuildMasterChange Load(byte[] d)
		{
			C2M_GuildMasterChange p = new C2M_GuildMasterChange();
			p.Unpack(d);
			return p;
		}
		public static C2M_GuildMasterChange Load(string s)
		{
			C2M_GuildMasterChange p = new C2M_GuildMasterChange();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Single long after the base members.
			p.Pack_int64(member_id);	//血族成员
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			member_id = u.Get_int64();	//血族成员
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// Prints member_id alone in hex, e.g. 42 as "2a,".
			ss.AppendFormat("{0:x}",member_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Only field to parse, so its result decides the whole outcome.
			if(!ProtocolBase.ParseLong(ref p,ref member_id)) return false;	//血族成员
			return true;
		}
	}

	/// <summary>
	/// 工会修改会长 M服务器向A服务器请求
	/// </summary>
	public class M2A_GuildMasterChange : ProtocolBase
	{
		/// <summary>
		/// Same two fields in the same order as A2M_GuildMasterChange.
		/// </summary>
		public long login_id;
		public long member_id;	// 新会长的id
		public M2A_GuildMasterChange()
		{
			ID = ProtocolID.M2A_GuildMasterChange;
		}
		public static M2A_GuildMasterChange Load(byte[] d)
		{
			M2A_GuildMasterChange p = new M2A_GuildMasterChange();
			p.Unpack(d);
			return p;
		}
		public static M2A_GuildMasterChange Load(string s)
		{
			M2A_GuildMasterChange p = new M2A_GuildMasterChange();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// login_id first, then member_id; receivers must read in this order.
			p.Pack_int64(login_id);
			p.Pack_int64(member_id);	// 新会长的id
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			// Second long, matching the pack order.
			member_id = u.Get_int64();	// 新会长的id
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// With an empty base part, login_id 3 and member_id 255 give "3,ff,".
			ss.AppendFormat("{0:x}",login_id).Append(',');
			ss.AppendFormat("{0:x}",member_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Parsing follows the text order; the first failure returns false.
			if(!ProtocolBase.ParseLong(ref p,ref login_id)) return false;
			if(!ProtocolBase.ParseLong(ref p,ref member_id)) return false;	// 新会长的id
			return true;
		}
	}

	/// <summary>
	/// 工会修改会长 M服务器的回应
	/// </summary>
	public class M2C_GuildMasterChange : ProtocolBase
	{
		/// <summary>
		/// Only member_id is carried back, with no login_id.
		/// </summary>
		public long member_id;	// 新会长的id
		public M2C_GuildMasterChange()
		{
			ID = ProtocolID.M2C_GuildMasterChange;
		}
		public static M2C_GuildMasterChange Load(byte[] d)
		{
			M2C_GuildMasterChange p = new M2C_GuildMasterChange();
			p.Unpack(d);
			return p;
		}
		public static M2C_GuildMasterChange Load(string s)
		{
			M2C_GuildMasterChange p = new M2C_GuildMasterChange();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker bp = new BinaryPacker();
			if (packID) bp.PackU32((uint)ID);
			PackMembers(ref bp);
			return bp.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Single long after the base members, the same layout as C2M_GuildMasterChange.
			p.Pack_int64(member_id);	// 新会长的id
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker bup = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)bup.GetU32();
			UnpackMembers(ref bup);
			return bup.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			member_id = u.Get_int64();	// 新会长的id
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder ss = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if(ss.Length>0) ss.Insert(0,'{').Append("},");
			// An empty base part yields only the hex id, e.g. "2a,".
			ss.AppendFormat("{0:x}",member_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ss);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if(p[0]=='{')
			{
				string sClassStr=p.Substring(1);
				if(base.DefaultParse(ref sClassStr))
				{
					int nEndIndex=sClassStr.IndexOf("},", StringComparison.Ordinal);
					if(nEndIndex>=0) p=sClassStr.Substring(nEndIndex+2);
				}
			}
			// Success here completes the parse for this class.
			if(!ProtocolBase.ParseLong(ref p,ref member_id)) return false;	// 新会长的id
			return true;
		}
	}

}
