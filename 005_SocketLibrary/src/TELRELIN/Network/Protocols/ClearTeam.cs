/*
 * C2M_ClearTeam carries one byte, team, and converts it to and from bytes and comma-separated
 * text. Packing writes the optional 32-bit ID, then the base members, then team. The text form
 * wraps any base text in {...}, and ends with team in hexadecimal.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_ClearTeam 服务器与客户端/主控制器  清除阵容
namespace TELRELIN.Network.Protocols
{
    public class C2M_ClearTeam : ProtocolBase
    {
        /// <summary>
        /// Defaults to 0. It is packed as a single byte and printed in lowercase hexadecimal, so 12
        /// appears as c.
        /// </summary>
        public byte team=0;

        public C2M_ClearTeam()
        {
            ID=ProtocolID.C2M_ClearTeam;
        }
        public static C2M_ClearTeam Load(byte[] d)
        {
            C2M_ClearTeam a=new C2M_ClearTeam();
            a.Unpack(d);
            return a;
        }
        public static C2M_ClearTeam Load(string s)
        {
            C2M_ClearTeam a=new C2M_ClearTeam();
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
            p.Pack_byte(team);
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
            // The byte is read after the base members, in the same place PackMembers wrote it.
            team=p.Get_byte();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.AppendFormat("{0:x}",team).Append(',');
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
            // Returns false if team cannot be read from what remains of s after the base block.
            if(!ParseByte(ref s, ref team))
                return false;
            return true;
        }
    }

}
