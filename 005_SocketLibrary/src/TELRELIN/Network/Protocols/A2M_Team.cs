/*
 * Converts a message holding a friend-name array (MyFriends) and one DB_FRIEND_DATA record (Self)
 * between an object, a binary buffer and a comma-separated text line. The binary form is an
 * optional u32 ID, then the base members, then MyFriends, then Self. The text form is an optional
 * "{base}," group followed by the same two fields in the same order. Pack and unpack, and print
 * and parse, must list the fields identically, or every later field is misread.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class A2M_Team
        : ProtocolBase
    {
        
        /// <summary>
        /// Starts as an empty array, not null, so a freshly built message can be packed as is;
        /// UnpackMembers and DefaultParse replace the array rather than fill it.
        /// </summary>
        public string[] MyFriends = new string[0];
        public DB_FRIEND_DATA Self = new DB_FRIEND_DATA();
    
        public A2M_Team()
        {
            ID = ProtocolID.A2M_Team;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static A2M_Team Load(byte[] d)
        {
            A2M_Team p = new A2M_Team();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static A2M_Team Load(string s)
        {
            A2M_Team p = new A2M_Team();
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
            // Base members are written before this class's own fields, and UnpackMembers reads
            // them in that same order.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(MyFriends);
            p.PackProtocolBase(Self);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // The unpacker's position after the last read, which tells the caller where this
            // message ended inside d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            MyFriends = u.GetArray_string();
            Self = u.GetProtocolBase<DB_FRIEND_DATA>();

        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            // Base text is wrapped as "{...}," only when it is non-empty; otherwise the line
            // starts directly with the MyFriends text.
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.Append(ArrayToString(MyFriends)).Append(',');
            // Self is printed through its own ToString and enclosed in braces so the nested record
            // stays a single group in the line.
            sb.Append('{').Append(Self).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading '{' marks base text. p is moved past the first "}," that remains in t
            // after base.DefaultParse has run. If the base parse fails or no "}," is found, p
            // keeps its leading '{'.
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

            // Returns false at the first field that fails to parse; MyFriends may already have
            // been replaced by then.
            if (!ParseArray(ref p, out MyFriends)) return false;
            if(!ParseProtocol(ref p, out Self)) return false;


            return true;
        }
    }
}
