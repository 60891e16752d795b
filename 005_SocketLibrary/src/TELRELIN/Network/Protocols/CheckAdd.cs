/*
 * C2M_CheckAdd carries the reply to a friend request: the user's ID and name, the friend's ID and
 * name, and whether the request was accepted. Packing, unpacking, printing and parsing all follow
 * one fixed order after the base members: UserID, UserName, FriendID, FriendName, IsAgree. A field
 * added or moved in one of these four methods has to change the same way in the other three.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_CheckAdd 服务器与客户端/主控制器  添加好友的确认协议
namespace TELRELIN.Network.Protocols
{
    public class C2M_CheckAdd : ProtocolBase
    {
        /// <summary>
        /// The four strings start as empty strings, not null, so a fresh message prints four empty
        /// entries.
        /// </summary>
        public string UserID=string.Empty;

        public string UserName=string.Empty;

        public string FriendID=string.Empty;

        public string FriendName=string.Empty;
        //对方是否同意
        public bool IsAgree=false;

        public C2M_CheckAdd()
        {
            ID=ProtocolID.C2M_CheckAdd;
        }
        public static C2M_CheckAdd Load(byte[] d)
        {
            C2M_CheckAdd a=new C2M_CheckAdd();
            a.Unpack(d);
            return a;
        }
        public static C2M_CheckAdd Load(string s)
        {
            C2M_CheckAdd a=new C2M_CheckAdd();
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
            p.Pack_string(UserID);
            p.Pack_string(UserName);
            p.Pack_string(FriendID);
            p.Pack_string(FriendName);
            // IsAgree is written last, and UnpackMembers reads it last.
            p.Pack_boolean(IsAgree);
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
            UserID=p.Get_string();
            UserName=p.Get_string();
            FriendID=p.Get_string();
            FriendName=p.Get_string();
            // If the reads are reordered, for example taking FriendID before UserName, values end
            // up in the wrong fields without any error.
            IsAgree=p.Get_boolean();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.Append(UserID).Append(',');
            str.Append(UserName).Append(',');
            str.Append(FriendID).Append(',');
            str.Append(FriendName).Append(',');
            // The flag prints as 1 or 0, not True or False. For example, IDs u1 and f2, names a
            // and b, IsAgree true and no base text give u1,a,f2,b,1,.
            str.Append(IsAgree?"1,":"0,");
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
            // Each Parse call takes s by ref and the method stops at the first failure, so fields
            // after a failing one keep their previous values.
            if(!ParseString(ref s, ref UserID))
                return false;
            if(!ParseString(ref s, ref UserName))
                return false;
            if(!ParseString(ref s, ref FriendID))
                return false;
            if(!ParseString(ref s, ref FriendName))
                return false;
            if(!ParseBool(ref s, ref IsAgree))
                return false;
            return true;
        }
    }

}
