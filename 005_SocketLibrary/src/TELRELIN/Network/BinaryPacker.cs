using System;
using System.Text;
using System.IO;

namespace TELRELIN.Network
{
    /// <summary>
    /// Builds a packet by appending values to one growing stream. Multi-byte values go through
    /// BitConverter, so their byte order is the machine's own.
    /// </summary>
    public class BinaryPacker
	{
		MemoryStream	m_Stream;

		/// <summary>
		/// 構造函數
		/// </summary>
		public BinaryPacker() {
			// 16 is only the starting capacity; the stream grows as values are written.
			m_Stream = new MemoryStream(16);

		}
		/// <summary>
		/// 取出二進制數組
		/// </summary>
		/// <returns></returns>
		public byte[] GetBuffer() {
			// ToArray copies just the bytes written so far, without spare capacity, and the packer
			// can keep appending afterwards.
			return m_Stream.ToArray();
		}

		// -----------------------------------------------
		/// <summary>
		/// 封装Pack數據
		/// </summary>
		/// <param name="value"></param>
		public void PackData(byte[] value) {
			PackData(value, value.Length);
		}

		/// <summary>
		/// 封装Pack數據
		/// </summary>
		/// <param name="value"></param>
		/// <param name="length"></param>
		public void PackData(byte[] value, int length) {
			// Writes only the first length bytes of value.
			m_Stream.Write(value, 0, length);
		}
		/// <summary>
		/// 封装Pack boolean類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackBool(bool value) {
			// BitConverter encodes a bool as one byte, 1 or 0.
			PackData(BitConverter.GetBytes(value), 1);
		}
		/// <summary>
		/// 封装Pack uint8類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackU8(byte value) {
			// The byte is widened to two bytes and only the first is written, which holds the
			// value on a little-endian machine.
			PackData(BitConverter.GetBytes((short)value), 1);
		}
		
		/// <summary>
		/// 封装Pack uint16類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackU16(UInt16 value) {
			PackData(BitConverter.GetBytes(value));
		}
		/// <summary>
		/// 封装Pack uint32類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackU32(UInt32 value) {
			PackData(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// 封装Pack uint64類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackU64(UInt64 value) {
			PackData(BitConverter.GetBytes(value));
		}

		// --------------------------------------------------------

		/// <summary>
		/// 封装Pack int8類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackS8(sbyte value) {
			// Same single-byte write as PackU8; -1 is written as 0xFF.
			PackData(BitConverter.GetBytes((short)value), 1);
		}
		/// <summary>
		/// 封装Pack int16類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackS16(Int16 value) {
			PackData(BitConverter.GetBytes(value));
		}
		/// <summary>
		/// 封装Pack int32類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackS32(Int32 value) {
			PackData(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// 封装Pack int64類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackS64(Int64 value) {
			PackData(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// 封装Pack float類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackFloat(float value) {
			PackData(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// 封装Pack double類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackDouble(double value) {
			PackData(BitConverter.GetBytes(value));
		}

		// --------------------------------------------------------

		/// <summary>
		/// 封装Pack string類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackString(string value) {
			// 把string類型的數據按UTF8進行編碼
			byte[] buffer = Encoding.UTF8.GetBytes(value);
            // The prefix counts UTF-8 bytes, not characters, so "é" writes length 2, and the count
            // must fit in 16 bits. A null string throws before anything is written.
            PackU16((ushort)buffer.Length);
			PackData(buffer);
		}

		/// <summary>
		/// 封装Pack DateTime類型數據
		/// </summary>
		/// <param name="value"></param>
		public void PackDateTime(DateTime value) {
			// Only Ticks is written, as 8 bytes, so the DateTime Kind is not kept.
			PackData(BitConverter.GetBytes(value.Ticks));
		}

		/// <summary>
		/// 封装Pack ProtocolBase協議數據
		/// </summary>
		/// <param name="protocol"></param>
		/// <param name="packID"></param>
		public void PackProtocolBase(ProtocolBase protocol,bool packID) {
			PackData(protocol.Pack(packID));
		}
        /// <summary>
        /// 封装Pack ProtocolBase協議數據(含協議ID)
        /// </summary>
        /// <param name="protocol"></param>
        public void PackProtocolBase(ProtocolBase protocol)
        {
            PackProtocolBase(protocol, true);
        }
		// --------------------------------------------------------
		/// <summary>
		/// 封装Pack byte[]數組
		/// </summary>
		/// <param name="values"></param>
		public void PackArray(byte[] values)
		{
            // Arrays are a 16-bit element count followed by the elements, so the count must fit in
            // 16 bits. Bytes go in as one raw block.
            PackU16((ushort)values.Length);
			PackData(values);
		}

		public void PackArray(UInt16[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackU16(values[i]);
			}
		}

		public void PackArray(UInt32[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackU32(values[i]);
			}
		}

		public void PackArray(UInt64[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackU64(values[i]);
			}
		}
		// ----------------------------------------------------------
		public void PackArray(sbyte[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackS8(values[i]);
			}
		}

		public void PackArray(Int16[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackS16(values[i]);
			}
		}

		public void PackArray(Int32[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackS32(values[i]);
			}
		}

		public void PackArray(Int64[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackS64(values[i]);
			}
		}
		// --------------------------------------------------
		public void PackArray(float[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackFloat(values[i]);
			}
		}

		public void PackArray(double[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackDouble(values[i]);
			}
		}

		public void PackArray(string[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackString(values[i]);
			}
		}

		public void PackArray(DateTime[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				PackDateTime(values[i]);
			}
		}

		public void PackArray(ProtocolBase[] values)
		{
            PackU16((ushort)values.Length);
			for (int i = 0; i < values.Length; ++i)
			{
				// Elements are packed with packID false, while the single-value overload defaults
				// to true.
				PackProtocolBase(values[i],false);
			}
		}

		/// <summary>
		/// 打包C#的bool類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_boolean(bool value)
		{ 
			// The Pack_ methods map type names onto the Pack methods above and add no format of
			// their own.
			PackBool(value);
		}
		/// <summary>
		/// 打包C#的Byte類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_byte(Byte value)
		{
			PackU8(value);
		}
		/// <summary>
		/// 打包C#的UInt16類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_ushort(UInt16 value)
		{
			PackU16(value);
		}
		/// <summary>
		/// 打包C#的UInt16類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_uint16(UInt16 value)
		{
			PackU16(value);
		}
		/// <summary>
		/// 打包C#的UInt32類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_uint(UInt32 value)
		{
			PackU32(value);
		}
		/// <summary>
		/// 打包C#的UInt32類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_uint32(UInt32 value)
		{
			PackU32(value);
		}
		/// <summary>
		/// 打包C#的UInt64類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_ulong(UInt64 value)
		{
			PackU64(value);
		}
		/// <summary>
		/// 打包C#的UInt64類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_uint64(UInt64 value)
		{
			PackU64(value);
		}
		/// <summary>
		/// 打包C#的SByte類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_sbyte(SByte value)
		{
			PackS8(value);
		}
		/// <summary>
		/// 打包C#的Int16類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_short(Int16 value)
		{
			PackS16(value);
		}
		/// <summary>
		/// 打包C#的Int16類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_int16(Int16 value)
		{
			PackS16(value);
		}
		/// <summary>
		/// 打包C#的Int32類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_int(Int32 value)
		{
			PackS32(value);
		}
		/// <summary>
		/// 打包C#的Int32類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_int32(Int32 value)
		{
			PackS32(value);
		}
		/// <summary>
		/// 打包C#的Int64類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_long(Int64 value)
		{
			PackS64(value);
		}
		/// <summary>
		/// 打包C#的Int64類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_int64(Int64 value)
		{
			PackS64(value);
		}
		/// <summary>
		/// 打包C#的float類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_float(float value)
		{
			PackFloat(value);
		}
		/// <summary>
		/// 打包C#的float類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_single(float value)
		{
			PackFloat(value);
		}
		/// <summary>
		/// 打包C#的double類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_double(double value)
		{
			PackDouble(value);
		}
		/// <summary>
		/// 打包C#的string類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_string(string value)
		{
			PackString(value);
		}
		/// <summary>
		/// 打包C#的DateTime類型
		/// </summary>
		/// <param name="value"></param>
		public void Pack_datetime(DateTime value)
		{
			PackDateTime(value);
		}
	}
}
