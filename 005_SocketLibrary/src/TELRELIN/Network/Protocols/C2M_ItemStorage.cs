/*
 * Carries two lists of 64-bit item unique IDs in one message and converts them to and from a
 * binary buffer and a comma-separated text form. Load takes either path through the inherited
 * Unpack or Parse. DefaultPack and DefaultUnpack put an optional protocol ID in front of
 * PackMembers and UnpackMembers. DefaultToString and DefaultParse mirror each other on text. In
 * both forms the base class's data comes first and the two arrays follow it, in a fixed order.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class C2M_ItemStorage : ProtocolBase {
        
        /// <summary>
        /// 要从背包中放到仓库中的物品的唯一ID
        /// </summary>
        public long[] PutInUniqueIDs = new long[0];
        
        /// <summary>
        /// 要从仓库中放到背包中的物品的唯一ID
        /// </summary>
        public long[] TakeOutUniqueIDs = new long[0];
        
        public C2M_ItemStorage() {
            this.ID = ProtocolID.C2M_ItemStorage;
        }
        
        public static C2M_ItemStorage Load(byte[] d) {
            C2M_ItemStorage protocol = new C2M_ItemStorage();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static C2M_ItemStorage Load(string s) {
            C2M_ItemStorage protocol = new C2M_ItemStorage();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// The ID is written ahead of the members only when packID is true, so a reader must pass
        /// the same flag to DefaultUnpack or every later field is read from the wrong place.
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
            // Wire order is PutInUniqueIDs then TakeOutUniqueIDs, and UnpackMembers reads them in
            // that order; swapping only one side would exchange the two lists.
            p.PackArray(this.PutInUniqueIDs);
            p.PackArray(this.TakeOutUniqueIDs);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // The value read from the buffer replaces the ID the constructor set.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Returns the unpacker's position after the last member, which tells the caller how
            // far into d this message reached.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.PutInUniqueIDs = u.GetArray_int64();
            this.TakeOutUniqueIDs = u.GetArray_int64();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            // The base text is wrapped as "{...}," only when it is non-empty, and that is the
            // marker DefaultParse looks for.
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            sb.Append(ProtocolBase.ArrayToString(PutInUniqueIDs)).Append(',').Append(ProtocolBase.ArrayToString(TakeOutUniqueIDs)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // p moves past the first "}," only when the base parse succeeds and the marker
                    // is found; otherwise the arrays are parsed from the unchanged p.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // Arrays are read in the order DefaultToString writes them, and the first failure
            // returns false without touching the second array.
            if(!ProtocolBase.ParseArray(ref p, out PutInUniqueIDs)){return false;}
            if(!ProtocolBase.ParseArray(ref p, out TakeOutUniqueIDs)){return false;}
            return true;
        }
    }
}
