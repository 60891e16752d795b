using System;
using System.Linq;
using System.Text;
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    ///保存时间
    /// </summary>
    public class DB_TREASURE_DATA : ProtocolBase
    {
        /// <summary>
        /// 开始抽取时间
        /// </summary>
        public Int64 GetTime;
        /// <summary>
        /// 模板ID
        /// </summary>
        public UInt32 TreasureID;
        /// <summary>
        /// 抽取ID
        /// </summary>
        public Int64 NotifyID;

        /// <summary>
        /// constructor
        /// </summary>
        public DB_TREASURE_DATA(): base()
        {
            this.ID = ProtocolID.DB_TREASURE_DATA;
        }
        
        /// <summary>
        /// load from some bytes
        /// </summary>
        /// <param name=d>buffer</param>
        /// <returns>the DB_TREASURE_DATA instance</returns>
        public static DB_TREASURE_DATA Load(byte[] d)
        {
            DB_TREASURE_DATA ret = new DB_TREASURE_DATA();
            ret.Unpack(d);
            return ret;
        }
        /// <summary>
        /// load from string
        /// </summary>
        /// <param name=s>string</param>
        /// <returns>the DB_TREASURE_DATA instance</returns>
        public static DB_TREASURE_DATA Load(string s)
        {
            DB_TREASURE_DATA ret = new DB_TREASURE_DATA();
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
                    // The id goes ahead of the members, so the reader must unpack with unpackID
                    // set the same way.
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
              // This write order is the wire layout. UnpackMembers must read the same fields with
              // the same types in the same order.
              base.PackMembers(ref p);
              p.Pack_int64(GetTime);
              p.Pack_uint32(TreasureID);
              p.Pack_int64(NotifyID);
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
                    // The leading value overwrites ID with whatever the buffer holds.
                    this.ID = ( ProtocolID )u.GetU32();
              }
              this.UnpackMembers(ref u);
              // Index is how far into d the members ran.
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
              GetTime = u.Get_int64();
              TreasureID = u.Get_uint32();
              NotifyID = u.Get_int64();
        }
        
        /// <summary>
        /// convert all members to a string
        /// </summary>
        /// <returns>the converted string</returns>
        public override string DefaultToString() 
        {
              System.Text.StringBuilder r = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
              if (r.Length > 0) 
              {
                    // The base text is wrapped as "{...}," so DefaultParse can find and drop it.
                    r.Insert(0, '{').Append("},");
              }
              // Numbers are written in hexadecimal.
              r.AppendFormat("{0:x}", GetTime).Append( ',' );
              r.AppendFormat("{0:x}", TreasureID).Append( ',' );
              r.AppendFormat("{0:x}", NotifyID).Append( ',' );
              return ProtocolStringBuilderCache.GetStringAndRelease(r);
        }
        
        /// <summary>
        /// convert a string to the members, all derived class need re-implement it when you add members
        /// </summary>
        /// <param name=p>string that need to be convert</param>
        /// <returns>unpack index, -1 if error occurs</returns>
        public override bool DefaultParse(ref string p) 
        {
              // Null or empty input counts as success and leaves every field unchanged.
              if (string.IsNullOrEmpty(p))
                    return true;
              if (p[0] == '{') 
              {
                    string np = p.Substring(1);
                    if (base.DefaultParse(ref np))
                    {
                          int match = np.IndexOf("},", StringComparison.Ordinal);
                          // Moves p past the "}," that closes the base part.
                          if (match >= 0)
                                p = np.Substring(match + 2);
                    }
              }
              // Fields are read in write order. A failure stops here, and fields already read keep
              // their new values.
              if (!ParseLong(ref p, ref GetTime))
                    return false;
              if (!ParseUInt(ref p, ref TreasureID))
                    return false;
              if (!ParseLong(ref p, ref NotifyID))
                    return false;
              return true;
        }
        /// <summary>
        /// 抽卡结束时间 GetTime + 10分钟
        /// </summary>
        public Int64 EndTime
        {
            get
            {
                // Zero means no draw has started. It yields 0, not a time ten minutes after
                // DateTime.MinValue.
                if (this.GetTime == 0)
                    return 0;
                // GetTime is read as DateTime ticks of 100 ns, so ten minutes adds 6,000,000,000;
                // 638,000,000,000,000,000 becomes 638,000,006,000,000,000. A negative tick count
                // makes the constructor throw, and AddMinutes throws past DateTime.MaxValue.
                var temp = new DateTime( this.GetTime );
                temp= temp.AddMinutes(10);
                return temp.Ticks;
            }
        }
    }
}
