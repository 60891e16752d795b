/*
 * Converts a message with eight fields between an object, a binary buffer and a text line:
 * MagicId, EffectId, AttackerId, DefenderId, the positions CastPos and TargetPos, Delay and
 * RelationCode. Binary order is an optional u32 ID, the base members, then the fields in
 * declaration order. The text line lists them the same way after an optional "{base}," group, with
 * numbers in hex and each Vector in braces. The Relation property reads and writes RelationCode as
 * a StageCharacterRelation, so the code's byte value is what travels.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class M2C_TriggerMagicFirstHitVoice
        : ProtocolBase
    {
        
        /// <summary>
        /// MagicId and EffectId are both uint32, so swapping them in only one of pack and unpack
        /// would not be detected; the two values would simply trade places.
        /// </summary>
        public uint MagicId;
        public uint EffectId;
        public long AttackerId;
        public long DefenderId;
        public Vector CastPos;
        public Vector TargetPos;
        public int Delay;
        /// <summary>
        /// The byte behind Relation; only this byte is packed, printed and parsed.
        /// </summary>
        public byte RelationCode;
    
        public M2C_TriggerMagicFirstHitVoice()
        {
            ID = ProtocolID.M2C_TriggerMagicFirstHitVoice;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2C_TriggerMagicFirstHitVoice Load(byte[] d)
        {
            M2C_TriggerMagicFirstHitVoice p = new M2C_TriggerMagicFirstHitVoice();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2C_TriggerMagicFirstHitVoice Load(string s)
        {
            M2C_TriggerMagicFirstHitVoice p = new M2C_TriggerMagicFirstHitVoice();
            p.Parse(s);
            return p;
        }
    
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            // Returns the buffer holding the optional ID, the base members and all eight fields.
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // The order below defines the wire layout, and UnpackMembers must read it back
            // identically: two uint32 values, two int64 values, two Vectors, an int32 and a byte.
            base.PackMembers(ref p);
            p.Pack_uint32(MagicId);
            p.Pack_uint32(EffectId);
            p.Pack_int64(AttackerId);
            p.Pack_int64(DefenderId);
            p.PackProtocolBase(CastPos);
            p.PackProtocolBase(TargetPos);
            p.Pack_int32(Delay);
            p.Pack_byte(RelationCode);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // Returns the unpacker's position after RelationCode, marking where this message ends
            // in d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            MagicId = u.Get_uint32();
            EffectId = u.Get_uint32();
            AttackerId = u.Get_int64();
            DefenderId = u.Get_int64();
            CastPos = u.GetProtocolBase<Vector>();
            TargetPos = u.GetProtocolBase<Vector>();
            Delay = u.Get_int32();
            RelationCode = u.Get_byte();

        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Numbers print as hex without padding: MagicId 26 gives "1a,", and a Delay of -1
            // gives "ffffffff,".
            sb.AppendFormat("{0:x}", MagicId).Append(',');
            sb.AppendFormat("{0:x}", EffectId).Append(',');
            sb.AppendFormat("{0:x}", AttackerId).Append(',');
            sb.AppendFormat("{0:x}", DefenderId).Append(',');
            // Each Vector is printed through its own ToString inside braces so it forms one group.
            sb.Append('{').Append(CastPos).Append("},");
            sb.Append('{').Append(TargetPos).Append("},");
            sb.AppendFormat("{0:x}", Delay).Append(',');
            sb.AppendFormat("{0:x}", RelationCode).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Null or empty text succeeds and leaves every field as it was.
                return true;
            }

            // A leading '{' starts the base text. p is cut after the first "}," left in t once
            // base.DefaultParse has run, and is left unchanged if no cut is made.
            if (p[0] == '{')
            {
                var t = p.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", System.StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = t.Substring(i + 2);
                    }
                }
            }

            // The parse stops with false at the first failing field; every field before it already
            // holds its newly parsed value.
            if(!ParseUInt(ref p, ref MagicId)) return false;
            if(!ParseUInt(ref p, ref EffectId)) return false;
            if(!ParseLong(ref p, ref AttackerId)) return false;
            if(!ParseLong(ref p, ref DefenderId)) return false;
            if(!ParseProtocol(ref p, out CastPos)) return false;
            if(!ParseProtocol(ref p, out TargetPos)) return false;
            if(!ParseInt(ref p, ref Delay)) return false;
            if(!ParseByte(ref p, ref RelationCode)) return false;


            return true;
        }

        public StageCharacterRelation Relation
        {
            get
            {
                // A plain cast: any byte value converts, including ones that match no named
                // StageCharacterRelation member.
                return (StageCharacterRelation)RelationCode;
            }
            set
            {
                // The cast keeps only the low 8 bits in an unchecked context, so an enum value of
                // 257 would be stored as 1.
                RelationCode = (byte)value;
            }
        }
    }
}
