/*
 * Carries an array of DB_ITEM_DATA records, each itself a protocol structure. It is packed after
 * the base-class data with an optional leading protocol ID, or written as text after an optional
 * "{base}," prefix. On reading, GetArray_ProtocolBase rebuilds the elements as DB_ITEM_DATA. The
 * text path hands the array to the shared ParseArray and ArrayToString helpers. Load builds a
 * fresh instance and fills it through the inherited Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_Items : ProtocolBase {
        
        /// <summary>
        /// 物品
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] items = new TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[0];
        
        public M2C_Items() {
            this.ID = ProtocolID.M2C_Items;
        }
        
        public static M2C_Items Load(byte[] d) {
            M2C_Items protocol = new M2C_Items();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_Items Load(string s) {
            M2C_Items protocol = new M2C_Items();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// The optional ID goes first, then PackMembers; packID must match the unpackID the reader
        /// uses.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) {
                p.PackU32((uint)(this.ID));
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            // Elements are written with PackArray and read back by GetArray_ProtocolBase for the
            // same element type, so both sides must name DB_ITEM_DATA.
            p.PackArray(this.items);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Gives the position reached in d after the item array, so the caller can tell how
            // many bytes were consumed.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.items = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA>();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // The whole array becomes one field followed by a comma, after any wrapped base text.
            sb.Append(ProtocolBase.ArrayToString(items)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // p is advanced past "}," only after a successful base parse with the marker
                    // present; otherwise the array is parsed from the original p.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // The out parameter is always assigned by ParseArray, and a false result ends the
            // parse.
            if(!ProtocolBase.ParseArray(ref p, out items)){return false;}
            return true;
        }
    }
}
