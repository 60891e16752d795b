/*
 * M2A_ClientDisconnect carries a single 64-bit login_id and converts it to and from bytes and
 * comma-separated text, writing the base members before the field in both forms.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_ClientDisconnect 服务器与客户端/主控制器  通知客户端掉线
namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// login_id has no initializer, so it is 0 on a fresh message. It is packed as a 64-bit
    /// integer.
    /// </summary>
    public class M2A_ClientDisconnect : ProtocolBase
    {
    	//不记录了已经
        public long login_id;

        public M2A_ClientDisconnect()
        {
            ID=ProtocolID.M2A_ClientDisconnect;
        }
        public static M2A_ClientDisconnect Load(byte[] d)
        {
            M2A_ClientDisconnect a=new M2A_ClientDisconnect();
            a.Unpack(d);
            return a;
        }
        public static M2A_ClientDisconnect Load(string s)
        {
            M2A_ClientDisconnect a=new M2A_ClientDisconnect();
            a.Parse(s);
            return a;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p=new BinaryPacker();
            if( packID ) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            // Returns how far into d reading got, which includes the ID, when read, the base
            // members and the eight bytes of login_id.
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            login_id=p.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            // Lowercase hexadecimal: 4660 prints as 1234, and -1 prints as ffffffffffffffff.
            str.AppendFormat("{0:x}",login_id).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        public override bool DefaultParse(ref string s)
        {
            if(string.IsNullOrEmpty(s)) return true;
            if(s[0]=='{')
            {
                string s1=s.Substring(1);
                if(base.DefaultParse(ref s1)) {
                    int i=s1.IndexOf( "},", StringComparison.Ordinal);
                    if(i>=0) s=s1.Substring(i+2);
                }
            }
            // Succeeds only if login_id can be read from what remains of s after any base block.
            // Empty input succeeds earlier without changing login_id.
            if(!ParseLong(ref s, ref login_id))
                return false;
            return true;
        }
    }

}
