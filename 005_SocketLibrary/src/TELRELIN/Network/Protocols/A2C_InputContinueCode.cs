/*
 * Carries two strings, Account and then ContinueID, and turns them into a binary buffer or a
 * comma-separated text and back. Every form writes the base members first and then the two strings
 * in one fixed order. PackMembers, UnpackMembers, DefaultToString and DefaultParse must list the
 * fields in the same sequence, or a round trip would shift the values into the wrong fields.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class A2C_InputContinueCode : ProtocolBase
    {
        /// <summary>
        /// Both strings start empty rather than null, so a new message can be packed or printed
        /// before either field is set.
        /// </summary>
        public string Account = string.Empty;
        public string ContinueID = string.Empty;

        public A2C_InputContinueCode()
        {
            // DefaultPack writes this ID when packID is true; DefaultUnpack overwrites it with
            // whatever the buffer holds, without comparing it to this value.
            ID = ProtocolID.A2C_InputContinueCode;
        }

        public static A2C_InputContinueCode Load(byte[] d)
        {
            var p = new A2C_InputContinueCode();
            p.Unpack(d);
            return p;
        }

        public static A2C_InputContinueCode Load(string s)
        {
            var p = new A2C_InputContinueCode();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID) { p.PackU32((uint)ID); }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_string(Account);
            p.Pack_string(ContinueID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // Returns the reader's position after ContinueID, so the caller can tell where this
            // message's bytes stop inside d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Account = u.Get_string();
            ContinueID = u.Get_string();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Base text, if any, is wrapped in braces so DefaultParse can find where it ends. For
            // example, base "7", Account "abc" and ContinueID "xyz" give "{7},abc,xyz,".
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(Account).Append(',');
            sb.Append(ContinueID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    // The search runs on temp after base.DefaultParse has had the chance to
                    // advance it. If the base parse fails or no "}," is found, p keeps its leading
                    // '{' and the string parsers start from there.
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = temp.Substring(index + 2);
                    }
                }
            }
            if (!ParseString(ref p, ref Account)) { return false; }
            if (!ParseString(ref p, ref ContinueID)) { return false; }
            return true;
        }
    }
}
