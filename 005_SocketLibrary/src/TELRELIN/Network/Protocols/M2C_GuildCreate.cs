using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 길드 생성 결과 (M → C).
    /// </summary>
    public class M2C_GuildCreate : ProtocolBase
    {
        /// <summary>
        /// The only field. It starts as a new record, so a fresh instance never packs null.
        /// </summary>
        public DB_GUILD_DATA         Guild         = new DB_GUILD_DATA();

        ///////////////////////////////////////////////////////////
        public M2C_GuildCreate()
        {
            ID = ProtocolID.M2C_GuildCreate;
        }
        
        /// <summary>
        /// 바이트 배열에서 읽어 온다.
        /// </summary>
        /// <param name="d">포장 데이터.</param>
        public static M2C_GuildCreate Load(byte[] d)
        {
            M2C_GuildCreate proto = new M2C_GuildCreate();
            proto.Unpack(d);
            return proto;
        }
        
        /// <summary>
        /// 문자열에서 읽어 온다.
        /// </summary>
        /// <param name="s">분석할 문자열.</param>
        public static M2C_GuildCreate Load(string s)
        {
            M2C_GuildCreate proto = new M2C_GuildCreate();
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
            // The false argument must match the one given to GetProtocolBase in UnpackMembers, or
            // the record is misread.
            p.PackProtocolBase( Guild, false );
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
            // Returns the unpacker's position after Guild, which includes the 4-byte ID when
            // unpackID is true.
            return u.Index;
        }
        
        /// <summary>
        /// 회원을 나열하여 포장을 제거한다.
        /// </summary>
        /// <param name="u">풀 패커.</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Guild = u.GetProtocolBase<DB_GUILD_DATA>( false );
        }
        
        /// <summary>
        /// 문자열로 변환한다.
        /// </summary>
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire( 128 );
			sb.Append( base.DefaultToString() );
			if( sb.Length > 0 )
			{
				sb.Insert( 0, '{' );
				sb.Append( "}," );
			}
            
            // Guild is wrapped in braces so its own comma-separated fields stay grouped. With an
            // empty base, a Guild printing "x,y," gives "{x,y,},".
            sb.Append( '{' ).Append( Guild ).Append( "}," );

            return ProtocolStringBuilderCache.GetStringAndRelease( sb );
        }
        
        /// <summary>
        /// 문자열을 분석한다.
        /// </summary>
        /// <param name="p">분석할 문자열.</param>
        public override bool DefaultParse(ref string p)
        {
            // A null or empty string returns true and keeps the current Guild.
            if( string.IsNullOrEmpty( p ) ) return true;
            
			//{ base }, , 
			if( p[0] == '{' )
			{
                string baseString = p.Substring( 1 );
                // If the base section fails to parse, p still begins with '{' and is handed to
                // ParseProtocol as it is.
                if( base.DefaultParse( ref baseString ) )
                {
                    int baseEnd = baseString.IndexOf( "}," ,System.StringComparison.Ordinal);
					if( baseEnd >= 0 ) p = baseString.Substring( baseEnd + 2 );
				}
			}
            
            // Guild is an out parameter, so it is replaced even when this parse fails.
            if( !ParseProtocol<DB_GUILD_DATA>( ref p, out Guild ) ) return false;

            return true;
        }
    }
}
