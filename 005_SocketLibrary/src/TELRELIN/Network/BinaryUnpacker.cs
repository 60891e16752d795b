/*
 * Reads typed values one after another from a byte array through a cursor, Index, that each read
 * moves forward by the number of bytes it consumes. Before any bytes are touched, every fixed-size
 * reader calls CheckRemaining, which compares Index against the end bound Length. Multi-byte
 * numbers are decoded by BitConverter, so they come out in the machine's byte order. Strings, byte
 * blocks and arrays start with a 16-bit count, which is read first. The Get_ aliases forward to
 * these readers and share the same cursor, so reads must follow the exact field order the data was
 * written in.
 */
using System;
using System.Text;

namespace TELRELIN.Network
{
	/// <summary>
	/// 协议解码器(解包工具)
	/// 默认小端解包
	/// Binary Buf Unpack
	/// </summary>
	public class BinaryUnpacker
	{
		/// <summary>
		/// 数据
		/// </summary>
		private byte[] Data;

		/// <summary>
		/// 可以获取当前读取到下标
		/// </summary>
		public int Index
		{
			// Read cursor into Data. It starts at the constructor's index and only ever moves
			// forward.
			get;
			private set;
		}

		/// <summary>
		/// 长度
		/// </summary>
		public int Length
		{
			// Exclusive end position for reads, not a count from Index: CheckRemaining treats
			// Length - Index as the bytes still readable.
			get;
			private set;
		}

		/// <summary>
		/// 构造，解包整个数据
		/// </summary>
		/// <param name="data"></param>
		public BinaryUnpacker(byte[] data)
		{
			// The whole array is readable, from position 0 up to data.Length.
			this.Data = data;
			this.Index = 0;
			this.Length = data.Length;
		}

		/// <summary>
		/// 构造，解包，来自通讯数据的常见调用方式
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="length"></param>
		public BinaryUnpacker(byte[] data, int index, int length)
		{
			// Nothing is validated here, so a bad index or length only shows up as an exception on
			// the first read. Because length is used as the end bound, index 6 with length 10
			// leaves 4 readable bytes.
			Data = data;
			Index = index;
			Length = length;
		}

		/// <summary>
		/// 检查剩余可读字节数
		/// </summary>
		/// <param name="count"></param>
		private void CheckRemaining(int count)
		{
			// Rejects negative counts and a negative cursor, and throws if fewer than count bytes
			// remain. With Index 6 and Length 10, GetU32 passes but GetU64 throws. The cursor is
			// left untouched when it throws.
			if (count < 0 || Index < 0 || Length - Index < count)
				throw new IndexOutOfRangeException("BinaryUnpacker: not enough data to read " + count + " bytes at index " + Index);
		}

		/// <summary>
		/// bool FYD_bool
		/// </summary>
		/// <returns></returns>
		public bool GetBool()
		{
			CheckRemaining(1);
			// Any non-zero byte reads as true, not just 1.
			return Data[Index++] != 0;
		}

		/// <summary>
		/// 无符号整型 byte
		/// </summary>
		/// <returns></returns>
		public byte GetU8()
		{
			CheckRemaining(1);
			return Data[Index++];
		}

		/// <summary>
		/// 无符号整型 ushort
		/// </summary>
		/// <returns></returns>
		public ushort GetU16()
		{
			CheckRemaining(2);
			// On a little-endian machine, the bytes 34 12 give 0x1234, which is 4660.
			ushort re = BitConverter.ToUInt16(Data, Index);
			// The cursor moves only after a successful decode.
			Index += 2;
			return re;
		}

		/// <summary>
		/// uint
		/// </summary>
		/// <returns></returns>
		public uint GetU32()
		{
			CheckRemaining(4);
			uint re = BitConverter.ToUInt32(Data, Index);
			Index += 4;
			return re;
		}

		/// <summary>
		/// UInt64
		/// </summary>
		/// <returns></returns>
		public ulong GetU64()
		{
			CheckRemaining(8);
			ulong re = BitConverter.ToUInt64(Data, Index);
			Index += 8;
			return re;
		}

		/// <summary>
		/// FYD_sbyte
		/// </summary>
		/// <returns></returns>
		public sbyte GetS8()
		{
			CheckRemaining(1);
			// Reinterprets the byte's bits, so 0xFF becomes -1 and 0x80 becomes -128.
			return (sbyte)Data[Index++];
		}

