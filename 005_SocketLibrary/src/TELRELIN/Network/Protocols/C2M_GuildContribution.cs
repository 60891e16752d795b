using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 길드 기부 요청 (C → M).
    /// </summary>
    public class C2M_GuildContribution : ProtocolBase
    {
        public byte                  cType         ;
        public long                  lGuild        ;

        ///////////////////////////////////////////////////////////
        public C2M_GuildContribution()
        {
            ID = ProtocolID.C2M_GuildContribution;
        }
        
        /// <summary>
        /// 바이트 배열에서 읽어 온다.
        /// </summary>
        /// <param name="d">포장 데이터.</param>
        public static C2M_GuildContribution Load(byte[] d)
        {
            C2M_GuildContribution proto = new C2M_GuildContribution();
            proto.Unpack(d);
            return proto;
        }
        
        /// <summary>
        /// 문자열에서 읽어 온다.
        /// </summary>
        /// <param name="s">분석할 문자열.</param>
        public static C2M_GuildContribution Load(string s)
        {
            C2M_GuildContribution proto = new C2M_GuildContribution();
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
            // Wire order is base members, cType, then lGuild; UnpackMembers must keep this order.
            p.Pack_byte( cType );
            p.Pack_int64( lGuild );
        }

        /// <summary>
        /// 프로토콜의 포장을 해제한다.
        /// </summary>
        /// <param name="d">포장 데이터.</param>
        /// <param name="unpackID">ID 포함 여부.</param>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            // Must match the packID flag used when packing, or the first member is read as the ID.
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the read position after lGuild, which is the number of bytes consumed.
            return u.Index;
        }
        
        /// <summary>
        /// 회원을 나열하여 포장을 제거한다.
        /// </summary>
        /// <param name="u">풀 패커.</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cType = u.Get_byte();
            lGuild = u.Get_int64();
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
            
            // cType is widened to int before hex formatting, e.g. 12 becomes "c,".
            sb.AppendFormat( "{0:x}", (int)cType ).Append( ',' );
            // A negative lGuild prints as its 16-digit two's-complement hex, e.g. -1 becomes
            // "ffffffffffffffff,".
            sb.AppendFormat( "{0:x}", lGuild ).Append( ',' );

            return ProtocolStringBuilderCache.GetStringAndRelease( sb );
        }
        
        /// <summary>
        /// 문자열을 분석한다.
        /// </summary>
        /// <param name="p">분석할 문자열.</param>
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and keeps the current field values.
            if( string.IsNullOrEmpty( p ) ) return true;
            
			//{ base }, , 
			if( p[0] == '{' )
			{
                string baseString = p.Substring( 1 );
                if( base.DefaultParse( ref baseString ) )
                {
                    // Ordinal search matches the literal "}," without culture rules.
                    int baseEnd = baseString.IndexOf( "}," ,System.StringComparison.Ordinal);
					if( baseEnd >= 0 ) p = baseString.Substring( baseEnd + 2 );
				}
			}
            
            // Fields are read in the order DefaultToString writes them; the first failure returns
            // false and leaves later fields unchanged.
            if( !ParseByte( ref p, ref cType ) ) return false;
            if( !ParseLong( ref p, ref lGuild ) ) return false;

            return true;
        }
    }
}
