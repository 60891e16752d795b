/*
 * Carries an array of strings in pSignature under ID C2M_InAppPurchase. The array is packed with
 * PackArray after the base members and read back with GetArray_string. Its text form comes from
 * ArrayToString and is read back with ParseArray. Load builds the message from bytes or from text.
 */
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class C2M_InAppPurchase : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a fresh message packs and prints zero
        /// entries.
        /// </summary>
        public string[] pSignature = new string[0];
        public C2M_InAppPurchase() { ID = ProtocolID.C2M_InAppPurchase; }
        public static C2M_InAppPurchase Load(byte[] d) { C2M_InAppPurchase p = new C2M_InAppPurchase(); p.Unpack(d); return p; }
        public static C2M_InAppPurchase Load(string s) { C2M_InAppPurchase p = new C2M_InAppPurchase(); p.Parse(s); return p; }
        /// <summary>
        /// The optional ID prefix is an unsigned 32-bit value written before any member.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(pSignature);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after the array, where this message's data ends.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            pSignature = u.GetArray_string();
        }
        public override string DefaultToString()
        {
            StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            // The array's text is followed by one more comma, the same single trailing comma each
            // field gets in these messages.
            strRet.Append(ArrayToString(pSignature));
            strRet.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and keeps the existing array.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        // p is moved past the first "}," so that the array parse starts right
                        // after the base section.
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            if (false == ParseArray(ref p, out pSignature)) return false;
            return true;
        }
    };
}
