/*
 * Defines eight message classes, all derived from ProtocolBase, for changing a job, changing map
 * or map server, and returning to player selection. Each class follows the same pattern. The
 * constructor stamps its ProtocolID, and two static Load factories build an instance from bytes or
 * from text. A pair of binary and text codecs read and write the base members first and then the
 * class's own fields in one fixed order. Neither form carries field names or tags, so each writer
 * must list fields in exactly the order its reader consumes them.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	#region C2M_ChangeJob
	/// <summary>
	/// Message carrying a single job byte; after any ID, its binary body is the base members
	/// followed by that one byte.
	/// </summary>
	public class C2M_ChangeJob : ProtocolBase
	{
		public byte	job	; // 해업곕直

		public C2M_ChangeJob()
		{
			// DefaultPack writes this ID when packID is true, and DefaultUnpack overwrites it when
			// unpackID is true.
			ID = ProtocolID.C2M_ChangeJob;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_C2M_ChangeJob뚠진
		/// </summary>
		public static C2M_ChangeJob Load(byte[] d)
		{
			// Fills a fresh instance through the inherited Unpack and returns it; the caller gets
			// no byte count or success flag from this factory.
			C2M_ChangeJob p = new C2M_ChangeJob();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_C2M_ChangeJob뚠진
		/// </summary>
		public static C2M_ChangeJob Load(string s)
		{
			// Text counterpart of the byte factory; it returns the instance and does not pass on
			// any result from Parse.
			C2M_ChangeJob p = new C2M_ChangeJob();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        /// <summary>
        /// Writes the optional 32-bit ID first, then the members. A buffer packed with packID false
        /// must be read with unpackID false, or the first four bytes of the body would be taken as
        /// the ID.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		/// <summary>
		/// The base class's members go first and job last; UnpackMembers reads them in the same
		/// order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_byte(this.job);
		}

        /// <summary>
        /// Returns the unpacker's index after the last field, which tells the caller how far into d
        /// this message reached.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.job = u.Get_byte();
		}

		/// <summary>
		/// Text form is the base class's text, if not empty, wrapped as '{...},', then job in
		/// lower-case hex with a trailing comma; for example, job 26 with an empty base text gives
		/// "1a,".
		/// </summary>
		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			// Braces are added only when the base wrote something, so an empty base leaves no
			// '{},' prefix for DefaultParse to skip.
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			sbpt.AppendFormat("{0:x}", this.job).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			// An empty or null string counts as success and leaves every field as it was.
			if (string.IsNullOrEmpty(p)) return true;

			// A leading '{' marks the base section: the base parses the text after it. Then p
			// moves past the first '},' found in substr as it stands after the base call, so the
			// message's own fields start at p's new beginning.
			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						// If job cannot be parsed, the whole parse returns false.
						if (!ParseByte(ref p, ref this.job)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{
	#region M2C_ChangeJob
	/// <summary>
	/// Message whose body is two nested protocol objects, an M2C_Stop followed by an M2C_Outlook.
	/// </summary>
	public class M2C_ChangeJob : ProtocolBase
	{
		public const int STUN = 1000;

		public M2C_Stop	stop	; // 膠轟
		public M2C_Outlook	outlook	; // 官친

		public M2C_ChangeJob()
		{
			ID = ProtocolID.M2C_ChangeJob;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_M2C_ChangeJob뚠진
		/// </summary>
		public static M2C_ChangeJob Load(byte[] d)
		{
			M2C_ChangeJob p = new M2C_ChangeJob();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_M2C_ChangeJob뚠진
		/// </summary>
		public static M2C_ChangeJob Load(string s)
		{
			M2C_ChangeJob p = new M2C_ChangeJob();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The false argument is mirrored by GetProtocolBase in UnpackMembers; the two must
			// stay equal for the nested bytes to line up.
			p.PackProtocolBase(this.stop, false);
			p.PackProtocolBase(this.outlook, false);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Each field is replaced by the reference read from the stream, in the same order stop
			// then outlook as they were packed.
			this.stop = u.GetProtocolBase<M2C_Stop>(false);
			this.outlook = u.GetProtocolBase<M2C_Outlook>(false);
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// Each nested object is wrapped in braces with a trailing comma; a null field appends
			// nothing and yields "{},".
			sbpt.Append('{').Append(this.stop).Append("},");
			sbpt.Append('{').Append(this.outlook).Append("},");

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
			// Nested objects are parsed in the order they were written; if stop fails, false is
			// returned at once and outlook is not parsed.
			if (!ParseProtocol<M2C_Stop>(ref p, out this.stop)) return false;
			if (!ParseProtocol<M2C_Outlook>(ref p, out this.outlook)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{

	#region A2M_ChangeMap
	/// <summary>
	/// Message with login_id, an ip string, a port and NextMapID, kept in that order in both the
	/// binary and text forms.
	/// </summary>
	public class A2M_ChangeMap : ProtocolBase
	{
		public long	login_id	; // 제굶빈륩ID
		/// <summary>
		/// Starts as an empty string rather than null, so a freshly built message already has a
		/// string for Pack_string and for the text form.
		/// </summary>
		public string	ip	= string.Empty; // IP
		public ushort	port	; // 똥왯
		public uint	NextMapID	; // 뎠품뒈暠ID

		public A2M_ChangeMap()
		{
			ID = ProtocolID.A2M_ChangeMap;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_A2M_ChangeMap뚠진
		/// </summary>
		public static A2M_ChangeMap Load(byte[] d)
		{
			A2M_ChangeMap p = new A2M_ChangeMap();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_A2M_ChangeMap뚠진
		/// </summary>
		public static A2M_ChangeMap Load(string s)
		{
			A2M_ChangeMap p = new A2M_ChangeMap();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Field order here is the wire layout: login_id, the ip string, port, then NextMapID;
			// UnpackMembers must read in the same sequence.
			p.Pack_int64(this.login_id);
			p.Pack_string(this.ip);
			p.Pack_uint16(this.port);
			p.Pack_uint32(this.NextMapID);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Reads back in the packing order; reading ip before login_id would misplace every
			// later value.
			this.login_id = u.Get_int64();
			this.ip = u.Get_string();
			this.port = u.Get_uint16();
			this.NextMapID = u.Get_uint32();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// For login_id 255, ip "gate", port 8080 and NextMapID 3, this writes
			// "ff,gate,1f90,3,". A negative login_id prints as its 16-digit two's-complement hex,
			// so -1 becomes ffffffffffffffff.
			sbpt.AppendFormat("{0:x}", this.login_id).Append(',');
			// ip is appended as is, not in hex like the numeric fields.
			sbpt.Append(this.ip).Append(',');
			sbpt.AppendFormat("{0:x}", this.port).Append(',');
			sbpt.AppendFormat("{0:x}", this.NextMapID).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						// The parsers run in the order DefaultToString wrote the fields; the first
						// that returns false ends the parse with false and leaves later fields as
						// they were.
						if (!ParseLong(ref p, ref this.login_id)) return false;
						if (!ParseString(ref p, ref this.ip)) return false;
						if (!ParseUShort(ref p, ref this.port)) return false;
						if (!ParseUInt(ref p, ref this.NextMapID)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{

	#region M2A_ChangeMap
	/// <summary>
	/// Message holding login_id, MapServerID, uStage, tag, a nested PlayerDBData, save_flag and an
	/// array of DB_ITEM_DATA, in that order on the wire and in text.
	/// </summary>
	public class M2A_ChangeMap : ProtocolBase
	{
		public long	login_id	; // 제굶빈륩ID
		public uint	MapServerID	; // 뒈暠멩륩ID
		public uint	uStage	; 
		public byte	tag	; 
		public PlayerDBData		playerDBData	= null; //  PlayerDBData
		public uint	save_flag	; 
		/// <summary>
		/// items starts as an empty array, so an untouched message still hands an array to
		/// PackArray and ArrayToString.
		/// </summary>
		public DB_ITEM_DATA[]		items	= new DB_ITEM_DATA[0]; // Items

		public M2A_ChangeMap()
		{
			ID = ProtocolID.M2A_ChangeMap;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_M2A_ChangeMap뚠진
		/// </summary>
		public static M2A_ChangeMap Load(byte[] d)
		{
			M2A_ChangeMap p = new M2A_ChangeMap();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_M2A_ChangeMap뚠진
		/// </summary>
		public static M2A_ChangeMap Load(string s)
		{
			M2A_ChangeMap p = new M2A_ChangeMap();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.login_id);
			p.Pack_uint32(this.MapServerID);
			p.Pack_uint32(this.uStage);
			p.Pack_byte(this.tag);
			// playerDBData is nested with the same false flag that GetProtocolBase uses on the
			// read side, and save_flag follows it, so the nested object's encoded size decides
			// where save_flag begins.
			p.PackProtocolBase(this.playerDBData, false);
			p.Pack_uint32(this.save_flag);
			// The item array comes last in the body.
			p.PackArray(this.items);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.login_id = u.Get_int64();
			this.MapServerID = u.Get_uint32();
			this.uStage = u.Get_uint32();
			this.tag = u.Get_byte();
			this.playerDBData = u.GetProtocolBase<PlayerDBData>(false);
			this.save_flag = u.Get_uint32();
			// items is replaced by the array read from the stream, not merged into the existing
			// one.
			this.items = u.GetArray_ProtocolBase<DB_ITEM_DATA>();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			sbpt.AppendFormat("{0:x}", this.login_id).Append(',');
			sbpt.AppendFormat("{0:x}", this.MapServerID).Append(',');
			sbpt.AppendFormat("{0:x}", this.uStage).Append(',');
			sbpt.AppendFormat("{0:x}", this.tag).Append(',');
			// A null playerDBData still writes "{},", which keeps save_flag and items after it in
			// the text.
			sbpt.Append('{').Append(this.playerDBData).Append("},");
			sbpt.AppendFormat("{0:x}", this.save_flag).Append(',');
			// The array's text comes from ArrayToString and gets its own trailing comma.
			sbpt.Append(ArrayToString(this.items)).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						if (!ParseLong(ref p, ref this.login_id)) return false;
						if (!ParseUInt(ref p, ref this.MapServerID)) return false;
						if (!ParseUInt(ref p, ref this.uStage)) return false;
						if (!ParseByte(ref p, ref this.tag)) return false;
			// The nested and array fields are out parameters, so ParseProtocol and ParseArray
			// assign them on every normal return, even one that reports false.
			if (!ParseProtocol<PlayerDBData>(ref p, out this.playerDBData)) return false;
						if (!ParseUInt(ref p, ref this.save_flag)) return false;
			if (!ParseArray<DB_ITEM_DATA>(ref p, out this.items)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{

	#region C2M_ChangeMapServer
	/// <summary>
	/// Message carrying only a MapServerID as an unsigned 32-bit value.
	/// </summary>
	public class C2M_ChangeMapServer : ProtocolBase
	{
		public uint	MapServerID	; // 뒈暠멩륩ID

		public C2M_ChangeMapServer()
		{
			ID = ProtocolID.C2M_ChangeMapServer;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_C2M_ChangeMapServer뚠진
		/// </summary>
		public static C2M_ChangeMapServer Load(byte[] d)
		{
			C2M_ChangeMapServer p = new C2M_ChangeMapServer();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_C2M_ChangeMapServer뚠진
		/// </summary>
		public static C2M_ChangeMapServer Load(string s)
		{
			C2M_ChangeMapServer p = new C2M_ChangeMapServer();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// MapServerID is the only field after the base members, so UnpackMembers reads exactly
			// one value here.
			p.Pack_uint32(this.MapServerID);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.MapServerID = u.Get_uint32();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// Example: MapServerID 4096 is written as "1000,".
			sbpt.AppendFormat("{0:x}", this.MapServerID).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						if (!ParseUInt(ref p, ref this.MapServerID)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{

	#region A2M_ChangeMapToSelectPlayer
	/// <summary>
	/// Message whose body is one nested DB_CLIENT_DATA; C2M_ChangeMapToSelectPlayer below has the
	/// same layout.
	/// </summary>
	public class A2M_ChangeMapToSelectPlayer : ProtocolBase
	{
		public DB_CLIENT_DATA		player	= null; //  로뎅貫鑒앴

		public A2M_ChangeMapToSelectPlayer()
		{
			ID = ProtocolID.A2M_ChangeMapToSelectPlayer;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_A2M_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static A2M_ChangeMapToSelectPlayer Load(byte[] d)
		{
			A2M_ChangeMapToSelectPlayer p = new A2M_ChangeMapToSelectPlayer();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string單竟괺횅럿쀼돨MSG_A2M_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static A2M_ChangeMapToSelectPlayer Load(string s)
		{
			A2M_ChangeMapToSelectPlayer p = new A2M_ChangeMapToSelectPlayer();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackProtocolBase(this.player, false);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// player is replaced by the DB_CLIENT_DATA read with the same false flag used when
			// packing.
			this.player = u.GetProtocolBase<DB_CLIENT_DATA>(false);
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// A null player gives "{}," in the text form.
			sbpt.Append('{').Append(this.player).Append("},");

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
			if (!ParseProtocol<DB_CLIENT_DATA>(ref p, out this.player)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols

{

	#region C2M_ChangeMapToSelectPlayer
	/// <summary>
	/// Same body as A2M_ChangeMapToSelectPlayer; only the ProtocolID set in the constructor
	/// differs, so bytes packed without the ID cannot show which of the two produced them.
	/// </summary>
	public class C2M_ChangeMapToSelectPlayer : ProtocolBase
	{
		public DB_CLIENT_DATA		player	= null;

		public C2M_ChangeMapToSelectPlayer()
		{
			ID = ProtocolID.C2M_ChangeMapToSelectPlayer;
		}

		/// <summary>
		/// bytes單竟괺횅럿쀼돨MSG_C2M_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static C2M_ChangeMapToSelectPlayer Load(byte[] d)
		{
			C2M_ChangeMapToSelectPlayer p = new C2M_ChangeMapToSelectPlayer();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string단竟괺횅럿쀼돨MSG_C2M_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static C2M_ChangeMapToSelectPlayer Load(string s)
		{
			C2M_ChangeMapToSelectPlayer p = new C2M_ChangeMapToSelectPlayer();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackProtocolBase(this.player, false);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.player = u.GetProtocolBase<DB_CLIENT_DATA>(false);
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			sbpt.Append('{').Append(this.player).Append("},");

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
			// player is an out parameter, so it is assigned whether this parse succeeds or fails.
			if (!ParseProtocol<DB_CLIENT_DATA>(ref p, out this.player)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}

namespace TELRELIN.Network.Protocols
{
	#region M2A_ChangeMapToSelectPlayer
	/// <summary>
	/// Message carrying only login_id.
	/// </summary>
	public class M2A_ChangeMapToSelectPlayer : ProtocolBase
	{
		public long	login_id	; // 제굶빈륩ID

		public M2A_ChangeMapToSelectPlayer()
		{
			ID = ProtocolID.M2A_ChangeMapToSelectPlayer;
		}

		/// <summary>
		/// bytes단竟괺횅럿쀼돨MSG_M2A_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static M2A_ChangeMapToSelectPlayer Load(byte[] d)
		{
			M2A_ChangeMapToSelectPlayer p = new M2A_ChangeMapToSelectPlayer();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string단竟괺횅럿쀼돨MSG_M2A_ChangeMapToSelectPlayer뚠진
		/// </summary>
		public static M2A_ChangeMapToSelectPlayer Load(string s)
		{
			M2A_ChangeMapToSelectPlayer p = new M2A_ChangeMapToSelectPlayer();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// login_id is the whole body after the base members.
			p.Pack_int64(this.login_id);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.login_id = u.Get_int64();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// login_id prints as hex; for example, 4660 becomes "1234,".
			sbpt.AppendFormat("{0:x}", this.login_id).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						// The only field; if it fails to parse, the whole message parse fails.
						if (!ParseLong(ref p, ref this.login_id)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}
