using System;
using System.Linq;
using System.Text;
using TELRELIN.Network;
using TELRELIN.GameData;
namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 世界BOSS數據
    /// </summary>
    public class DB_WORLDBOSS_DATA : ProtocolBase
    {
        /// <summary>
        /// 英雄Id
        /// </summary>
        public string InviteID=string.Empty;
        /// <summary>
        /// 玩家名稱
        /// </summary>
        public string Name= string.Empty;
        /// <summary>
        /// 等级
        /// </summary>
        public Byte Level;
        /// <summary>
        /// 战绩
        /// </summary>
        public Int64 Score;
        /// <summary>
        /// 单次世界BOSS排名
        /// </summary>
        public UInt32 Rank;
        /// <summary>
        /// 上一次战绩
        /// </summary>
        public Int64 LastScore;
        /// <summary>
        /// 上一次世界BOSS排名
        /// </summary>
        public UInt32 LastRank;
        /// <summary>
        /// 世界BOSS参与次数
        /// </summary>
        public UInt32 Times;
        /// <summary>
        /// 排名領獎資格
        /// </summary>
        public uint[] Awards = new uint[0];
        /// <summary>
        /// 百分比積分
        /// </summary>
        public Int32 Percent;
        /// <summary>
        /// 百分比積分上次
        /// </summary>
        public Int32 LastPercent;
        /// <summary>
        /// 世界BOSS次数更新时间
        /// </summary>
        public DateTime UpdateTime;

        /// <summary>
        /// constructor
        /// </summary>
        public DB_WORLDBOSS_DATA(): base()
        {
            // The constructor stamps the protocol ID, so Load, Create and every other path start
            // with it set before any unpack or parse.
            this.ID = ProtocolID.DB_WORLDBOSS_DATA;
        }
        
        /// <summary>
        /// load from some bytes
        /// </summary>
        /// <param name=d>buffer</param>
        /// <returns>the DB_WORLDBOSS_DATA instance</returns>
        public static DB_WORLDBOSS_DATA Load(byte[] d)
        {
            DB_WORLDBOSS_DATA ret = new DB_WORLDBOSS_DATA();
            ret.Unpack(d);
            return ret;
        }
        /// <summary>
        /// load from string
        /// </summary>
        /// <param name=s>string</param>
        /// <returns>the DB_WORLDBOSS_DATA instance</returns>
        public static DB_WORLDBOSS_DATA Load(string s)
        {
            DB_WORLDBOSS_DATA ret = new DB_WORLDBOSS_DATA();
            ret.Parse(s);
            return ret;
        }

        /// <summary>
        /// default pack function, include the protocol id
        /// </summary>
        /// <param name=packID>if set with true, pack the protocol id.</param>
        /// <returns>if packID be set with true, the packed bytes will include the protocol id, otherwise without it.</returns>
        public override byte[] DefaultPack(bool packID) 
        {
              BinaryPacker p = new BinaryPacker();
              if (packID) 
              {
                    // The ID goes first as an unsigned 32-bit value, and only when packID is true;
                    // DefaultUnpack must be called with the same flag or every field shifts by
                    // four bytes.
                    p.PackU32(( uint )this.ID);
              }
              this.PackMembers(ref p);
              return p.GetBuffer();
        }
        
        /// <summary>
        /// pack members, all derived class need re-implement it when you add members
        /// </summary>
        /// <param name=p>packer</param>
        public override void PackMembers(ref BinaryPacker p)
        {
              // Wire order is base members, then these twelve fields; UnpackMembers must read the
              // same types in exactly this order, or every later field is misread.
              base.PackMembers(ref p);
              p.Pack_string(InviteID);
              p.Pack_string(Name);
              p.Pack_byte(Level);
              p.Pack_int64(Score);
              p.Pack_uint32(Rank);
              p.Pack_int64(LastScore);
              p.Pack_uint32(LastRank);
              p.Pack_uint32(Times);
              p.PackArray(Awards);
              p.Pack_int32(Percent);
              p.Pack_int32(LastPercent);
              p.Pack_datetime(UpdateTime);
        }
        
        /// <summary>
        /// default unpack function, include the protocol id
        /// </summary>
        /// <param name=d>the buffer bytes that need to unpack</param>
        /// <param name=unpackID>if set with true, read the head 4 bytes as the protocol id and check it.</param>
        /// <returns>the unpack index, -1 if error occurs</returns>
        public override int DefaultUnpack(byte[] d, bool unpackID) 
        {
              BinaryUnpacker u = new BinaryUnpacker(d);
              if (unpackID) 
              {
                    // The value read here replaces the ID the constructor set.
                    this.ID = ( ProtocolID )u.GetU32();
              }
              this.UnpackMembers(ref u);
              return u.Index;
        }
        
        /// <summary>
        /// unpack all members, all derived class need re-implement it when you add members
        /// </summary>
        /// <param name=u>BinaryUnpacker that used to unpack</param>
        /// <returns>unpack index</returns>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
              base.UnpackMembers(ref u);
              InviteID = u.Get_string();
              Name = u.Get_string();
              Level = u.Get_byte();
              Score = u.Get_int64();
              Rank = u.Get_uint32();
              LastScore = u.Get_int64();
              LastRank = u.Get_uint32();
              Times = u.Get_uint32();
              Awards = u.GetArray_uint32();
              Percent = u.Get_int32();
              LastPercent = u.Get_int32();
              UpdateTime = u.Get_datetime();
        }
        
        /// <summary>
        /// convert all members to a string
        /// </summary>
        /// <returns>the converted string</returns>
        public override string DefaultToString() 
        {
              // Base members are wrapped in braces only when they produce text; DefaultParse looks
              // for that leading brace and the closing "},".
              System.Text.StringBuilder r = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
              if (r.Length > 0) 
              {
                    r.Insert(0, '{').Append("},");
              }
              r.Append( InviteID ).Append( ',' );
              r.Append( Name ).Append( ',' );
              // Integers are written in hex without prefix: Level 10 gives "a", and a Score of -1
              // gives "ffffffffffffffff".
              r.AppendFormat("{0:x}", Level).Append( ',' );
              r.AppendFormat("{0:x}", Score).Append( ',' );
              r.AppendFormat("{0:x}", Rank).Append( ',' );
              r.AppendFormat("{0:x}", LastScore).Append( ',' );
              r.AppendFormat("{0:x}", LastRank).Append( ',' );
              r.AppendFormat("{0:x}", Times).Append( ',' );
              r.Append(ArrayToString(Awards)).Append( ',' );
              r.AppendFormat("{0:x}", Percent).Append( ',' );
              r.AppendFormat("{0:x}", LastPercent).Append( ',' );
              // Only whole seconds are kept, so a round trip through text drops milliseconds and
              // the DateTime kind. The '/' is the culture's date separator.
              r.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", UpdateTime).Append( ',' );
              return ProtocolStringBuilderCache.GetStringAndRelease(r);
        }
        
        /// <summary>
        /// convert a string to the members, all derived class need re-implement it when you add members
        /// </summary>
        /// <param name=p>string that need to be convert</param>
        /// <returns>unpack index, -1 if error occurs</returns>
        public override bool DefaultParse(ref string p) 
        {
              // Null or empty text counts as success and leaves every field as it was.
              if (string.IsNullOrEmpty(p))
                    return true;
              if (p[0] == '{') 
              {
                    string np = p.Substring(1);
                    // p is only moved past the base block when the base parse succeeds and "}," is
                    // found.
                    if (base.DefaultParse(ref np))
                    {
                          int match = np.IndexOf("},", StringComparison.Ordinal);
                          if (match >= 0)
                                p = np.Substring(match + 2);
                    }
              }
              // Fields are read in DefaultToString order; the first failure returns false, with
              // earlier fields already overwritten and later ones untouched.
              if (!ParseString(ref p, ref InviteID))
                    return false;
              if (!ParseString(ref p, ref Name))
                    return false;
              if (!ParseByte(ref p, ref Level))
                    return false;
              if (!ParseLong(ref p, ref Score))
                    return false;
              if (!ParseUInt(ref p, ref Rank))
                    return false;
              if (!ParseLong(ref p, ref LastScore))
                    return false;
              if (!ParseUInt(ref p, ref LastRank))
                    return false;
              if (!ParseUInt(ref p, ref Times))
                    return false;
              if (!ParseArray(ref p, out Awards))
                    return false;
              if (!ParseInt(ref p, ref Percent))
                    return false;
              if (!ParseInt(ref p, ref LastPercent))
                    return false;
              if (!ParseTime(ref p, ref UpdateTime))
                    return false;
              return true;
        }
        /// <summary>
        /// 今日使用次數達到上限
        /// </summary>
        /// <param name="systemTime">目前時間</param>
        public bool IsTimesLimit(DateTime systemTime)
        {
            var rTimes = this.Times;
            // A count stamped on another calendar day never blocks, so an old Times needs no reset
            // before this check. Only the date part is compared.
            if (this.UpdateTime.Date != systemTime.Date) return false;
            // The cap is the first nParam of the setting with key 400; reaching it counts as the
            // limit, not only going past it.
            return rTimes >= _GAME_SETTING_<uint, _PRICE_>.GetData(400).nParam[0] ? true : false;
        }

        ///<summary>
        /// 結算時
        ///</summary>
        public void CalResult()
        {
            // Current values are copied to the Last fields before being zeroed; reversing the
            // order would store zeros. Awards and UpdateTime are left as they are.
            this.LastRank = this.Rank;
            this.LastScore = this.Score;
            this.LastPercent = this.Percent;
            this.Times = 0;
            this.Rank = 0;
            this.Score = 0;
            this.Percent = 0;
        }

        /// <summary>
        /// 取得符合的獎勵
        /// </summary>
        public uint GetAward()
        {
            int Arg = 0;
            _WORLDBOSS_ settings;
            // Settings are scanned by index until GetByIndex returns null; the first match wins,
            // so table order decides overlapping bands.
            while ((settings = _GAME_SETTING_<uint, _WORLDBOSS_>.GetByIndex(Arg)) != null)
            {
                // A rank band needs RankUp of at least 1 and RankUp no greater than RankDown, with
                // both ends inclusive; Rank 0 never matches one.
                if (settings.RankUp > 0 && settings.RankUp <= settings.RankDown 
                    && (Rank >= settings.RankUp && Rank <= settings.RankDown))
                {
                    return settings.id;
                }
                // Rows with both rank bounds zero are percent bands, checked against Percent times
                // 1000: Percent 5 gives 5000 and matches PercentUP 0 with PercentDown 10000. The
                // product is computed in Int32.
                if (settings.RankUp == 0 && settings.RankDown == 0
                    && (settings.PercentUP >= 0 && settings.PercentUP  < settings.PercentDown 
                    && (settings.PercentUP  <= Percent * 1000) && (settings.PercentDown >= Percent * 1000)))
                {
                    return settings.id;
                }
                Arg++;
            }
            // 0 means no row matched.
            return 0;

        }

        /// <summary>
        /// 新建物件
        /// </summary>
        public static DB_WORLDBOSS_DATA Create( string Name , string InviteID ,byte Level)
        {
            // UpdateTime stays at default(DateTime), so IsTimesLimit returns false for any other
            // date until it is set.
            return new DB_WORLDBOSS_DATA() { InviteID = InviteID    , 
                                            Name = Name , Level = Level ,
                                            Score = 0 , Rank = 0 , LastScore = 0 , 
                                            LastRank = 0 , Times = 0 , Awards = new uint[0] , 
                                            Percent = 0 , LastPercent = 0 };
        }
    }


}
