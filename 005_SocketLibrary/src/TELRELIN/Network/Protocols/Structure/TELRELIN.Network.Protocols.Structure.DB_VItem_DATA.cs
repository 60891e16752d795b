using System;
using System.Linq;
using System.Text;
using TELRELIN.Network;
namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// Protocol structure whose members are packed, unpacked, printed and parsed in declaration
    /// order. All four methods must change together when a field is added or moved.
    /// </summary>
    public class DB_VItem_DATA : ProtocolBase
    {
        /// <summary>
        /// 物品产生ID
        /// </summary>
        public UInt32 uID;
        /// <summary>
        /// 活动额外奖励
        /// </summary>
        public String pActivityAwardName=string.Empty;
        /// <summary>
        /// 物品类型
        /// </summary>
        public Byte cType;
        /// <summary>
        /// 取得时间
        /// </summary>
        public Int64 lRegTime;
        /// <summary>
        /// 手动领取时间
        /// </summary>
        public Int64 lStartTime;
        /// <summary>
        /// 到期时间
        /// </summary>
        public Int64 lExpireTime;
        /// <summary>
        /// 魔晶石
        /// </summary>
        public UInt32 uCrystal;
        /// <summary>
        /// 点数
        /// </summary>
        public UInt32 uPoint;
        /// <summary>
        /// 道具ID
        /// </summary>
        public UInt32 uItem;
        /// <summary>
        /// 卡片ID
        /// </summary>
        public UInt32 uCard;
        /// <summary>
        /// 阶级
        /// </summary>
        public Byte cRank;
        /// <summary>
        /// 描述
        /// </summary>
        public String pDescription;

        /// <summary>
        /// constructor
        /// </summary>
        public DB_VItem_DATA(): base()
        {
            this.ID = ProtocolID.DB_VItem_DATA;
        }
        
        /// <summary>
        /// load from some bytes
        /// </summary>
        /// <param name=d>buffer</param>
        /// <returns>the DB_VItem_DATA instance</returns>
        public static DB_VItem_DATA Load(byte[] d)
        {
            DB_VItem_DATA ret = new DB_VItem_DATA();
            ret.Unpack(d);
            return ret;
        }
        /// <summary>
        /// load from string
        /// </summary>
        /// <param name=s>string</param>
        /// <returns>the DB_VItem_DATA instance</returns>
        public static DB_VItem_DATA Load(string s)
        {
            DB_VItem_DATA ret = new DB_VItem_DATA();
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
              // Base members come first, then these. UnpackMembers must read the same types in the
              // same order, or every later field shifts.
              base.PackMembers(ref p);
              p.Pack_uint32(uID);
              // This string sits between fixed-size fields, so nothing after it can be located
              // without reading the string first.
              p.Pack_string(pActivityAwardName);
              p.Pack_byte(cType);
              p.Pack_int64(lRegTime);
              p.Pack_int64(lStartTime);
              p.Pack_int64(lExpireTime);
              p.Pack_uint32(uCrystal);
              p.Pack_uint32(uPoint);
              p.Pack_uint32(uItem);
              p.Pack_uint32(uCard);
              p.Pack_byte(cRank);
              p.Pack_string(pDescription);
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
              uID = u.Get_uint32();
              pActivityAwardName = u.Get_string();
              cType = u.Get_byte();
              lRegTime = u.Get_int64();
              lStartTime = u.Get_int64();
              lExpireTime = u.Get_int64();
              uCrystal = u.Get_uint32();
              uPoint = u.Get_uint32();
              uItem = u.Get_uint32();
              uCard = u.Get_uint32();
              cRank = u.Get_byte();
              pDescription = u.Get_string();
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
              // Numeric fields are written in hexadecimal. A uPoint of 255 prints as "ff", and
              // cRank 10 prints as "a".
              r.AppendFormat("{0:x}", uID).Append( ',' );
              // The two string fields are appended as they are, without hex formatting.
              r.Append( pActivityAwardName ).Append( ',' );
              r.AppendFormat("{0:x}", cType).Append( ',' );
              r.AppendFormat("{0:x}", lRegTime).Append( ',' );
              r.AppendFormat("{0:x}", lStartTime).Append( ',' );
              r.AppendFormat("{0:x}", lExpireTime).Append( ',' );
              r.AppendFormat("{0:x}", uCrystal).Append( ',' );
              r.AppendFormat("{0:x}", uPoint).Append( ',' );
              r.AppendFormat("{0:x}", uItem).Append( ',' );
              r.AppendFormat("{0:x}", uCard).Append( ',' );
              r.AppendFormat("{0:x}", cRank).Append( ',' );
              r.Append( pDescription ).Append( ',' );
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
              // Fields are read in the order DefaultToString writes them. The first failure
              // returns false, and fields already read keep their new values.
              if (!ParseUInt(ref p, ref uID))
                    return false;
              if (!ParseString(ref p, ref pActivityAwardName))
                    return false;
              if (!ParseByte(ref p, ref cType))
                    return false;
              if (!ParseLong(ref p, ref lRegTime))
                    return false;
              if (!ParseLong(ref p, ref lStartTime))
                    return false;
              if (!ParseLong(ref p, ref lExpireTime))
                    return false;
              if (!ParseUInt(ref p, ref uCrystal))
                    return false;
              if (!ParseUInt(ref p, ref uPoint))
                    return false;
              if (!ParseUInt(ref p, ref uItem))
                    return false;
              if (!ParseUInt(ref p, ref uCard))
                    return false;
              if (!ParseByte(ref p, ref cRank))
                    return false;
              // pDescription is last, so it is read from whatever text remains after cRank.
              if (!ParseString(ref p, ref pDescription))
                    return false;
              return true;
        }
    }
}
