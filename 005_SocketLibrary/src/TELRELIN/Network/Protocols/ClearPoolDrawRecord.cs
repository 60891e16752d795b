/*
 * C2M_ClearPoolDrawRecord sends a uint Id, and M2C_ClearPoolDrawRecord returns a result byte
 * together with a nested DB_POOL_DRAW_RECORD. Both convert to bytes and to comma-separated text
 * and back, writing the base members first and then their own fields in declared order. The M2C
 * message also exposes its result byte as a ClearPoolDrawRecordResult through the Result property,
 * which reads and writes that same byte.
 */
using System;
using System.IO;
using System.Text;
using TELRELIN.Network;

using Stream = System.IO.Stream;

//X2X_ClearPoolDrawRecord 服务器与客户端/主控制器  清除奖池牌谱
namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Id is packed as an unsigned 32-bit value and printed in lowercase hexadecimal, so 4096
    /// prints as 1000.
    /// </summary>
    public class C2M_ClearPoolDrawRecord : ProtocolBase
    {
    	//牌谱ID
        public uint Id=default(uint);

        public C2M_ClearPoolDrawRecord()
        {
            ID=ProtocolID.C2M_ClearPoolDrawRecord;
        }
        public static C2M_ClearPoolDrawRecord Load(byte[] d)
        {
            C2M_ClearPoolDrawRecord a=new C2M_ClearPoolDrawRecord();
            a.Unpack(d);
            return a;
        }
        public static C2M_ClearPoolDrawRecord Load(string s)
        {
            C2M_ClearPoolDrawRecord a=new C2M_ClearPoolDrawRecord();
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
            p.Pack_uint32(Id);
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
            Id=p.Get_uint32();
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            str.AppendFormat("{0:x}",Id).Append(',');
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
            // ParseUInt takes Id by ref. Empty input returns true earlier and leaves Id unchanged.
            if(!ParseUInt(ref s, ref Id))
                return false;
            return true;
        }
    }

    /// <summary>
    /// result is the raw byte behind the Result property. Record starts as a new default
    /// DB_POOL_DRAW_RECORD, so it is not null on a fresh message.
    /// </summary>
    public class M2C_ClearPoolDrawRecord : ProtocolBase
    {
    	//联机结果
        public byte result;
    	
    	//查询信息
        public Structure.DB_POOL_DRAW_RECORD Record=new Structure.DB_POOL_DRAW_RECORD();

        public M2C_ClearPoolDrawRecord()
        {
            ID=ProtocolID.M2C_ClearPoolDrawRecord;
        }
        public static M2C_ClearPoolDrawRecord Load(byte[] d)
        {
            M2C_ClearPoolDrawRecord a=new M2C_ClearPoolDrawRecord();
            a.Unpack(d);
            return a;
        }
        public static M2C_ClearPoolDrawRecord Load(string s)
        {
            M2C_ClearPoolDrawRecord a=new M2C_ClearPoolDrawRecord();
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
            p.Pack_byte(result);
            // Record is nested after the result byte. The same false flag is passed to
            // GetProtocolBase in UnpackMembers.
            p.PackProtocolBase(Record,false);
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
            result=p.Get_byte();
            // Record is reassigned to the object that GetProtocolBase returns; the old instance is
            // not updated.
            Record=p.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_RECORD>(false);
        }
        public override string DefaultToString()
        {
            StringBuilder str=ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(str.Length>0)
                str.Insert(0,'{').Append("},");
            // result prints in lowercase hexadecimal, so 10 appears as a.
            str.AppendFormat("{0:x}",result).Append(',');
            // Record's own text (its ToString) is wrapped in braces and followed by a comma,
            // giving {R}, where R is that text.
            str.Append('{').Append(Record).Append("},");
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
            if(!ParseByte(ref s, ref result))
                return false;
            // Record is an out argument, so ParseProtocol reassigns it even on failure. result has
            // already been parsed by that point.
            if(!ParseProtocol(ref s, out Record))
                return false;
            return true;
        }

    	/////////////////M2C_ClearPoolDrawRecord相关属性

    	///<summary>
    	///联机结果
    	///</summary>
        public ClearPoolDrawRecordResult Result
        {
            // Any byte converts to the enum without error, including values that no enum member
            // names.
            get{return (ClearPoolDrawRecordResult)result;}
            // Setting the property stores the value in result, so packing and printing pick up the
            // new value.
            set{result=(byte)value;}
        }

    }

}
