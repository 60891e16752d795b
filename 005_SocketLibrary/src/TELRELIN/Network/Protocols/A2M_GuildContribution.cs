/*
 * Holds the outcome of a guild contribution and converts it to and from two forms: a binary buffer
 * written by BinaryPacker and read by BinaryUnpacker, and a comma-separated text form. PackMembers
 * and UnpackMembers must list the fields in the same order. DefaultToString and DefaultParse must
 * also share one order. In both forms that order is login_id, lDecCrystal, lDecPoint, Guild,
 * Member, bIsSuccess, pMsg, which is not the declaration order. Each static Load overload builds a
 * fresh instance and runs the inherited Unpack or Parse on it.
 */
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 길드 기부 처리 결과 (A → M).
    /// </summary>
    public class A2M_GuildContribution : ProtocolBase
    {
        public long                  login_id      ;
        /// <summary>
        /// Guild and Member start as empty objects, so a freshly built message can be packed or
        /// printed at once. UnpackMembers and DefaultParse assign new instances to these fields
        /// rather than filling the existing ones.
        /// </summary>
        public DB_GUILD_DATA         Guild         = new DB_GUILD_DATA();
        public DB_GUILDMEMBER_DATA   Member        = new DB_GUILDMEMBER_DATA();
        public bool                  bIsSuccess    ;
        public string                pMsg          = string.Empty;
        /// <summary>
        /// lDecCrystal and lDecPoint are declared after pMsg, but in both the binary and the text
        /// form they come straight after login_id.
        /// </summary>
        public long                  lDecCrystal   ;
        public long                  lDecPoint     ;

        ///////////////////////////////////////////////////////////
        public A2M_GuildContribution()
        {
            // Setting ID in the constructor lets DefaultPack write the right identifier without
            // the caller assigning it.
            ID = ProtocolID.A2M_GuildContribution;
        }
        
        /// <summary>
        /// 바이트 배열에서 읽어 온다.
        /// </summary>
        /// <param name="d">포장 데이터.</param>
        public static A2M_GuildContribution Load(byte[] d)
        {
            A2M_GuildContribution proto = new A2M_GuildContribution();
            proto.Unpack(d);
            return proto;
        }
        
        /// <summary>
        /// 문자열에서 읽어 온다.
        /// </summary>
        /// <param name="s">분석할 문자열.</param>
        public static A2M_GuildContribution Load(string s)
        {
            A2M_GuildContribution proto = new A2M_GuildContribution();
            proto.Parse(s);
            return proto;
        }
        
        /// <summary>
        /// 프로토콜을 포장한다.
        /// </summary>
        /// <param name="packID">ID 포함 여부.</param>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID is written first, as a 32-bit unsigned value, only when packID is true. The
            // reader must pass the same choice as unpackID, or every later field is read from the
            // wrong offset.
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        
        /// <summary>
        /// 회원을 나열하여 팩한다.
        /// </summary>
        /// <param name="p">팩커.</param>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64( login_id );
            p.Pack_int64( lDecCrystal );
            p.Pack_int64( lDecPoint );
            // Both nested structures are packed with false, matching the false passed to
            // GetProtocolBase in UnpackMembers.
            p.PackProtocolBase( Guild, false );
            p.PackProtocolBase( Member, false );
            p.Pack_boolean( bIsSuccess );
            p.Pack_string( pMsg );
        }

        /// <summary>
        /// 프로토콜의 포장을 해제한다.
        /// </summary>
        /// <param name="d">포장 데이터.</param>
        /// <param name="unpackID">ID 포함 여부.</param>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // The result is the unpacker's Index after the last member has been read.
            return u.Index;
        }
        
        /// <summary>
        /// 회원을 나열하여 포장을 제거한다.
        /// </summary>
        /// <param name="u">풀 패커.</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            lDecCrystal = u.Get_int64();
            lDecPoint = u.Get_int64();
            Guild = u.GetProtocolBase<DB_GUILD_DATA>( false );
            Member = u.GetProtocolBase<DB_GUILDMEMBER_DATA>( false );
            bIsSuccess = u.Get_boolean();
            pMsg = u.Get_string();
        }
        
        /// <summary>
        /// 문자열로 변환한다.
        /// </summary>
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire( 128 );
			sb.Append( base.DefaultToString() );
			// The base part is wrapped as {base}, only when it printed something. An empty base
			// therefore adds no braces, and DefaultParse then finds no leading brace to strip.
			if( sb.Length > 0 )
			{
				sb.Insert( 0, '{' );
				sb.Append( "}," );
			}
            
            // Numbers print as lowercase hex with no prefix, each followed by a comma, the last
            // field included; for example, a login_id of 255 prints as ff,.
            sb.AppendFormat( "{0:x}", login_id ).Append( ',' );
            sb.AppendFormat( "{0:x}", lDecCrystal ).Append( ',' );
            sb.AppendFormat( "{0:x}", lDecPoint ).Append( ',' );
            sb.Append( '{' ).Append( Guild ).Append( "}," );
            sb.Append( '{' ).Append( Member ).Append( "}," );
            sb.Append( bIsSuccess ? "1,":"0," );
            sb.Append( pMsg ).Append( ',' );

            // GetStringAndRelease both produces the text and returns the builder to the cache, so
            // sb must not be used after this call.
            return ProtocolStringBuilderCache.GetStringAndRelease( sb );
        }
        
        /// <summary>
        /// 문자열을 분석한다.
        /// </summary>
        /// <param name="p">분석할 문자열.</param>
        public override bool DefaultParse(ref string p)
        {
            // A null or empty string counts as success and leaves every field as it was.
            if( string.IsNullOrEmpty( p ) ) return true;
            
			//{ base }, , 
			if( p[0] == '{' )
			{
                string baseString = p.Substring( 1 );
                if( base.DefaultParse( ref baseString ) )
                {
                    // After the base parser has worked on the copy, the first }, left in it ends
                    // the base block, and parsing resumes two characters past it. If no }, is
                    // found, p is left unchanged.
                    int baseEnd = baseString.IndexOf( "}," ,System.StringComparison.Ordinal);
					if( baseEnd >= 0 ) p = baseString.Substring( baseEnd + 2 );
				}
			}
            
            // Fields are read in the order DefaultToString writes them. The first failure returns
            // false, and the fields after it keep their previous values.
            if( !ParseLong( ref p, ref login_id ) ) return false;
            if( !ParseLong( ref p, ref lDecCrystal ) ) return false;
            if( !ParseLong( ref p, ref lDecPoint ) ) return false;
            if( !ParseProtocol<DB_GUILD_DATA>( ref p, out Guild ) ) return false;
            if( !ParseProtocol<DB_GUILDMEMBER_DATA>( ref p, out Member ) ) return false;
            if( !ParseBool( ref p, ref bIsSuccess ) ) return false;
            if( !ParseString( ref p, ref pMsg ) ) return false;

            return true;
        }
    }
}