		/// <summary>
		/// short
		/// </summary>
		/// <returns></returns>
		public short GetS16()
		{
			CheckRemaining(2);
			short re = BitConverter.ToInt16(Data, Index);
			Index += 2;
			return re;
		}

		/// <summary>
		/// int
		/// </summary>
		/// <returns></returns>
		public int GetS32()
		{
			CheckRemaining(4);
			int re = BitConverter.ToInt32(Data, Index);
			Index += 4;
			return re;
		}

		/// <summary>
		/// long
		/// </summary>
		/// <returns></returns>
		public long GetS64()
		{
			CheckRemaining(8);
			long re = BitConverter.ToInt64(Data, Index);
			Index += 8;
			return re;
		}

		/// <summary>
		/// float
		/// </summary>
		/// <returns></returns>
		public float GetFloat()
		{
			CheckRemaining(4);
			// Decodes the four bytes as an IEEE 754 single-precision value.
			float re = BitConverter.ToSingle(Data, Index);
			Index += 4;
			return re;
		}

		/// <summary>
		/// double
		/// </summary>
		/// <returns></returns>
		public Double GetDouble()
		{
			CheckRemaining(8);
			Double re = BitConverter.ToDouble(Data, Index);
			Index += 8;
			return re;
		}

		/// <summary>
		/// 字符串
		/// </summary>
		/// <returns></returns>
		public string GetString()
		{
			// 字符长度		  
			var len = GetU16();
			// GetData checks the prefixed length against the remaining bytes, so a prefix larger
			// than the data throws instead of reading past Length. On a little-endian machine, 03
			// 00 61 62 63 yields "abc" and moves Index forward by 5.
			var buf = GetData(len);
			return System.Text.Encoding.UTF8.GetString(buf);
		}

		/// <summary>
		/// DateTime类型
		/// </summary>
		/// <returns></returns>
		public DateTime GetDateTime()
		{
			CheckRemaining(8);
			// The eight bytes are taken as raw DateTime ticks. The DateTime constructor throws for
			// tick counts outside its range, and the result has an unspecified Kind.
			var ticks = BitConverter.ToInt64(Data, Index);
			Index += 8;
			return new DateTime(ticks);
		}

		/// <summary>
		/// 二进制编码的protocol
		/// 类名Content的Type
		/// 可用于存储
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="unpackID"></param>
		/// <returns></returns>
		public T GetProtocolBase<T>(bool unpackID)
		where T : ProtocolBase, new()
		{
			CheckRemaining(0);
			var len = this.Length - this.Index;
			var data = new byte[len];
			Buffer.BlockCopy(this.Data, Index, data, 0, len);

			var pb = new T();
			Index += pb.Unpack(data, unpackID);

			return pb;
		}

		/// <summary>
		/// 二进制编码的protocol
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T GetProtocolBase<T>() where T : ProtocolBase, new()
		{
			// The single-object form passes true, while GetArray_ProtocolBase passes false for
			// each element.
			return this.GetProtocolBase<T>(true);
		}

		/// <summary>
		/// GetData
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		public byte[] GetData(Int32 length)
		{
			// Check End
			CheckRemaining(length);

			// A length of 0 returns an empty array and leaves Index where it was.
			byte[] re = new byte[length];
			// Copies the bytes, so the returned array does not share storage with Data.
			Buffer.BlockCopy(Data, Index, re, 0, length);

			// The cursor is advanced only after the copy, which keeps it consistent for the next
			// read.
			Index += length;
			return re;
		}

		#region array of base type
		// bool
		public bool[] GetArray_bool()
		{
			// The 16-bit prefix caps arrays at 65535 elements. If the data runs out partway
			// through, the exception comes after some elements have already been read, so Index
			// stays moved.
			var len = GetU16();
			var arr = new bool[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_boolean();
			}
			return arr;
		}

		// byte
		public byte[] GetArray_byte()
		{
			// Byte arrays are taken as a single block rather than read element by element, using
			// the same prefix-then-data layout as GetString without UTF-8 decoding.
			var len = GetU16();
			return GetData(len);
		}

		// ushort
		public ushort[] GetArray_ushort()
		{
			var len = GetU16();
			var arr = new ushort[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_ushort();
			}
			return arr;
		}

		// uint
		public uint[] GetArray_uint()
		{
			var len = GetU16();
			var arr = new uint[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_uint();
			}
			return arr;
		}

