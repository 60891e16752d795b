/*
 * Defines the quest record as a protocol structure: quest id, an int parameter array, the attrib
 * array of packed progress values and a finish time. Packing and unpacking write these after the
 * base members in a fixed order. The text form uses hex numbers, comma-separated arrays and a
 * formatted date. Normalization corrects attrib's length after loading so the indexed accessors in
 * the Progress part can use it. Reset and CleanUp rewrite the progress fields, either to start the
 * quest over or to mark it abandoned.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_QUEST_DATA
        : ProtocolBase
    {
        public UInt32 questId;
        public Int32[] param = new Int32[0];

        //meaning of each index
        public enum ATTRIB_TYPE : byte
        {
            REPORT_COUNT = 0,
            TIME_START = 1,
            STATE = 2,
            MAX = 3,
        }

        /// <summary>
        /// each element represents a long/int64; all 3 elements are actually a single struct
        /// </summary>
        public Int64[] attrib = new Int64[(int)ATTRIB_TYPE.MAX];

        /// <summary>
        /// in Int64 , Updated here .STATE { get; set; }
        /// </summary>
        public enum STATE : Int64
        {
            JUST_ADD = 0,
            STARTED = 1,
            FAILED = 2,
            DONE = 3,
            REPORTED = 4,
            ABANDONED = 5,
            /// <summary>
            /// this state occurs also when quest is NOT submit . and still in the Quest-board
            /// </summary>
            NULL = Int64.MaxValue,
        }

        /// <summary>
        /// DateTime.MinValue marks a quest that is still ongoing, and IsOnGoing compares against
        /// it.
        /// </summary>
        public DateTime finish = DateTime.MinValue;
        public DB_QUEST_DATA()
        {
            ID = ProtocolID.DB_QUEST_DATA;
        }

        public static DB_QUEST_DATA Load(byte[] d)
        {
            var v = new DB_QUEST_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_QUEST_DATA Load(string s)
        {
            var v = new DB_QUEST_DATA();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {          
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_uint32(this.questId);
            p.PackArray(this.param);
            p.PackArray(this.attrib);
            // finish goes last, after both arrays, so the binary layout is quest id, param,
            // attrib, finish.
            p.Pack_datetime(this.finish);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.questId = u.Get_uint32();
            this.param = u.GetArray_int32();
            this.attrib = u.GetArray_int64();
            this.finish = u.Get_datetime();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.AppendFormat("{0:x}", this.questId).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.param)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.attrib)).Append(',');
            // The finish time is written as a year/month/day hour:minute:second string rather than
            // in hex. DefaultParse hands that field to ParseTime.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.finish).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                var subP = p.Substring(1);
                if (base.DefaultParse(ref subP))
                {
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseUInt(ref p, ref this.questId)) { return false; }
            if (!ProtocolBase.ParseArray(ref p, out this.param)) { return false; }
            if (!ProtocolBase.ParseArray(ref p, out this.attrib)) { return false; }
            if (!ProtocolBase.ParseTime(ref p, ref this.finish)) { return false; }
            return true;
        }

        public static void Normalization(DB_QUEST_DATA dqd)
        {
            //attrib is long
            if (dqd.attrib.Length != (int)ATTRIB_TYPE.MAX)
            {
                // Array.Resize pads with zeros or truncates, e.g. a two-element array gains a zero
                // STATE slot, which is JUST_ADD.
                Array.Resize(ref dqd.attrib, (int)ATTRIB_TYPE.MAX);
            }
        }

        public void Reset(DateTime dtNow, DB_ACTIVITY_DATA[] activities)
        {
            // param becomes three zeros, and finish returns to MinValue so the quest counts as
            // ongoing again. Clearing the start tick makes IsStart depend only on the time limit.
            this.param = new Int32[3];
            this.finish = DateTime.MinValue;
            this.attrib[(int)ATTRIB_TYPE.TIME_START] = 0;

            // Applies the quest's report-count reset rule using the caller's clock and activities
            // before the state returns to JUST_ADD.
            this.ReportCountReset(dtNow, activities);

            this.state = STATE.JUST_ADD;
        }

        /// <summary>
        /// NO quest submit at anyday before . if player inactive
        /// </summary>
        public void CleanUp()
        {
            this.param = new Int32[3];
            // Setting finish to yesterday makes IsOnGoing false. It also stops the daily branch of
            // IsKeptInDB from keeping the record, since finish is not today.
            var yesterday = DateTime.Today.AddDays(-1);
            this.finish = yesterday;

            this.state = STATE.ABANDONED;
        }
    }
}
