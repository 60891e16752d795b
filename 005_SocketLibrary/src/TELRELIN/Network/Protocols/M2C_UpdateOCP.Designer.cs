using System;
using System.Text;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols{
	public class M2C_UpdateOCP:ProtocolBase
	{
		public Int64		target;
		public int		ocp;

		public M2C_UpdateOCP()
		{
			ID = ProtocolID.M2C_UpdateOCP;
		}

		/// <summary>
		/// 从字节数组中读取协议
		/// </summary>
		/// <param name="d">字节数组Bytes[]</param>
		/// <returns>M2C_UpdateOCP</returns>
		public static M2C_UpdateOCP Load(byte[] d)
		{
			M2C_UpdateOCP p = new M2C_UpdateOCP();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// 从协议文本中载入协议
		/// </summary>
		/// <param name="s">字符串</param>
		/// <returns>M2C_UpdateOCP</returns>
		public static M2C_UpdateOCP Load(string s)
		{
			M2C_UpdateOCP p = new M2C_UpdateOCP();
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
			p.Pack_int64(target);
			p.Pack_int32(ocp);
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
			target = u.Get_int64();
			ocp = u.Get_int32();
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

			sb.AppendFormat("{0:x}", target).Append(',');
			sb.AppendFormat("{0:x}", ocp).Append(',');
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

			if (!ParseLong(ref p, ref target))
			{
				return false;
			}
			if (!ParseInt(ref p, ref ocp))
			{
				return false;
			}
 			return true;
		}
	}
}
