/*
 * Carries an array of 64-bit values named item in a ProtocolBase message tagged C2M_SellItem that
 * also implements UIProtocol. PackMembers writes the base members and then the array, and
 * UnpackMembers reads them back in that order into a new array. The text form holds
 * ArrayToString's output after an optional braced base block.
 */
using System;

namespace TELRELIN.Network.Protocols {
    //C2M_SellItem
    //auto create by cs_code_c# protocol.xml: 1
    public class C2M_SellItem : ProtocolBase, UIProtocol {
        /// <summary>
        /// Starts as an empty array rather than null. UnpackMembers and DefaultParse replace the
        /// array object instead of filling it, so references held to the old array do not see new
        /// data.
        /// </summary>
        public Int64[] item = new Int64[0];

        public C2M_SellItem() {
            ID = ProtocolID.C2M_SellItem;
        }

        public static C2M_SellItem Load(byte[] d) {
            var p = new C2M_SellItem();
            p.Unpack(d);
            return p;
        }
        
        public static C2M_SellItem Load(string s) {
            var p = new C2M_SellItem();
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
            p.PackArray(item);
        }

        //unpack
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var u = new BinaryUnpacker(d);
            // ID is overwritten from the data only when unpackID is true, and the sender's packID
            // must match.
            if (unpackID) ID = (ProtocolID)u.GetU32();
            
            UnpackMembers(ref u);
            
            return u.Index;
        }
        
        //unpack protocol members
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            item = u.GetArray_int64();
        }
        
        //to string
        public override string DefaultToString() {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) s.Insert(0, '{').Append("},"); //if base type has some member, add prefix and postfix
            s.Append(ArrayToString(item)).Append(',');
            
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
            
            // item is an out argument, so this call reassigns it even when it returns false and
            // parsing stops.
            if (!ParseArray(ref p, out item)) return false;

            #pragma warning restore
            return true;
        }

    }

}
