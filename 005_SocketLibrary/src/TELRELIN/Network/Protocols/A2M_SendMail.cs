/*
 * Bundles a 64-bit login_id, a success flag, a message string and one nested DB_MAIL_DATA record
 * into a ProtocolBase message tagged A2M_SendMail. PackMembers and UnpackMembers walk these four
 * fields in the same order after the base members. DefaultToString and DefaultParse share a
 * comma-separated text layout. A field that is added or moved must change in all four methods
 * together.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols {
    //A2M_SendMail
    //auto create by cs_code_c# protocol.xml: 1
    public class A2M_SendMail : ProtocolBase {
        public Int64 login_id;
        public Boolean IsSuccess;
        public String Msg = String.Empty;
        public DB_MAIL_DATA mail;

        public A2M_SendMail() {
            ID = ProtocolID.A2M_SendMail;
        }

        public static A2M_SendMail Load(byte[] d) {
            var p = new A2M_SendMail();
            p.Unpack(d);
            return p;
        }
        
        public static A2M_SendMail Load(string s) {
            var p = new A2M_SendMail();
            p.Parse(s);
            return p;
        }
        
        //pack
        public override byte[] DefaultPack(bool packID) {
            var p = new BinaryPacker();
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        
        //pack protocol members
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_boolean(IsSuccess);
            p.Pack_string(Msg);
            // Both this call and GetProtocolBase on the unpack side pass false. The two must agree
            // for the nested record's bytes to line up.
            p.PackProtocolBase(mail, false);
        }

        //unpack
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            
            UnpackMembers(ref u);
            
            return u.Index;
        }
        
        //unpack protocol members
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            IsSuccess = u.Get_boolean();
            Msg = u.Get_string();
            mail = u.GetProtocolBase<DB_MAIL_DATA>(false);
        }
        
        //to string
        public override string DefaultToString() {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) s.Insert(0, '{').Append("},"); //if base type has some member, add prefix and postfix
            // login_id is written in lowercase hex, so 255 becomes "ff,". A negative value prints
            // its two's-complement hex digits.
            s.AppendFormat("{0:x}", login_id).Append(',');
            // The flag is written as 1 or 0 rather than True or False.
            if (IsSuccess) s.Append("1,"); else s.Append("0,");
            s.Append(Msg).Append(',');
            // The nested mail record is wrapped in braces, as "{" plus the record's ToString text
            // plus "},".
            s.Append('{').Append(mail).Append("},");
            
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        
        //parse
        public override bool DefaultParse(ref string p) {
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') {
                var l = p.Substring(1);
                if (base.DefaultParse(ref l)) { //parse base
                    var i = l.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = l.Substring(i + 2);
                }
            }

            #pragma warning disable
            
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseBool(ref p, ref IsSuccess)) return false;
            if (!ParseString(ref p, ref Msg)) return false;
            // mail is an out argument, so this call reassigns it even when parsing fails and false
            // is returned.
            if (!ParseProtocol<DB_MAIL_DATA>(ref p, out mail)) return false;

            #pragma warning restore
            return true;
        }

    }

}
