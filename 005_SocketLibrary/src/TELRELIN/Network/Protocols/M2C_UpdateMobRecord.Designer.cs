using System;
using System.Text;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols{
	public class M2C_UpdateMobRecord:ProtocolBase
	{
		public uint		uGroup;
		public int		KillCount;

		public M2C_UpdateMobRecord()
		{
			ID = ProtocolID.M2C_UpdateMobRecord;
		}

		/// <summary>
		/// 从字节数组中读取协议
		/// </summary>
		/// <param name="d">字节数组Bytes[]</param>
		/// <returns>M2C_UpdateMobRecord</returns>
		public static M2C_UpdateMobRecord Load(byte[] d)
		{
			M2C_UpdateMobRecord p = new M2C_UpdateMobRecord();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// 从协议文本中载入协议
		/// </summary>
		/// <param name="s">字符串</param>
		/// <returns>M2C_UpdateMobRecord</returns>
		public static M2C_UpdateMobRecord Load(string s)
		{
			M2C_UpdateMobRecord p = new M2C_UpdateMobRecord();
			p.Parse(s);
			return p;
		}

		/// <summary>
		/// 序列化协议
		/// </summary>
		/// <param name="packID">是否需要对ID进行序列化</param>
		/// <returns>字节数组</returns>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			this.PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// 序列化协议
		/// </summary>
		/// <param name="p">BinaryPacker</param>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(uGroup);
			p.Pack_int32(KillCount);
		}

		/// <summary>
		/// 反序列化数据
		/// </summary>
		/// <param name="d">字节数组</param>
		/// <param name="unpackID">是否需要对ID进行反序列化</param>
		/// <returns>解析的字节数</returns>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			return u.Index;
		}

		/// <summary>
		/// 反序列化数据
		/// </summary>
		/// <param name="u">BinaryUnpacker</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			uGroup = u.Get_uint32();
			KillCount = u.Get_int32();
		}
		/// <summary>
		/// 生成用于网络传输的字符串，和Parse配对使用
		/// </summary>
		/// <returns>协议序列化后的字符串</returns>
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire()
				.Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}

			sb.AppendFormat("{0:x}", uGroup).Append(',');
			sb.AppendFormat("{0:x}", KillCount).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		/// <summary>
		/// 解析Parse()生成的字符串
		/// </summary>
		/// <param name="p">Parse()生成的字符串</param>
		public override bool DefaultParse(ref string p)
		{
			if (String.IsNullOrEmpty(p))
			{
				return true;
			}

			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int i = s.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0)
					{
						p = s.Substring(i + 2);
					}
				}
			}

			if (!ParseUInt(ref p, ref uGroup))
			{
				return false;
			}
			if (!ParseInt(ref p, ref KillCount))
			{
				return false;
			}
 			return true;
		}
	}
}
