using System;
using System.Linq;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols{
	/// <summary>
	/// 客户端到服务器：玩家客户端请求成就
	/// </summary>
	public class C2M_RequestAchieve : ProtocolBase
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public C2M_RequestAchieve()
		{
			// This message has no fields of its own. The ID alone, plus anything the base writes,
			// carries the request.
			ID = ProtocolID.C2M_RequestAchieve;
		}
		/// <summary>
		/// 从字节数组中加载协议
		/// </summary>
		/// <param name="d">字节数组</param>
		/// <returns>协议对象的新实例</returns>
		public static new C2M_RequestAchieve	Load(byte[] d) { var p = new C2M_RequestAchieve(); p.Unpack(d); return p; }
		/// <summary>
		/// 从字符串中加载协议
		/// </summary>
		/// <param name="s">字符串</param>
		/// <returns>协议对象的新实例</returns>
		public static new C2M_RequestAchieve	Load(string s) { var p = new C2M_RequestAchieve(); p.Parse(s); return p; }
		/// <summary>
		/// 将协议序列化为字节数组
		/// </summary>
		/// <param name="packID">是否包含ID</param>
		/// <returns>字节数组</returns>
		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if(packID)	p.PackU32((uint)ID);
			// Since there are no members, the buffer holds only the optional 4-byte ID and
			// whatever the base packs.
			PackMembers(ref p); return p.GetBuffer();
		}
		/// <summary>
		/// 将协议成员序列化到二进制打包器中
		/// </summary>
		/// <param name="p">打包器</param>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
		}
		/// <summary>
		/// 从字节数组反序列化协议
		/// </summary>
		/// <param name="d">字节数组</param>
		/// <param name="unpackID">是否包含ID</param>
		/// <returns>解包的字节数</returns>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if(unpackID)	ID = (ProtocolID)u.GetU32();
			UnpackMembers(ref u); return u.Index;
		}
		/// <summary>
		/// 从解包器中反序列化成员
		/// </summary>
		/// <param name="u">解包器</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
		}
		/// <summary>
		/// 将协议转化为字符串形式
		/// </summary>
		/// <returns>协议的字符串形式</returns>
		public override string DefaultToString()
		{
			var psb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			// With an empty base, the text is empty, and DefaultParse accepts empty text as
			// success.
			if(psb.Length > 0)	psb.Insert(0, '{').Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(psb);
		}
		/// <summary>
		/// 从字符串中解析协议
		/// </summary>
		/// <param name="p">字符串，传入时为要解析的字符串，返回时为解析后剩余的字符串</param>
		/// <returns>如果解析成功返回true，否则返回false</returns>
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p)) return true;
			if(p[0] == '{')
			{
				string s = p.Substring(1);
				if(base.DefaultParse(ref s))
				{
					int i = s.IndexOf("},", StringComparison.Ordinal);
					// p is only advanced here. No member fields follow.
					if(i >= 0) p = s.Substring(i+2);
				}
			}
			// This always returns true, even when the base section fails to parse, because there
			// is nothing left to read.
			return true;
		}
	}
}
