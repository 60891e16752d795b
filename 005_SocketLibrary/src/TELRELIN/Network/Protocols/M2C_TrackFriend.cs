/*
 * Converts a message with a result byte (cResult) and a DB_CLIENT_DATA record (Friend) between an
 * object, a binary buffer and a text line. It also declares the RESULT enum. Binary order is an
 * optional u32 ID, the base members, cResult, then Friend. Text order is an optional "{base},"
 * group, cResult in hex, then Friend in braces. The member order must match across pack, unpack,
 * print and parse.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class M2C_TrackFriend
        : ProtocolBase
    {
        
        public byte cResult;
        /// <summary>
        /// Preset to an empty record so packing never starts without one; unpacking and parsing
        /// replace the instance.
        /// </summary>
        public DB_CLIENT_DATA Friend = new DB_CLIENT_DATA();
    
        public M2C_TrackFriend()
        {
            ID = ProtocolID.M2C_TrackFriend;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2C_TrackFriend Load(byte[] d)
        {
            M2C_TrackFriend p = new M2C_TrackFriend();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2C_TrackFriend Load(string s)
        {
            M2C_TrackFriend p = new M2C_TrackFriend();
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
            // Base members go before cResult and Friend, matching UnpackMembers.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_byte(cResult);
            p.PackProtocolBase(Friend);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // Returns the unpacker's index after Friend.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cResult = u.Get_byte();
            Friend = u.GetProtocolBase<DB_CLIENT_DATA>();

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
            // Example: a cResult of 3 with empty base text starts the line "3," followed by
            // Friend's text in braces.
            sb.AppendFormat("{0:x}", cResult).Append(',');
            sb.Append('{').Append(Friend).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Empty input is accepted with no change to any field.
                return true;
            }

            // p is cut after the first "}," remaining in t after the base parse. If the base fails
            // or no marker exists, p still begins with '{'.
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

            // Returns false at the first failing field; cResult may already be overwritten when
            // Friend fails.
            if(!ParseByte(ref p, ref cResult)) return false;
            if(!ParseProtocol(ref p, out Friend)) return false;


            return true;
        }
        
        /// <summary>
        /// Members are numbered from 0 in declaration order: DATA_ERROR is 0, FAIL_MAX_TRACKER is 3
        /// and FAIL_TARGET_SELF is 7. Inserting or reordering members changes the value of every
        /// member after that point.
        /// </summary>
        public enum RESULT
        {
            DATA_ERROR,
            SUCCESS_UPDATE_TRAKCER,
            SUCCESS_UPDATE_TARGET,
            FAIL_MAX_TRACKER,
            FAIL_MAX_TARGET,
            FAIL_ALREADY_TRACKED,
            FAIL_IN_YOUR_BLACKLIST,
            FAIL_TARGET_SELF,
        }
    }
}
