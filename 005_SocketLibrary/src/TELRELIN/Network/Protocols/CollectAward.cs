/*
 * C2M_CollectAward carries two arrays, AwardID of longs and cType of bytes, and converts them to
 * and from bytes and comma-separated text. Both arrays start empty rather than null. They are
 * written after the base members with AwardID first, and are unpacked, printed and parsed back in
 * that same order.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_CollectAward 服务器与客户端/主控制器  领取奖励
namespace TELRELIN.Network.Protocols
{
    public class C2M_CollectAward : ProtocolBase, UIProtocol
    {
    	///<summary>
    	///领取的id
    	///</summary>
        public long[] AwardID=new long[0];
    	///<summary>
    	///领取的类型
    	///</summary>
        public byte[] cType=new byte[0];

        public C2M_CollectAward()
        {
            ID=ProtocolID.C2M_CollectAward;
        }
        public static C2M_CollectAward Load(byte[] d)
        {
            C2M_CollectAward a=new C2M_CollectAward();
            a.Unpack(d);
            return a;
        }
        public static C2M_CollectAward Load(string s)
        {
            C2M_CollectAward a=new C2M_CollectAward();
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
            // AwardID goes before cType. UnpackMembers, DefaultToString and DefaultParse all
            // follow this order.
            p.PackArray(AwardID);
            p.PackArray(cType);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            AwardID=p.GetArray_int64();
            // Both fields are reassigned to the arrays that the unpacker returns.
            cType=p.GetArray_byte();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            // Each array is printed with ArrayToString and closed with its own comma, AwardID
            // first.
            str.Append(ProtocolBase.ArrayToString(AwardID)).Append(',');
            str.Append(ProtocolBase.ArrayToString(cType)).Append(',');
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
            // Both arrays are out arguments, so ParseArray reassigns each one even on failure. If
            // AwardID fails, the method returns before cType is touched.
            if(!ParseArray(ref s, out AwardID))
                return false;
            if(!ParseArray(ref s, out cType))
                return false;
            return true;
        }
    }

}
