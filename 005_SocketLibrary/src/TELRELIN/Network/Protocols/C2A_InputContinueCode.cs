/*
 * Carries two strings, ContinueID and then Password, in a binary form and a comma-separated text
 * form. Both forms put the base members first and then the two strings in that order. DefaultPack
 * and DefaultUnpack take a flag for whether the ID is included. Both sides must use the same flag
 * value, or the reader would treat the ID bytes as member data.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class C2A_InputContinueCode : ProtocolBase
    {
        /// <summary>
        /// Both fields start as empty strings, so packing or printing a new message never hands a
        /// null to the string writers.
        /// </summary>
        public string ContinueID = string.Empty;
        public string Password = string.Empty;

        public C2A_InputContinueCode()
        {
            ID = ProtocolID.C2A_InputContinueCode;
        }

        public static C2A_InputContinueCode Load(byte[] d)
        {
            var p = new C2A_InputContinueCode();
            p.Unpack(d);
            return p;
        }

        public static C2A_InputContinueCode Load(string s)
        {
            var p = new C2A_InputContinueCode();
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
            p.Pack_string(ContinueID);
            p.Pack_string(Password);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // The reader's position after Password shows where this message ends in d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Strings are read in the order PackMembers wrote them, ContinueID first.
            ContinueID = u.Get_string();
            Password = u.Get_string();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Base text, if present, becomes "{...},". For example, base "5", ContinueID "c1" and
            // Password "pw" give "{5},c1,pw,".
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(ContinueID).Append(',');
            sb.Append(Password).Append(',');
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
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        // p moves past the first "}," left in temp after the base parse. If the
                        // base part fails, p stays as given and still starts with '{'.
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // A failure on ContinueID returns before Password is read, leaving Password unchanged.
            if (!ParseString(ref p, ref ContinueID)) { return false; }
            if (!ParseString(ref p, ref Password)) { return false; }
            return true;
        }
    }
}
