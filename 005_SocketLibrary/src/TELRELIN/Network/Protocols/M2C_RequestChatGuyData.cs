/*
 * Holds a result byte, two status flags, a DB_CLIENT_DATA record, an intro string, six combat
 * stats, an element attack array, a quest list, weapon and suit item values with their ranks, a
 * ranking number and a job level. PackMembers writes them after the base members, UnpackMembers
 * and DefaultParse read them back, and DefaultToString prints them. All four follow one shared
 * order, which differs in one place from the order of the field declarations. Load(byte[]) and
 * Load(string) build an instance and fill it through the inherited Unpack or Parse.
 */
using TELRELIN.Network.Protocols.Structure;
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2C_RequestChatGuyData : ProtocolBase
    {
        /// <summary>
        /// Stored as a raw byte rather than as RESULT, so compare it with a cast such as
        /// (byte)RESULT.SUCCESS, which is 0xFF.
        /// </summary>
        public byte cResult;
        public bool isOffline;
        public bool isAtTheSameMapSvrNow;
        /// <summary>
        /// clientDB starts as a new record and sIntro as an empty string, so a partly filled reply
        /// still packs and prints without null members.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA clientDB = new TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA();
        public string sIntro = string.Empty;
        /// <summary>
        /// Each of these six ints goes on the wire as a 32-bit value in exactly this order: MaxHP,
        /// MaxMP, PhyAtk, PhyDef, MagAtk, MagDef.
        /// </summary>
        public int MaxHP, MaxMP, PhyAtk, PhyDef ,MagAtk, MagDef;
        public int[] EleAtks = new int[0];
        public DB_QUEST_DATA[] Quests = new DB_QUEST_DATA[0];
        public UInt32 uItemWeapon, uItemSuit;
        /// <summary>
        /// cJobLV is declared with the rank bytes, but every format places it last, after
        /// uRankingOrder.
        /// </summary>
        public byte cRankWeapon, cRankSuit, cJobLV;
        public UInt32 uRankingOrder;
		
        /// <summary>
        /// Byte-sized so its values 0x00, 0x01 and 0xFF fit cResult exactly.
        /// </summary>
        public enum RESULT : byte
        {
            NONE_ERROR=0x00,
            FAIL_NO_ACC=0x01,
            SUCCESS = 0xFF,
        }
        public M2C_RequestChatGuyData()
        {
            this.ID = ProtocolID.M2C_RequestChatGuyData;
        }
        public static M2C_RequestChatGuyData Load( byte[] d )
        {
            M2C_RequestChatGuyData p = new M2C_RequestChatGuyData();
            p.Unpack( d );
            return p;
        }
        public static M2C_RequestChatGuyData Load( string s )
        {
            M2C_RequestChatGuyData p = new M2C_RequestChatGuyData();
            p.Parse( s );
            return p;
        }
        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            this.PackMembers( ref p );
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_byte( this.cResult );
            p.Pack_boolean( this.isOffline );
            p.Pack_boolean( this.isAtTheSameMapSvrNow );
            // The false flag here must match GetProtocolBase<DB_CLIENT_DATA>(false) in
            // UnpackMembers so both sides agree on the nested record's layout.
            p.PackProtocolBase( this.clientDB, false );
            p.Pack_string( this.sIntro );
            
            p.Pack_int32(this.MaxHP);
            p.Pack_int32(this.MaxMP);
            p.Pack_int32(this.PhyAtk);
            p.Pack_int32(this.PhyDef);
            p.Pack_int32(this.MagAtk);
            p.Pack_int32(this.MagDef);
            p.PackArray(this.EleAtks);


            // Quests is packed as a whole array of nested records right after the element attacks.
            // Its length comes from the array itself, and this class keeps no separate count
            // field.
            p.PackArray(this.Quests);


            p.Pack_uint32(this.uItemWeapon);
            p.Pack_uint32(this.uItemSuit);
            p.Pack_byte(this.cRankWeapon);
            p.Pack_byte(this.cRankSuit);
            // uRankingOrder goes before cJobLV, and UnpackMembers, DefaultToString and
            // DefaultParse all follow this same order.
            p.Pack_uint32(this.uRankingOrder);
            p.Pack_byte(this.cJobLV);

        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker( d );
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers( ref u );
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reading mirrors PackMembers step by step. One read out of place shifts every later
            // field, for example reading a byte where a 32-bit value was packed.
            this.cResult = u.Get_byte();
            this.isOffline = u.Get_boolean();
            this.isAtTheSameMapSvrNow = u.Get_boolean();
            this.clientDB = u.GetProtocolBase<DB_CLIENT_DATA>(false);
            this.sIntro = u.Get_string();

            this.MaxHP = u.Get_int32();
            this.MaxMP = u.Get_int32();
            this.PhyAtk = u.Get_int32();
            this.PhyDef = u.Get_int32();
            this.MagAtk = u.Get_int32();
            this.MagDef = u.Get_int32();
            this.EleAtks = u.GetArray_int32();


            this.Quests = u.GetArray_ProtocolBase<DB_QUEST_DATA>();
            this.uItemWeapon = u.Get_uint32();
            this.uItemSuit = u.Get_uint32();
            this.cRankWeapon = u.Get_byte();
            this.cRankSuit = u.Get_byte();
            this.uRankingOrder = u.Get_uint32();
            this.cJobLV = u.Get_byte();

        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append( base.DefaultToString() );
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // Numbers print as lowercase hex without a prefix. A cResult of RESULT.SUCCESS gives
            // "ff,", a MaxHP of 1200 gives "4b0," and a MaxHP of -1 gives "ffffffff,".
            s.AppendFormat("{0:x}", this.cResult).Append(',');
            // Flags are printed as "1," or "0," rather than as true or false.
            s.Append(this.isOffline ? "1," : "0,");
             s.Append(this.isAtTheSameMapSvrNow ? "1," : "0,");
            s.Append('{').Append(this.clientDB).Append("},");
            // sIntro is appended as it is, without quoting or escaping, so the comma after it is
            // the only boundary between it and MaxHP.
            s.Append(this.sIntro).Append(',');

            s.AppendFormat("{0:x}", this.MaxHP).Append(',');
            s.AppendFormat("{0:x}", this.MaxMP).Append(',');
            s.AppendFormat("{0:x}", this.PhyAtk).Append(',');
            s.AppendFormat("{0:x}", this.PhyDef).Append(',');
            s.AppendFormat("{0:x}", this.MagAtk).Append(',');
            s.AppendFormat("{0:x}", this.MagDef).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.EleAtks)).Append(',');

            
            s.Append(ProtocolBase.ArrayToString(this.Quests)).Append(',');


            s.AppendFormat("{0:x}", this.uItemWeapon).Append(',');
            s.AppendFormat("{0:x}", this.uItemSuit).Append(',');
            s.AppendFormat("{0:x}", this.cRankWeapon).Append(',');
            s.AppendFormat("{0:x}", this.cRankSuit).Append(',');
            s.AppendFormat("{0:x}", this.uRankingOrder).Append(',');
            s.AppendFormat("{0:x}", this.cJobLV).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease( s );
        }
        public override bool DefaultParse(ref string p)
        {
            if (!String.IsNullOrEmpty(p))
            {
                if (p[0] == '{')
                {
                    string s = p.Substring(1);
                    if (base.DefaultParse(ref s))
                    {
                        int i = s.IndexOf("},", StringComparison.Ordinal);
                        if (i >= 0)
                        {
                            p = s.Substring(i + 2);
                        }
                    }
                }
                // Fields are taken from p strictly in pack order. The first helper that returns
                // false ends the parse with false, and the fields after it keep their previous
                // values.
                if (!ProtocolBase.ParseByte(ref p, ref this.cResult))
                {
                    return false;
                }
                if (!ProtocolBase.ParseBool(ref p, ref this.isOffline))
                {
                    return false;
                }
                if (!ProtocolBase.ParseBool(ref p, ref this.isAtTheSameMapSvrNow))
                {
                    return false;
                }
                if (!ProtocolBase.ParseProtocol<DB_CLIENT_DATA>(ref p, out this.clientDB))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.sIntro))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.MaxHP))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.MaxMP))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.PhyAtk))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.PhyDef))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.MagAtk))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.MagDef))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray(ref p, out this.EleAtks))
                {
                    return false;
                }


                // The quest records are read as one array of DB_QUEST_DATA, right after EleAtks.
                if (!ProtocolBase.ParseArray<DB_QUEST_DATA>(ref p, out this.Quests))
                {
                    return false;
                }


                if (!ProtocolBase.ParseUInt(ref p, ref this.uItemWeapon))
                {
                    return false;
                }
                if (!ProtocolBase.ParseUInt(ref p, ref this.uItemSuit))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cRankWeapon))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cRankSuit))
                {
                    return false;
                }
                // uRankingOrder is read before cJobLV, as it was written.
                if (!ProtocolBase.ParseUInt(ref p, ref this.uRankingOrder))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cJobLV))
                {
                    return false;
                }
            }

            // Reached when every field parsed or when p was null or empty; in the empty case no
            // field is changed.
            return true;
        }
        #endregion
    }

}
