/*
 * Defines message classes that derive from ProtocolBase (M2C_Monster derives from M2C_Char), each
 * of which can be turned into a compact binary form and a comma-separated text form and read back
 * from either. Every class follows the same pattern. The constructor stamps its ProtocolID, and
 * DefaultPack and DefaultUnpack wrap a BinaryPacker or BinaryUnpacker and hand it to PackMembers
 * and UnpackMembers. DefaultToString and DefaultParse do the same job for text. In all four member
 * routines the base class goes first, then the class's own fields in one fixed order. That order
 * is the contract: the binary and text writers and readers of a class must list fields the same
 * way, or every later field is read from the wrong place.
 */
namespace TELRELIN.Network.Protocols
{
	#region M2C_MapLogin
	/// <summary>
	/// 地图登录
	/// </summary>
	public class M2C_MapLogin : ProtocolBase
	{
		/// <summary>
		/// Written immediately after the base members; in text form it appears as 1 or 0.
		/// </summary>
		public bool is_succeeded;
		/// <summary>
		/// Starts as an empty array rather than null, so a newly built message has a zero-length
		/// partner list until filled; UnpackMembers and DefaultParse replace it with a new array.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[] partners = new TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[0];
		public TELRELIN.Network.Protocols.Structure.FunctionSwitch FunctionSwitch;
		public M2C_SelfData SelfData;
		public TELRELIN.Network.Protocols.Structure.DB_GROUP_DATA group;
		public TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA guild;
		/// <summary>
		/// Stamps the message ID, which DefaultPack writes as a 32-bit prefix when packID is true.
		/// </summary>
		public M2C_MapLogin()
		{
			this.ID = ProtocolID.M2C_MapLogin;
		}
		/// <summary>
		/// Creates an instance and fills it from binary data through the inherited Unpack.
		/// </summary>
		static public M2C_MapLogin Load(byte[] d)
		{
			var obj = new M2C_MapLogin();
			obj.Unpack(d);
			return obj;
		}
		/// <summary>
		/// Text counterpart of the byte overload, filling the new instance through the inherited
		/// Parse.
		/// </summary>
		static public M2C_MapLogin Load(string s)
		{
			var obj = new M2C_MapLogin();
			obj.Parse(s);
			return obj;
		}
		/// <summary>
		/// The optional ID goes in front of everything, so a buffer packed with packID true must be
		/// read with unpackID true, and likewise for false.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Base members go first, then own fields. The wire order here (FunctionSwitch, SelfData,
		/// group, partners, guild) is not the declaration order. UnpackMembers, DefaultToString and
		/// DefaultParse all use this same wire order, and a new field must go in at the same
		/// position in all four.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_boolean(this.is_succeeded);
			p.PackProtocolBase(this.FunctionSwitch, false);
			p.PackProtocolBase(this.SelfData, false);
			p.PackProtocolBase(this.group, false);
			p.PackArray(this.partners);
			p.PackProtocolBase(this.guild, false);
		}
		/// <summary>
		/// Mirrors DefaultPack: when unpackID is true, the leading 32 bits overwrite ID. Returns
		/// the unpacker's Index after the last field, which is the read position reached in d.
		/// </summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		/// <summary>
		/// Must read exactly what PackMembers wrote, type for type and in the same order; partners
		/// is read as an array of nested DB_CLIENT_DATA messages.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.is_succeeded = u.Get_boolean();
			this.FunctionSwitch = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.FunctionSwitch>(false);
			this.SelfData = u.GetProtocolBase<M2C_SelfData>(false);
			this.group = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GROUP_DATA>(false);
			this.partners = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
			this.guild = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(false);
		}
		/// <summary>
		/// Text layout is the base text, if any, wrapped as "{...},", then each field followed by a
		/// comma. For example, with empty base text and is_succeeded true, the output begins "1,{"
		/// followed by FunctionSwitch's own text and "},". The builder comes from
		/// ProtocolStringBuilderCache and goes back through GetStringAndRelease, which also
		/// produces the result.
		/// </summary>
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			// Only non-empty base text is wrapped, so a base that writes nothing adds no prefix.
			// Base text "7," becomes "{7,},".
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			// Booleans are written as 1 or 0, not as True or False.
			sb.Append(this.is_succeeded ? "1," : "0,");
			{
				// StringBuilder appends nothing for a null object, so a null nested message
				// appears as "{}".
				sb.Append('{').Append(this.FunctionSwitch).Append("},");
			}
			{
				sb.Append('{').Append(this.SelfData).Append("},");
			}
			{
				sb.Append('{').Append(this.group).Append("},");
			}
			{
				// The array's text comes wholly from ArrayToString; only the separating comma is
				// added here.
				sb.Append(ProtocolBase.ArrayToString(this.partners)).Append(',');
			}
			{
				sb.Append('{').Append(this.guild).Append("},");
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		/// <summary>
		/// Each Parse helper receives p by ref, so the fields are read in sequence from the front
		/// of the string. The method returns false at the first field that fails, leaving earlier
		/// fields already assigned. A null or empty string counts as success and changes nothing,
		/// so the constructor defaults remain.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			// A leading brace marks the wrapped base text that DefaultToString writes; without it,
			// base parsing is skipped and the first field is read straight away.
			if (p[0] == '{')
			{
				// The base parser works on a copy that starts after the brace, so p moves only if
				// that parse succeeds; on failure p keeps its brace and the field readers start
				// there.
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					// The first "}," after the brace is taken as the end of the base section, and
					// p is moved past it: "{7,},1,..." leaves "1,...". If no "}," is found, p
					// stays as it was.
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			// Fields are read in the order DefaultToString wrote them; the out parameters below
			// replace the nested objects and the partner array outright.
			if (!ProtocolBase.ParseBool(ref p, ref this.is_succeeded)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.FunctionSwitch>(ref p, out this.FunctionSwitch)) return false;
			if (!ProtocolBase.ParseProtocol<M2C_SelfData>(ref p, out this.SelfData)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_GROUP_DATA>(ref p, out this.group)) return false;
			if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>(ref p, out this.partners)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA>(ref p, out this.guild)) return false;
			return true;
		}
	}
	#endregion
	#region M2C_Miss
	/// <summary>
	/// 消失
	/// </summary>
	public class M2C_Miss : ProtocolBase
	{
		public long target;
		/// <summary>
		/// Kept as a raw byte because that is what is packed and printed; the Reason property gives
		/// the typed view.
		/// </summary>
		public byte reason;
		public M2C_Miss()
		{
			this.ID = ProtocolID.M2C_Miss;
		}
		static public M2C_Miss Load(byte[] d)
		{
			var obj = new M2C_Miss();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_Miss Load(string s)
		{
			var obj = new M2C_Miss();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Fixed layout after the base members: an 8-byte int64 followed by a single byte.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.target);
			p.Pack_byte(this.reason);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.target = u.Get_int64();
			this.reason = u.Get_byte();
		}
		/// <summary>
		/// Integers are written in lowercase hex with no prefix, so target 255 and reason 3 with
		/// empty base text give "ff,3,". A negative long prints its two's-complement form, so -1
		/// becomes "ffffffffffffffff".
		/// </summary>
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				sb.AppendFormat("{0:x}", this.target).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.reason).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			// Reads target and then reason, matching the order DefaultToString writes them.
			if (!ProtocolBase.ParseLong(ref p, ref this.target)) return false;
			if (!ProtocolBase.ParseByte(ref p, ref this.reason)) return false;
			return true;
		}
		/// <summary>
		/// Casts between the stored byte and M2C_MissReason; a byte with no named member still
		/// reads back as its numeric value.
		/// </summary>
		public M2C_MissReason Reason
		{
			get { return (M2C_MissReason)this.reason; }
			set { this.reason = (byte)value; }
		}
	}
	#endregion
	#region M2C_MobilityAcc
	/// <summary>
	/// 加速移动
	/// </summary>
	public class M2C_MobilityAcc : ProtocolBase
	{
		public long id;
		/// <summary>
		/// Sent as a 16-bit signed integer, so it holds -32768 to 32767; the same applies to stun.
		/// </summary>
		public short msec;
		public TELRELIN.Network.Protocols.Structure.Vector from;
		public TELRELIN.Network.Protocols.Structure.Vector to;
		/// <summary>
		/// Packed as a 4-byte single-precision float.
		/// </summary>
		public float power;
		public short stun;
		public M2C_MobilityAcc()
		{
			this.ID = ProtocolID.M2C_MobilityAcc;
		}
		static public M2C_MobilityAcc Load(byte[] d)
		{
			var obj = new M2C_MobilityAcc();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_MobilityAcc Load(string s)
		{
			var obj = new M2C_MobilityAcc();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Layout after the base: int64 id, int16 msec, nested from and to Vectors, float power,
		/// int16 stun. UnpackMembers must read the same sequence.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.id);
			p.Pack_int16(this.msec);
			p.PackProtocolBase(this.from, false);
			p.PackProtocolBase(this.to, false);
			p.Pack_single(this.power);
			p.Pack_int16(this.stun);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.id = u.Get_int64();
			this.msec = u.Get_int16();
			this.from = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.Vector>(false);
			this.to = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.Vector>(false);
			this.power = u.Get_single();
			this.stun = u.Get_int16();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				// Each short is hex-formatted at its own 16-bit width, so msec 300 gives "12c,"
				// and -1 gives "ffff,".
				sb.AppendFormat("{0:x}", this.id).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.msec).Append(',');
			}
			{
				sb.Append('{').Append(this.from).Append("},");
			}
			{
				sb.Append('{').Append(this.to).Append("},");
			}
			{
				// The float goes through StringBuilder's default formatting, not hex, so its
				// decimal separator follows the current culture.
				sb.Append(this.power).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.stun).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref this.id)) return false;
			if (!ProtocolBase.ParseShort(ref p, ref this.msec)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.Vector>(ref p, out this.from)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.Vector>(ref p, out this.to)) return false;
			// power is read between the two Vector fields and stun, as it was written.
			if (!ProtocolBase.ParseFloat(ref p, ref this.power)) return false;
			if (!ProtocolBase.ParseShort(ref p, ref this.stun)) return false;
			return true;
		}
	}
	#endregion
	#region M2C_Mobility
	/// <summary>
	/// 开始移动
	/// </summary>
	public class M2C_Mobility : ProtocolBase
	{
		public long id;
		public short msec;
		public TELRELIN.Network.Protocols.Structure.Vector from;
		public TELRELIN.Network.Protocols.Structure.Vector to;
		/// <summary>
		/// One unsigned byte on the wire, holding 0 to 255.
		/// </summary>
		public byte dir_div_3;
		public M2C_Mobility()
		{
			this.ID = ProtocolID.M2C_Mobility;
		}
		static public M2C_Mobility Load(byte[] d)
		{
			var obj = new M2C_Mobility();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_Mobility Load(string s)
		{
			var obj = new M2C_Mobility();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Starts with the same layout as M2C_MobilityAcc (id, msec, from, to) but ends with one
		/// byte instead of power and stun.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.id);
			p.Pack_int16(this.msec);
			p.PackProtocolBase(this.from, false);
			p.PackProtocolBase(this.to, false);
			p.Pack_byte(this.dir_div_3);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.id = u.Get_int64();
			this.msec = u.Get_int16();
			this.from = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.Vector>(false);
			this.to = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.Vector>(false);
			this.dir_div_3 = u.Get_byte();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				sb.AppendFormat("{0:x}", this.id).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.msec).Append(',');
			}
			{
				sb.Append('{').Append(this.from).Append("},");
			}
			{
				sb.Append('{').Append(this.to).Append("},");
			}
			{
				// Byte in hex, so 12 gives "c,".
				sb.AppendFormat("{0:x}", this.dir_div_3).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref this.id)) return false;
			if (!ProtocolBase.ParseShort(ref p, ref this.msec)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.Vector>(ref p, out this.from)) return false;
			if (!ProtocolBase.ParseProtocol<TELRELIN.Network.Protocols.Structure.Vector>(ref p, out this.to)) return false;
			if (!ProtocolBase.ParseByte(ref p, ref this.dir_div_3)) return false;
			return true;
		}
	}
	#endregion
	#region C2M_ModifyCharacterFlag
	/// <summary>
	/// 设置角色标志
	/// </summary>
	public class C2M_ModifyCharacterFlag : ProtocolBase
	{
		/// <summary>
		/// Three 32-bit unsigned values sent in declaration order; the Add, Del and Reverse
		/// properties expose them as CharacterFlag.
		/// </summary>
		public uint add;
		public uint del;
		public uint reverse;
		public C2M_ModifyCharacterFlag()
		{
			this.ID = ProtocolID.C2M_ModifyCharacterFlag;
		}
		static public C2M_ModifyCharacterFlag Load(byte[] d)
		{
			var obj = new C2M_ModifyCharacterFlag();
			obj.Unpack(d);
			return obj;
		}
		static public C2M_ModifyCharacterFlag Load(string s)
		{
			var obj = new C2M_ModifyCharacterFlag();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Fixed 12 bytes after the base members: add, del, reverse.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.add);
			p.Pack_uint32(this.del);
			p.Pack_uint32(this.reverse);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.add = u.Get_uint32();
			this.del = u.Get_uint32();
			this.reverse = u.Get_uint32();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				// Hex without a prefix, so 16 gives "10,".
				sb.AppendFormat("{0:x}", this.add).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.del).Append(',');
			}
			{
				sb.AppendFormat("{0:x}", this.reverse).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			// Reads the three values in the same add, del, reverse order.
			if (!ProtocolBase.ParseUInt(ref p, ref this.add)) return false;
			if (!ProtocolBase.ParseUInt(ref p, ref this.del)) return false;
			if (!ProtocolBase.ParseUInt(ref p, ref this.reverse)) return false;
			return true;
		}
		/// <summary>
		/// Reads and writes the raw add field as a CharacterFlag; nothing is stored apart from that
		/// field. Del and Reverse do the same for their fields.
		/// </summary>
		public TELRELIN.Game.CharacterFlag Add
		{
			get { return (TELRELIN.Game.CharacterFlag)this.add; }
			set { this.add = (uint)value; }
		}
		public TELRELIN.Game.CharacterFlag Del
		{
			get { return (TELRELIN.Game.CharacterFlag)this.del; }
			set { this.del = (uint)value; }
		}
		public TELRELIN.Game.CharacterFlag Reverse
		{
			get { return (TELRELIN.Game.CharacterFlag)this.reverse; }
			set { this.reverse = (uint)value; }
		}
	}
	#endregion
	#region M2C_ModifyCharacterFlag
	/// <summary>
	/// 设置角色标志
	/// </summary>
	public class M2C_ModifyCharacterFlag : ProtocolBase
	{
		/// <summary>
		/// The only field: one 32-bit unsigned value, printed in hex.
		/// </summary>
		public uint flag;
		public M2C_ModifyCharacterFlag()
		{
			this.ID = ProtocolID.M2C_ModifyCharacterFlag;
		}
		static public M2C_ModifyCharacterFlag Load(byte[] d)
		{
			var obj = new M2C_ModifyCharacterFlag();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_ModifyCharacterFlag Load(string s)
		{
			var obj = new M2C_ModifyCharacterFlag();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.flag);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.flag = u.Get_uint32();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				sb.AppendFormat("{0:x}", this.flag).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseUInt(ref p, ref this.flag)) return false;
			return true;
		}
	}
	#endregion
	#region M2C_Monster
	/// <summary>
	/// 怪物信息
	/// </summary>
	public class M2C_Monster : M2C_Char
	{
		/// <summary>
		/// Written after every M2C_Char member, because each member routine here calls the M2C_Char
		/// version first.
		/// </summary>
		public uint monster;
		/// <summary>
		/// Cache behind MonsterData. It is not packed, unpacked, printed or parsed, so a freshly
		/// loaded message starts with it at its default.
		/// </summary>
		TELRELIN.GameData._MONSTER_ _MonsterData;
		public M2C_Monster()
		{
			this.ID = ProtocolID.M2C_Monster;
		}
		static public M2C_Monster Load(byte[] d)
		{
			var obj = new M2C_Monster();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_Monster Load(string s)
		{
			var obj = new M2C_Monster();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			// This base call is M2C_Char's PackMembers, so the monster id follows the character
			// fields on the wire.
			base.PackMembers(ref p);
			p.Pack_uint32(this.monster);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.monster = u.Get_uint32();
		}
		public override string DefaultToString()
		{
			// The M2C_Char text becomes the braced prefix, so the output reads "{character
			// text},monster-hex,".
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				sb.AppendFormat("{0:x}", this.monster).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				// The braced prefix is handed to M2C_Char's parser; only the monster id remains to
				// be read afterwards.
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseUInt(ref p, ref this.monster)) return false;
			return true;
		}
		/// <summary>
		/// Passes the cached object, the monster id and a ref to the cache to
		/// Verification.EnsureAvailable and returns its result; the ref lets that helper store an
		/// entry in _MonsterData.
		/// </summary>
		public TELRELIN.GameData._MONSTER_ MonsterData
		{
			get { return TELRELIN.GameData.Verification.EnsureAvailable(_MonsterData, monster, ref _MonsterData); }
		}
	}
	#endregion
	#region M2C_MoveSegment
	/// <summary>
	/// 移动分段
	/// </summary>
	public class M2C_MoveSegment : ProtocolBase
	{
		public uint stage;
		/// <summary>
		/// The arrays start empty rather than null, and UnpackMembers and DefaultParse replace each
		/// one with a new array.
		/// </summary>
		public long[] removed = new long[0];
		public M2C_Player[] players = new M2C_Player[0];
		public M2C_Monster[] monsters = new M2C_Monster[0];
		public M2C_Pet[] pets = new M2C_Pet[0];
		public M2C_MoveSegment()
		{
			this.ID = ProtocolID.M2C_MoveSegment;
		}
		static public M2C_MoveSegment Load(byte[] d)
		{
			var obj = new M2C_MoveSegment();
			obj.Unpack(d);
			return obj;
		}
		static public M2C_MoveSegment Load(string s)
		{
			var obj = new M2C_MoveSegment();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Layout after the base: stage, then the removed, players, monsters and pets arrays, in
		/// that order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.stage);
			p.PackArray(this.removed);
			p.PackArray(this.players);
			p.PackArray(this.monsters);
			p.PackArray(this.pets);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.stage = u.Get_uint32();
			// removed uses the int64 array reader; the other three use the ProtocolBase array
			// reader typed to each element class.
			this.removed = u.GetArray_int64();
			this.players = u.GetArray_ProtocolBase<M2C_Player>();
			this.monsters = u.GetArray_ProtocolBase<M2C_Monster>();
			this.pets = u.GetArray_ProtocolBase<M2C_Pet>();
		}
		/// <summary>
		/// One comma-terminated piece per field; the text of each array comes from ArrayToString.
		/// </summary>
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				sb.AppendFormat("{0:x}", this.stage).Append(',');
			}
			{
				sb.Append(ProtocolBase.ArrayToString(this.removed)).Append(',');
			}
			{
				sb.Append(ProtocolBase.ArrayToString(this.players)).Append(',');
			}
			{
				sb.Append(ProtocolBase.ArrayToString(this.monsters)).Append(',');
			}
			{
				sb.Append(ProtocolBase.ArrayToString(this.pets)).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseUInt(ref p, ref this.stage)) return false;
			// No element type is named here, unlike the three lines that follow; the long[] out
			// argument decides which ParseArray is used.
			if (!ProtocolBase.ParseArray(ref p, out this.removed)) return false;
			if (!ProtocolBase.ParseArray<M2C_Player>(ref p, out this.players)) return false;
			if (!ProtocolBase.ParseArray<M2C_Monster>(ref p, out this.monsters)) return false;
			if (!ProtocolBase.ParseArray<M2C_Pet>(ref p, out this.pets)) return false;
			return true;
		}
	}
	#endregion
	#region C2M_News_Act
	/// <summary>
	/// 点击资讯
	/// </summary>
	public class C2M_News_Act : ProtocolBase
	{
		/// <summary>
		/// One int64, 8 bytes on the wire and lowercase hex in text.
		/// </summary>
		public long lNewsId;
		public C2M_News_Act()
		{
			this.ID = ProtocolID.C2M_News_Act;
		}
		static public C2M_News_Act Load(byte[] d)
		{
			var obj = new C2M_News_Act();
			obj.Unpack(d);
			return obj;
		}
		static public C2M_News_Act Load(string s)
		{
			var obj = new C2M_News_Act();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.lNewsId);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.lNewsId = u.Get_int64();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				// A value of 4096 prints as "1000,".
				sb.AppendFormat("{0:x}", this.lNewsId).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref this.lNewsId)) return false;
			return true;
		}
	}
	#endregion
	#region A2C_NoAccount
	/// <summary>
	/// 帐号不存在
	/// </summary>
	public class A2C_NoAccount : ProtocolBase
	{
		/// <summary>
		/// Carries no fields of its own, so its content is the message ID plus whatever base
		/// members exist.
		/// </summary>
		public A2C_NoAccount()
		{
			this.ID = ProtocolID.A2C_NoAccount;
		}
		static public A2C_NoAccount Load(byte[] d)
		{
			var obj = new A2C_NoAccount();
			obj.Unpack(d);
			return obj;
		}
		static public A2C_NoAccount Load(string s)
		{
			var obj = new A2C_NoAccount();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Only base members are written, so with packID false the output holds only what
		/// ProtocolBase writes.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
		}
		/// <summary>
		/// The result is the braced base text, or an empty string when the base writes nothing.
		/// </summary>
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		/// <summary>
		/// Consumes only the optional braced base section and returns true whatever follows, since
		/// there are no fields to check.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			return true;
		}
	}
	#endregion
	#region C2M_NormalAttack
	/// <summary>
	/// 攻击
	/// </summary>
	public class C2M_NormalAttack : ProtocolBase
	{
		/// <summary>
		/// One int64, laid out the same way as C2M_News_Act's single field.
		/// </summary>
		public long target;
		public C2M_NormalAttack()
		{
			this.ID = ProtocolID.C2M_NormalAttack;
		}
		static public C2M_NormalAttack Load(byte[] d)
		{
			var obj = new C2M_NormalAttack();
			obj.Unpack(d);
			return obj;
		}
		static public C2M_NormalAttack Load(string s)
		{
			var obj = new C2M_NormalAttack();
			obj.Parse(s);
			return obj;
		}
		public override byte[] DefaultPack(bool packID)
		{
			var packer = new BinaryPacker();
			if (packID) packer.PackU32((uint)this.ID);
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		/// <summary>
		/// Eight bytes after the base members.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.target);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var unpacker = new BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.target = u.Get_int64();
		}
		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
				sb.Insert(0, '{').Append("},");
			{
				// Hex without a prefix, so -2 gives "fffffffffffffffe,".
				sb.AppendFormat("{0:x}", this.target).Append(',');
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{')
			{
				var str = p.Substring(1);
				if (base.DefaultParse(ref str))
				{
					int e = str.IndexOf("},", System.StringComparison.Ordinal);
					if (e >= 0) p = str.Substring(e + 2);
				}
			}
			// The only field, so a successful read here completes the message.
			if (!ProtocolBase.ParseLong(ref p, ref this.target)) return false;
			return true;
		}
	}
	#endregion
}
