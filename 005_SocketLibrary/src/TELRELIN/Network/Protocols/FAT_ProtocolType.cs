/*
 * Defines four message classes: an achievement refresh, an achievement claim, a login-time update
 * and a tutorial completion. Each is a ProtocolBase subclass whose constructor fixes its ID. Every
 * class carries two codecs that must stay in step. The binary one has DefaultPack optionally write
 * the ID, then PackMembers write the base members and the class fields, and UnpackMembers read
 * them back in the same order. The text one has DefaultToString emit the base text in braces
 * followed by each field and a comma, and DefaultParse consume that text in the same order. The
 * static Load overloads build an instance and fill it through the inherited Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using TELRELIN.Network.Protocols.Structure;
    using System;

    /// <summary>
    ///     M->C成就刷新
    /// </summary>
    public class M2C_FeatRefresh: ProtocolBase {
        /// <summary>
        ///     更新成就信息
        /// </summary>
        public DB_FEAT_RECORD[] Updates = new DB_FEAT_RECORD[0];

        /// <summary>
        ///     删除成就
        /// </summary>
        public uint[] Removed = new uint[0];

        public M2C_FeatRefresh() {
            // Set here so a new instance packs the right ID; DefaultUnpack overwrites it with
            // whatever 32-bit value the buffer starts with when unpackID is true.
            ID = ProtocolID.M2C_FeatRefresh;
        }

        /// <summary>
        /// Both Load overloads return the new instance whatever happens inside, since the result of
        /// Unpack or Parse is not passed back to the caller.
        /// </summary>
        public static M2C_FeatRefresh Load(byte[] d) {
            var p = new M2C_FeatRefresh();
            p.Unpack(d);
            return p;
        }

        public static M2C_FeatRefresh Load(string s) {
            var p = new M2C_FeatRefresh();
            p.Parse(s);
            return p;
        }

        /// <summary>
        /// Output layout is an optional 32-bit ID, then the base members, then Updates and Removed;
        /// with packID false the buffer holds only the member bytes.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if( packID ) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        /// <summary>
        /// The base call comes first, so base members precede this class's fields; UnpackMembers
        /// must read in exactly this order or every later value is misaligned.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.PackArray(Updates);
            // Removed always follows Updates on the wire, as plain unsigned 32-bit values, and
            // UnpackMembers reads it back with GetArray_uint32 in the same slot.
            p.PackArray(Removed);
        }

        /// <summary>
        /// Returns the unpacker's index after the last read, which is the number of bytes consumed,
        /// including the ID bytes when unpackID is true.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if( unpackID ) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            // Updates starts as an empty array rather than null; this line replaces it with a
            // newly read array instead of filling the existing one.
            Updates = u.GetArray_ProtocolBase<DB_FEAT_RECORD>();
            Removed = u.GetArray_uint32();
        }

        /// <summary>
        /// A non-empty base text is wrapped, so base text "x," becomes "{x,}," ahead of the fields,
        /// and each field then gets a trailing comma: "{x,},&lt;Updates&gt;,&lt;Removed&gt;,".
        /// Every path from Acquire ends in GetStringAndRelease.
        /// </summary>
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if( sb.Length>0 ) {
                sb.Insert(0,'{').Append("},");
            }
            sb.Append(ArrayToString(Updates)).Append(',');
            sb.Append(ArrayToString(Removed)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// A null or empty string counts as success and leaves every field as it was.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if( string.IsNullOrEmpty(p) )
                return true;
            // The base parses the text after the brace through m, which it can advance because m
            // is passed by ref, so the search for "}," runs on what the base left. Parsing resumes
            // just past that marker. If the base fails or no marker is found, p keeps its original
            // value, brace included, and the fields are read from there.
            if( p[0]=='{' ) {
                var m = p.Substring(1);
                if( base.DefaultParse(ref m) ) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if( 0<=i ) {
                        p = m.Substring(i+2);
                    }
                }
            }
            // Fields are read in the order DefaultToString wrote them, and the first failure
            // returns false. ParseArray takes an out argument, so it always assigns Updates or
            // Removed, even when it fails.
            if( !ParseArray(ref p,out Updates) ) {
                return false;
            }
            if( !ParseArray(ref p,out Removed) ) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     客户端->地图服务器  领取成就奖励
    /// </summary>
    public class C2M_FeatsClaim:ProtocolBase,UIProtocol {
        /// <summary>
        /// Claim entries, sent as one array; the field starts empty rather than null.
        /// </summary>
        public C2M_FeatClaim[] feats = new C2M_FeatClaim[0];

        public C2M_FeatsClaim() {
            ID = ProtocolID.C2M_FeatsClaim;
        }

        public static C2M_FeatsClaim Load(byte[] d) {
            var p = new C2M_FeatsClaim();
            p.Unpack(d);
            return p;
        }

        public static C2M_FeatsClaim Load(string s) {
            var p = new C2M_FeatsClaim();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            // This array is the only field after the base members, so the payload is the base data
            // followed by the array.
            p.PackArray(feats);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            feats = u.GetArray_ProtocolBase<C2M_FeatClaim>();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.Append(ArrayToString(feats)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            if(!ParseArray(ref p,out feats)) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     客户端->地图服务器  更新登录时间,因为做了一些成就hover的过滤，需要同步玩家用户器、服务器的本地时间
    /// </summary>
    public class C2M_FeatUpLoginTime:ProtocolBase {
        public C2M_FeatUpLoginTime() {
            ID = ProtocolID.C2M_FeatUpLoginTime;
        }

        public static C2M_FeatUpLoginTime Load(byte[] d) {
            var p = new C2M_FeatUpLoginTime();
            p.Unpack(d);
            return p;
        }

        public static C2M_FeatUpLoginTime Load(string s) {
            var p = new C2M_FeatUpLoginTime();
            p.Parse(s);
            return p;
        }

        /// <summary>
        /// This class has no fields of its own, so the packed form is just the optional ID plus the
        /// base members, and the text form is just the braced base block.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    ///     地图服务器->客户端 完成新手教学
    /// </summary>
    public class M2C_FinishTutorial: ProtocolBase {
        /// <summary>
        /// Has no initializer, so it stays null until it is assigned, unpacked or parsed. A null
        /// value prints as an empty "{}," block, because StringBuilder.Append ignores a null
        /// object.
        /// </summary>
        public M2C_Resources resources;

        /// <summary>
        ///     完成首手教学，返回置首手教学状态位对应的玩家角色点位标记
        /// </summary>
        public DB_POINT_RECORD[] point_record = new DB_POINT_RECORD[0];

        public M2C_FinishTutorial() {
            ID = ProtocolID.M2C_FinishTutorial;
        }

        public static M2C_FinishTutorial Load(byte[] d) {
            var p = new M2C_FinishTutorial();
            p.Unpack(d);
            return p;
        }

        public static M2C_FinishTutorial Load(string s) {
            var p = new M2C_FinishTutorial();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            // Packed inline with the same false argument that GetProtocolBase receives in
            // UnpackMembers; both calls must keep that argument identical for the layout to line
            // up.
            p.PackProtocolBase(resources,false);
            p.PackArray(point_record);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            // Read before point_record, matching the pack order; point_record is then replaced
            // with a newly read array.
            resources = u.GetProtocolBase<M2C_Resources>(false);
            point_record = u.GetArray_ProtocolBase<DB_POINT_RECORD>();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            // Resources get their own brace block, so DefaultParse has to consume "{...}," through
            // ParseProtocol before it can read point_record.
            sb.Append('{').Append(resources).Append("},");
            sb.Append(ArrayToString(point_record)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            // ParseProtocol and ParseArray both take out arguments, so resources and point_record
            // are reassigned even when parsing stops at a failure.
            if(!ParseProtocol(ref p,out resources)) {
                return false;
            }
            if(!ParseArray(ref p,out point_record)) {
                return false;
            }
            return true;
        }
    }
}