		// ulong
		public ulong[] GetArray_ulong()
		{
			var len = GetU16();
			var arr = new ulong[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_ulong();
			}
			return arr;
		}

		// sbyte
		public sbyte[] GetArray_sbyte()
		{
			var len = GetU16();
			var arr = new sbyte[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_sbyte();
			}
			return arr;
		}

		// short
		public short[] GetArray_int16()
		{
			var len = GetU16();
			var arr = new short[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_short();
			}
			return arr;
		}

		// int
		public int[] GetArray_int()
		{
			var len = GetU16();
			var arr = new int[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_int();
			}
			return arr;
		}

		// long
		public long[] GetArray_long()
		{
			var len = GetU16();
			var arr = new long[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_long();
			}
			return arr;
		}

		// float
		public float[] GetArray_float()
		{
			var len = GetU16();
			var arr = new float[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_float();
			}
			return arr;
		}

		// double
		public double[] GetArray_double()
		{
			var len = GetU16();
			var arr = new double[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_double();
			}
			return arr;
		}

		// string
		public string[] GetArray_string()
		{
			// Each element carries its own 16-bit length prefix after the shared element count.
			var len = GetU16();
			var arr = new string[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_string();
			}
			return arr;
		}

		// datetime
		public DateTime[] GetArray_datetime()
		{
			var len = GetU16();
			var arr = new DateTime[len];
			for (int i = 0; i < len; ++i)
			{
				arr[i] = Get_datetime();
			}

			return arr;
		}

		// protocol
		public T[] GetArray_ProtocolBase<T>()
			where T : ProtocolBase, new()
		{
			var len = GetU16();
			var arr = new T[len];
			for (int i = 0; i < len; ++i)
			{
				// Each element reads from the current cursor. Index moves by the byte count that
				// the element's Unpack returns, so the next element starts where the previous one
				// ended.
				arr[i] = this.GetProtocolBase<T>(false);
			}

			return arr;
		}
		#endregion

		#region alias for type as a template parameter

		/// <summary>
		/// Each alias here calls the matching reader and adds no checks of its own.
		/// </summary>
		public bool Get_boolean()
		{
			return GetBool();
		}

		public byte Get_byte()
		{
			return GetU8();
		}

		public byte Get_uint8()
		{
			return GetU8();
		}

		public UInt16 Get_ushort()
		{
			return GetU16();
		}

		public UInt16 Get_uint16()
		{
			return GetU16();
		}

		public UInt32 Get_uint()
		{
			return GetU32();
		}

		public UInt32 Get_uint32()
		{
			return GetU32();
		}

		public UInt64 Get_ulong()
		{
			return GetU64();
		}

		public sbyte Get_sbyte()
		{
			return GetS8();
		}

		public Int16 Get_short()
		{
			return GetS16();
		}

		public Int16 Get_short16()
		{
			return GetS16();
		}

		public Int32 Get_int()
		{
			return GetS32();
		}

		public Int32 Get_int32()
		{
			return GetS32();
		}

		public Int64 Get_long()
		{
			return GetS64();
		}

		public Int64 Get_int64()
		{
			return GetS64();
		}

		public float Get_float()
		{
			return GetFloat();
		}

		public float Get_single()
		{
			return GetFloat();
		}

		public double Get_double()
		{
			return GetDouble();
		}

		public string Get_string()
		{
			return GetString();
		}

		public DateTime Get_datetime()
		{
			return GetDateTime();
		}

		#region for completeness

		public sbyte Get_int8()
		{
			return GetS8();
		}

		public Int16 Get_int16()
		{
			return GetS16();
		}

		public UInt64 Get_uint64()
		{
			return GetU64();
		}
		#endregion

		/// <summary>
		/// Array aliases delegate to the count-prefixed array readers above, with the same layout
		/// and bounds behaviour.
		/// </summary>
		public Int32[] GetArray_int32()
		{
			return GetArray_int();
		}

		internal Int64[] GetArray_int64()
		{
			return GetArray_long();
		}

		internal UInt32[] GetArray_uint32()
		{
			return GetArray_uint();
		}

		internal UInt64[] GetArray_uint64()
		{
			return GetArray_ulong();
		}

		internal UInt16[] GetArray_uint16()
		{
			return GetArray_ushort();
		}
		#endregion
	}
}
