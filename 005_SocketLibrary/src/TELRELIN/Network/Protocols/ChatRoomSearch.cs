/*
 * Defines the four chat room search messages: C2M_ChatRoomSearch and M2A_ChatRoomSearch carry a
 * search keyword, with M2A also carrying a loginID, while A2M_ChatRoomSearch and
 * M2C_ChatRoomSearch carry an array of DB_ChatRoom_Data_Simple results. Each class turns itself
 * into bytes or comma-separated text and back. Packing writes an optional 32-bit ID, then the base
 * class members, then the class's own fields in declared order, and unpacking must read them in
 * exactly that order. In the text form, any base class text sits in a leading {...}, block, and
 * one comma-terminated entry follows per field; DefaultParse consumes these in the same sequence.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_ChatRoomSearch 服务器与客户端/主控制器  聊天室检索通知
namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Derives from ProtocolToClient rather than ProtocolBase, so whatever ProtocolToClient packs
    /// comes before SearchResult on the wire. SearchResult starts as an empty array, not null, so a
    /// fresh message already has a usable list.
    /// </summary>
    public class A2M_ChatRoomSearch : ProtocolToClient
    {
    	//搜索结果
        public Structure.DB_ChatRoom_Data_Simple[] SearchResult = new Structure.DB_ChatRoom_Data_Simple[0];

        public A2M_ChatRoomSearch()
        {
            ID=ProtocolID.A2M_ChatRoomSearch;
        }
        /// <summary>
        /// Returns a fresh instance, so any field that the data does not supply keeps its
        /// constructor value.
        /// </summary>
        public static A2M_ChatRoomSearch Load(byte[] d)
        {
            A2M_ChatRoomSearch a=new A2M_ChatRoomSearch();
            a.Unpack(d);
            return a;
        }
        public static A2M_ChatRoomSearch Load(string s)
        {
            A2M_ChatRoomSearch a=new A2M_ChatRoomSearch();
            a.Parse(s);
            return a;
        }
        /// <summary>
        /// With packID true, the ID goes first as an unsigned 32-bit value, ahead of every member.
        /// The bytes must then be read with unpackID true, or the reader will take the ID bytes as
        /// member data.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p=new BinaryPacker();
            if( packID ) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        /// <summary>
        /// Base members are written before SearchResult, and UnpackMembers reads them in the same
        /// order; swapping either side misaligns every later field.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(SearchResult);
        }
        /// <summary>
        /// Returns the unpacker's Index after reading, that is, how far into d this message
        /// extends, counting the ID when unpackID is true.
        /// </summary>
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            // The field is reassigned to the array that the unpacker returns; the previous array
            // is not filled in place.
            SearchResult=p.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ChatRoom_Data_Simple>();
        }
        /// <summary>
        /// With base text B and results printed as R, the output is {B},R, and with empty base text
        /// it is just R, followed by a comma.
        /// </summary>
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The braces are added only when the base produced text, so an empty base leaves no {}
            // marker for DefaultParse to find.
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.Append(ProtocolBase.ArrayToString(SearchResult)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        public override bool DefaultParse(ref string s)
        {
            // Null or empty input counts as success and leaves SearchResult untouched.
            if(string.IsNullOrEmpty(s)) return true;
            // A leading brace marks the base block. The base parses the text after the brace, then
            // s moves past the first "}," so field parsing starts at the results.
            if(s[0]=='{')
            {
                string s1=s.Substring(1);
                if(base.DefaultParse(ref s1)) {
                    // Example: for s = "{x},R," the search runs on s1 = "x},R,", finds i = 1, and
                    // sets s to "R,". If the base parse fails, s keeps its leading brace.
                    int i=s1.IndexOf( "},", StringComparison.Ordinal);
                    if(i>=0) s=s1.Substring(i+2);
                }
            }
            // SearchResult is passed as out, so ParseArray assigns it even when it reports
            // failure.
            if(!ParseArray(ref s, out SearchResult))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Carries only a keyword after the base members, in both the binary and the text form.
    /// </summary>
    public class C2M_ChatRoomSearch : ProtocolBase
    {
        /// <summary>
        /// Starts as null. StringBuilder.Append ignores null, so an unset keyword prints as an
        /// empty entry, just a comma.
        /// </summary>
        public string Keyword=null;

        public C2M_ChatRoomSearch()
        {
            ID=ProtocolID.C2M_ChatRoomSearch;
        }
        public static C2M_ChatRoomSearch Load(byte[] d)
        {
            C2M_ChatRoomSearch a=new C2M_ChatRoomSearch();
            a.Unpack(d);
            return a;
        }
        public static C2M_ChatRoomSearch Load(string s)
        {
            C2M_ChatRoomSearch a=new C2M_ChatRoomSearch();
            a.Parse(s);
            return a;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p=new BinaryPacker();
            if( packID ) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The keyword is the only own field, so the body after the base members is a single
            // packed string.
            p.Pack_string(Keyword);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            Keyword=p.Get_string();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.Append(Keyword).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        public override bool DefaultParse(ref string s)
        {
            if(string.IsNullOrEmpty(s)) return true;
            if(s[0]=='{')
            {
                string s1=s.Substring(1);
                if(base.DefaultParse(ref s1)) {
                    int i=s1.IndexOf( "},", StringComparison.Ordinal);
                    if(i>=0) s=s1.Substring(i+2);
                }
            }
            // ParseString takes both s and Keyword by ref. On failure the method returns false at
            // once.
            if(!ParseString(ref s, ref Keyword))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Same as C2M_ChatRoomSearch plus a 64-bit loginID written after the keyword.
    /// </summary>
    public class M2A_ChatRoomSearch : ProtocolBase
    {
        public string Keyword=null;
        /// <summary>
        /// Has no initializer, so it is 0 on a fresh message. It is packed as a 64-bit integer
        /// after Keyword.
        /// </summary>
        public long loginID;

        public M2A_ChatRoomSearch()
        {
            ID=ProtocolID.M2A_ChatRoomSearch;
        }
        public static M2A_ChatRoomSearch Load(byte[] d)
        {
            M2A_ChatRoomSearch a=new M2A_ChatRoomSearch();
            a.Unpack(d);
            return a;
        }
        public static M2A_ChatRoomSearch Load(string s)
        {
            M2A_ChatRoomSearch a=new M2A_ChatRoomSearch();
            a.Parse(s);
            return a;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p=new BinaryPacker();
            if( packID ) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_string(Keyword);
            p.Pack_int64(loginID);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            Keyword=p.Get_string();
            // loginID is read after Keyword, mirroring PackMembers.
            loginID=p.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.Append(Keyword).Append(',');
            // The {0:x} format prints lowercase hexadecimal: 255 becomes ff, and a negative value
            // shows its two's-complement digits, so -1 becomes ffffffffffffffff.
            str.AppendFormat("{0:x}",loginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        public override bool DefaultParse(ref string s)
        {
            if(string.IsNullOrEmpty(s)) return true;
            if(s[0]=='{')
            {
                string s1=s.Substring(1);
                if(base.DefaultParse(ref s1)) {
                    int i=s1.IndexOf( "},", StringComparison.Ordinal);
                    if(i>=0) s=s1.Substring(i+2);
                }
            }
            if(!ParseString(ref s, ref Keyword))
                return false;
            // The loginID is parsed only after the keyword has been consumed, matching the order
            // in which DefaultToString writes them. If the keyword fails to parse, loginID is left
            // unchanged.
            if(!ParseLong(ref s, ref loginID))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Holds the same result list as A2M_ChatRoomSearch but is built on ProtocolBase, so only
    /// ProtocolBase's members come before SearchResult.
    /// </summary>
    public class M2C_ChatRoomSearch : ProtocolBase
    {
    	//搜索结果
        public Structure.DB_ChatRoom_Data_Simple[] SearchResult = new Structure.DB_ChatRoom_Data_Simple[0];

        public M2C_ChatRoomSearch()
        {
            ID=ProtocolID.M2C_ChatRoomSearch;
        }
        public static M2C_ChatRoomSearch Load(byte[] d)
        {
            M2C_ChatRoomSearch a=new M2C_ChatRoomSearch();
            a.Unpack(d);
            return a;
        }
        public static M2C_ChatRoomSearch Load(string s)
        {
            M2C_ChatRoomSearch a=new M2C_ChatRoomSearch();
            a.Parse(s);
            return a;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p=new BinaryPacker();
            if( packID ) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(SearchResult);
        }
        public override int DefaultUnpack(byte[] d,bool unpackID)
        {
            BinaryUnpacker p=new BinaryUnpacker(d);
            if( unpackID ) ID=(ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            // Reads the result array last, after the base members, as PackMembers wrote it.
            SearchResult=p.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ChatRoom_Data_Simple>();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.Append(ProtocolBase.ArrayToString(SearchResult)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(str);
        }
        public override bool DefaultParse(ref string s)
        {
            if(string.IsNullOrEmpty(s)) return true;
            if(s[0]=='{')
            {
                string s1=s.Substring(1);
                if(base.DefaultParse(ref s1)) {
                    int i=s1.IndexOf( "},", StringComparison.Ordinal);
                    if(i>=0) s=s1.Substring(i+2);
                }
            }
            // As in A2M_ChatRoomSearch, the out argument means SearchResult is reassigned even
            // when parsing fails.
            if(!ParseArray(ref s, out SearchResult))
                return false;
            return true;
        }
    }

}
