/*
 * Reports two changes at once: a list of 64-bit IDs of removed items and an array of updated
 * DB_ITEM_DATA records. These are serialised after the base-class data, removals first, in both
 * the binary and the text form. AddRemovedItems and AddUpdatedItems let a sender grow either list
 * before packing, and each call replaces the array with a new, longer one. Load fills a fresh
 * instance through the inherited Unpack or Parse. DefaultPack and DefaultUnpack optionally put the
 * protocol ID in front.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using System.Linq;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_ItemsRemoveUpdate : ProtocolBase {
        
        /// <summary>
        /// 已经移除的道具ID
        /// </summary>
        public long[] ItemsRemoved = new long[0];
        
        /// <summary>
        /// 跟新过的道具迷你数据
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] ItemsUpdated = new TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[0];
        
        public M2C_ItemsRemoveUpdate() {
            this.ID = ProtocolID.M2C_ItemsRemoveUpdate;
        }
        
        public static M2C_ItemsRemoveUpdate Load(byte[] d) {
            M2C_ItemsRemoveUpdate protocol = new M2C_ItemsRemoveUpdate();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_ItemsRemoveUpdate Load(string s) {
            M2C_ItemsRemoveUpdate protocol = new M2C_ItemsRemoveUpdate();
            protocol.Parse(s);
            return protocol;
        }
        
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
            // Removed IDs go before updated records on the wire, and UnpackMembers reads them in
            // that order.
            p.PackArray(this.ItemsRemoved);
            p.PackArray(this.ItemsUpdated);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // The buffer's ID replaces the one the constructor assigned.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Returns how far the unpacker got in d, just past ItemsUpdated.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.ItemsRemoved = u.GetArray_int64();
            this.ItemsUpdated = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA>();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // Two array fields, each followed by a comma, in the same removed-then-updated order.
            sb.Append(ProtocolBase.ArrayToString(ItemsRemoved)).Append(',').Append(ProtocolBase.ArrayToString(ItemsUpdated)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // The base-class text is stripped only when its parse succeeds and "}," is
                    // found.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // The first failing array stops the parse, so ItemsUpdated is not parsed if
            // ItemsRemoved fails.
            if(!ProtocolBase.ParseArray(ref p, out ItemsRemoved)){return false;}
            if(!ProtocolBase.ParseArray(ref p, out ItemsUpdated)){return false;}
            return true;
        }
        
        /// <summary>
        /// Builds a new array with the existing IDs first and the given ones after, keeping
        /// duplicates. For example, [1,2] plus [2,5] gives [1,2,2,5]. A null argument makes Concat
        /// throw ArgumentNullException.
        /// </summary>
        public void AddRemovedItems(long[] itemsRemoved) {
            this.ItemsRemoved = this.ItemsRemoved.Concat(itemsRemoved).ToArray();
        }
        
        /// <summary>
        /// Appends the given records after the current ones in a new array, with no merging of
        /// repeated items. A null argument throws ArgumentNullException from Concat.
        /// </summary>
        public void AddUpdatedItems(TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] itemsUpdated) {
            this.ItemsUpdated = this.ItemsUpdated.Concat(itemsUpdated).ToArray();
        }
    }
}
