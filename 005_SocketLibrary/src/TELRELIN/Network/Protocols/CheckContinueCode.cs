/*
 * Holds two messages. C2A_CheckContinueCode sends an Account and a ContinueID, while
 * A2C_CheckContinueCode has no fields of its own and carries only its ID and whatever the base
 * class packs. Both use the shared pattern: an optional 32-bit ID, then the base members, then the
 * class's own fields in declared order. Their text forms put any base text in a leading {...},
 * block, followed by comma-terminated field entries.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_CheckContinueCode 服务器与客户端/主控制器  昼伏回执
namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Has no fields, so its binary form is the optional ID plus the base members, and its text
    /// form is only the wrapped base text, which is empty when the base prints nothing.
    /// </summary>
    public class A2C_CheckContinueCode : ProtocolBase
    {
        public A2C_CheckContinueCode()
        {
            ID=ProtocolID.A2C_CheckContinueCode;
        }
        public static A2C_CheckContinueCode Load(byte[] d)
        {
            A2C_CheckContinueCode a=new A2C_CheckContinueCode();
            a.Unpack(d);
            return a;
        }
        public static A2C_CheckContinueCode Load(string s)
        {
            A2C_CheckContinueCode a=new A2C_CheckContinueCode();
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
            // Only the base members are written. Adding a field here requires a matching read in
            // UnpackMembers and matching entries in DefaultToString and DefaultParse.
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            // With no own fields, the returned Index covers only the ID, when read, and the base
            // members.
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        /// <summary>
        /// Consumes at most the base block and always reports success; any text after the "}," is
        /// left in s for the caller.
        /// </summary>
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
            return true;
        }
    }

    public class C2A_CheckContinueCode : ProtocolBase
    {
        /// <summary>
        /// Account and ContinueID start as empty strings, not null, and are written Account first.
        /// </summary>
        public string Account=string.Empty;

        public string ContinueID=string.Empty;

        public C2A_CheckContinueCode()
        {
            ID=ProtocolID.C2A_CheckContinueCode;
        }
        public static C2A_CheckContinueCode Load(byte[] d)
        {
            C2A_CheckContinueCode a=new C2A_CheckContinueCode();
            a.Unpack(d);
            return a;
        }
        public static C2A_CheckContinueCode Load(string s)
        {
            C2A_CheckContinueCode a=new C2A_CheckContinueCode();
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
            p.Pack_string(Account);
            // ContinueID follows Account in the binary form, and UnpackMembers reads them in that
            // order.
            p.Pack_string(ContinueID);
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
            Account=p.Get_string();
            ContinueID=p.Get_string();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            // Example: Account acc and ContinueID c9 with empty base text print as acc,c9,.
            str.Append(Account).Append(',');
            str.Append(ContinueID).Append(',');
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
            // Account is parsed before ContinueID because DefaultToString writes it first. If
            // Account fails, ContinueID is not touched.
            if(!ParseString(ref s, ref Account))
                return false;
            if(!ParseString(ref s, ref ContinueID))
                return false;
            return true;
        }
    }

}
