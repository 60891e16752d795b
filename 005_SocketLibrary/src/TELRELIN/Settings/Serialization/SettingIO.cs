/*
 * Settings reach a container by two paths: xml files, where ReadXmlDirectory opens each file the
 * type declares and ReadXml deserializes every matching element, and a binary packet that
 * BinarySerializer writes from and reads into SettingContainer<TSetting>.Current. Both paths end
 * in SettingContainer.Load, so invalid entries are dropped and a non-append load replaces what the
 * container held. The binary form is a count, then each setting's [XmlAttribute] members in a
 * fixed order with no names or type tags, so Write and Read must see the same member list.
 * WarpWrite and WarpRead wrap either direction in Deflate compression.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace TELRELIN.Settings.Serialization
{
    /// <summary>
    /// 設定的讀寫: xml 檔 (XmlSerializer, 以 [XmlAttribute] 成員對應屬性) 與二進位封包
    /// </summary>
    public static class SettingIO
    {
        /// <summary>
        /// 讀出 xml 中名為 nodeName 的所有節點
        /// </summary>
        public static IEnumerable<TSetting> ReadXml<TSetting>(Stream stream, string nodeName)
            where TSetting : ISettingEntry
        {
            // The root attribute makes the serializer accept elements named nodeName instead of
            // the type name, so one type can read files whose elements are named differently.
            var serializer = new XmlSerializer(typeof(TSetting), new XmlRootAttribute(nodeName));
            var result = new List<TSetting>();
            // DTDs are ignored and no resolver is set, so external entities are never loaded.
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    // Depth > 0 keeps the document's root element from being deserialized even if
                    // it shares nodeName. Deserialize consumes the whole element and leaves the
                    // reader after it, which is why only the else branch calls Read.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == nodeName && reader.Depth > 0)
                        result.Add((TSetting)serializer.Deserialize(reader));
                    else
                        reader.Read();
                }
            }
            // The list is filled before the reader is disposed, so the caller can close the stream
            // as soon as this returns.
            return result;
        }

        /// <summary>
        /// 讀入目錄中 TSetting 的所有 xml 檔到目前的容器
        /// </summary>
        public static void ReadXmlDirectory<TSetting>(string directory)
            where TSetting : ISettingEntry
        {
            // The first declared file replaces the container's contents and every later file
            // appends, so all of a type's files end up together. A type with no
            // XmlSettingFileAttribute loads nothing and leaves the container unchanged.
            bool append = false;
            foreach (var file in XmlSettingFileAttribute.GetDefines<TSetting>())
            {
                // A missing file throws here, after any earlier files have already been loaded.
                using (var stream = File.OpenRead(Path.Combine(directory, file.FileName)))
                    SettingContainer<TSetting>.Current.Load(ReadXml<TSetting>(stream, file.NodeName), append);
                append = true;
            }
        }

        /// <summary>
        /// 二進位封包: 每種設定為筆數與每筆的 [XmlAttribute] 成員值 (依宣告順序)
        /// </summary>
        public static class BinarySerializer
        {
            static IEnumerable<MemberInfo> GetMembers(Type type)
            {
                // Fields and properties are both included, inherited ones among them. Sorting by
                // MetadataToken fixes an order that Write and Read both reproduce; since field
                // tokens are lower than property tokens, fields come first.
                return type.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => (m is FieldInfo || m is PropertyInfo) && m.IsDefined(typeof(XmlAttributeAttribute), true))
                    .OrderBy(m => m.MetadataToken);
            }

            static Type GetMemberType(MemberInfo member)
            {
                var field = member as FieldInfo;
                return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
            }

            public static void Write<TSetting>(Stream stream)
                where TSetting : ISettingEntry, new()
            {
                var settings = SettingContainer<TSetting>.Current.All.ToArray();
                var members = GetMembers(typeof(TSetting)).ToArray();
                var writer = new BinaryWriter(stream);
                // The count comes first as a 4-byte Int32; e.g. two settings, each with an int and
                // a bool member, take 4 + 2 × (4 + 1) = 14 bytes.
                writer.Write(settings.Length);
                foreach (var setting in settings)
                {
                    foreach (var member in members)
                    {
                        var field = member as FieldInfo;
                        var value = field != null ? field.GetValue(setting) : ((PropertyInfo)member).GetValue(setting, null);
                        WriteValue(writer, GetMemberType(member), value);
                    }
                }
                // The writer is flushed but not disposed, so the caller's stream stays open.
                writer.Flush();
            }

            public static void Read<TSetting>(Stream stream)
                where TSetting : ISettingEntry, new()
            {
                var members = GetMembers(typeof(TSetting)).ToArray();
                var reader = new BinaryReader(stream);
                var settings = new TSetting[reader.ReadInt32()];
                for (int i = 0; i < settings.Length; i++)
                {
                    // The setting is held as object so that SetValue changes this boxed instance
                    // even when TSetting is a struct.
                    object setting = new TSetting();
                    foreach (var member in members)
                    {
                        var value = ReadValue(reader, GetMemberType(member));
                        var field = member as FieldInfo;
                        if (field != null)
                            field.SetValue(setting, value);
                        else
                            ((PropertyInfo)member).SetValue(setting, value, null);
                    }
                    settings[i] = (TSetting)setting;
                }
                // append is false, so the packet replaces everything the current container held,
                // and entries whose IsValid is false are dropped.
                SettingContainer<TSetting>.Current.Load(settings, false);
            }

            public static void WriteGrouping<TSetting>(Stream stream)
                where TSetting : ISettingEntry, new()
            {
                // The format is the same as Write's: settings go out in the container's All order,
                // so a grouping container writes them group by group.
                Write<TSetting>(stream);
            }

            public static void ReadGrouping<TSetting>(Stream stream)
                where TSetting : ISettingEntry, new()
            {
                Read<TSetting>(stream);
            }

            /// <summary>
            /// 寫入壓縮的封包
            /// </summary>
            public static Stream WarpWrite(Stream stream)
            {
                // leaveOpen is true, so disposing the returned stream writes the final compressed
                // block but keeps the inner stream open. The compressed bytes are complete only
                // after that dispose.
                return new DeflateStream(stream, CompressionMode.Compress, true);
            }

            /// <summary>
            /// 讀出壓縮的封包
            /// </summary>
            public static Stream WarpRead(Stream stream)
            {
                return new DeflateStream(stream, CompressionMode.Decompress, true);
            }

            static void WriteValue(BinaryWriter writer, Type type, object value)
            {
                // An enum member reports its underlying type's code here, so it is written as that
                // integer; e.g. an int-based enum value 3 goes out as Int32 3.
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean: writer.Write(Convert.ToBoolean(value)); break;
                    case TypeCode.Byte: writer.Write(Convert.ToByte(value)); break;
                    case TypeCode.SByte: writer.Write(Convert.ToSByte(value)); break;
                    case TypeCode.Int16: writer.Write(Convert.ToInt16(value)); break;
                    case TypeCode.UInt16: writer.Write(Convert.ToUInt16(value)); break;
                    case TypeCode.Int32: writer.Write(Convert.ToInt32(value)); break;
                    case TypeCode.UInt32: writer.Write(Convert.ToUInt32(value)); break;
                    case TypeCode.Int64: writer.Write(Convert.ToInt64(value)); break;
                    case TypeCode.UInt64: writer.Write(Convert.ToUInt64(value)); break;
                    case TypeCode.Single: writer.Write(Convert.ToSingle(value)); break;
                    case TypeCode.Double: writer.Write(Convert.ToDouble(value)); break;
                    case TypeCode.String:
                        // A string carries a presence flag first: null is a single false byte,
                        // while "ab" is true, then a length byte 2, then the two UTF-8 bytes.
                        writer.Write(value != null);
                        if (value != null)
                            writer.Write((string)value);
                        break;
                    // Members of any other type, such as DateTime, Decimal or Char, stop the write
                    // with NotSupportedException.
                    default: throw new NotSupportedException("Setting member type " + type);
                }
            }

            static object ReadValue(BinaryReader reader, Type type)
            {
                object value;
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean: value = reader.ReadBoolean(); break;
                    case TypeCode.Byte: value = reader.ReadByte(); break;
                    case TypeCode.SByte: value = reader.ReadSByte(); break;
                    case TypeCode.Int16: value = reader.ReadInt16(); break;
                    case TypeCode.UInt16: value = reader.ReadUInt16(); break;
                    case TypeCode.Int32: value = reader.ReadInt32(); break;
                    case TypeCode.UInt32: value = reader.ReadUInt32(); break;
                    case TypeCode.Int64: value = reader.ReadInt64(); break;
                    case TypeCode.UInt64: value = reader.ReadUInt64(); break;
                    case TypeCode.Single: value = reader.ReadSingle(); break;
                    case TypeCode.Double: value = reader.ReadDouble(); break;
                    case TypeCode.String: return reader.ReadBoolean() ? reader.ReadString() : null;
                    default: throw new NotSupportedException("Setting member type " + type);
                }
                // Enum.ToObject turns the read integer back into the member's enum type, so
                // SetValue receives a value of the right type.
                return type.IsEnum ? Enum.ToObject(type, value) : value;
            }
        }
    }
}
