/*
 * Defines wire messages derived from ProtocolBase. Each message sets its ProtocolID in the
 * constructor and can be built from bytes through the inherited Unpack or from text through Parse.
 * Binary packing writes an optional unsigned 32-bit ID, then the base members, then the message's
 * own fields, and unpacking reads them back in the same sequence. The text form wraps the base
 * text in braces, followed by one comma-terminated entry per field. For each message, the field
 * order in PackMembers, UnpackMembers, DefaultToString and DefaultParse must agree, or values land
 * in the wrong fields.
 */
namespace TELRELIN.Network.Protocols
{
using System;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network;


    /// <summary>
    ///  test flag 목록 일괄 요청
    /// </summary>
public class C2M_AskTestFlag: ProtocolBase 

{
	/// <summary>
	/// The ID is set here so that DefaultPack with packID writes the right identifier;
	/// DefaultUnpack with unpackID overwrites it from the buffer.
	/// </summary>
	public C2M_AskTestFlag()
	{
        ID = ProtocolID.C2M_AskTestFlag;
	}
    /// <summary>
    /// Builds a fresh instance and fills it through the inherited Unpack, so the caller gets a
    /// populated message in one call.
    /// </summary>
    public static C2M_AskTestFlag Load(byte[] data)
	{
        var protocol = new C2M_AskTestFlag();
        protocol.Unpack(data);
        return protocol;
	}

    public static C2M_AskTestFlag Load(string str)
    {
        var protocol = new C2M_AskTestFlag();
        protocol.Parse(str);
        return protocol;
    }

    /// <summary>
    /// The ID is written ahead of the members only when packID is set. The receiver must pass the
    /// same choice as unpackID, or the four ID bytes are read as member data. The finished buffer
    /// is stored in Data.
    /// </summary>
    public override void DefaultPack(bool packID)
	{
        BinaryPacker packer = new BinaryPacker();
        if (packID) packer.PackU32((uint)ID);
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
    /// <summary>
    /// This request has no fields of its own, so its body is exactly the base payload.
    /// </summary>
    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);
    }

    /// <summary>
    /// Reads in the same order DefaultPack wrote. UnpackedIndex records the unpacker's position
    /// after the last field read.
    /// </summary>
    public override void DefaultUnpack(byte[] data,bool unpackID)
    {
        BinaryUnpacker unpacker = new BinaryUnpacker(data);
        if(unpackID)ID = (ProtocolID)unpacker.GetU32();
        UnpackMembers(ref unpacker);
        UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker unpacker)
    {
        base.UnpackMembers(ref unpacker);
    }

    /// <summary>
    /// Base text is wrapped only when it is non-empty; base text "a" becomes "{a},", and empty base
    /// text leaves the result empty.
    /// </summary>
    public override string DefaultToString()
    {
        var str = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
        if (str.Length > 0)
            str.Insert(0, '{').Append("},");
        return ProtocolStringBuilderCache.GetStringAndRelease(str);
    }

    /// <summary>
    /// Empty input succeeds with nothing read. If the base parse fails or no "}," follows, p is
    /// left unchanged, yet the method still returns true.
    /// </summary>
    public override bool DefaultParse(ref string p)
    {
        if (p == "") return true;

        if (p[0] == '{')
        {
            string rem = p.Substring(1);
            if (base.DefaultParse(ref rem))
            {
                // Searches the string the base parse left behind; the +2 skips both characters of
                // "}," so p resumes at this message's own fields.
                var i = rem.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                    p = rem.Substring(i + 2);
            }
        } 
        return true;
    }
};


    /// <summary>
    ///  test flag 목록 일괄 귀환
    /// </summary>
public class M2C_AskTestFlag: ProtocolBase 

{
	/// <summary>
	///  [일괄 flag 값 목록 enum}
	/// </summary>
	public enum FLAG: int {
	/// <summary>
	/// Each value is an index into flags, for example HIDE_QSTCATCH_ALL selects flags[2].
	/// </summary>
	HIDE_QSTCATCH_RWDLIST = 0,
	HIDE_QSTCATCH_MOB3D = 1,
	HIDE_QSTCATCH_ALL = 2,
	TEST_QSTCATCH_AS_ITEMROOT = 3,
	/// <summary>
	/// MAX sizes the default flags array, so any new flag must be numbered below it and MAX raised
	/// to match.
	/// </summary>
	MAX = 4,
	};

	public M2C_AskTestFlag()
	{
        ID = ProtocolID.M2C_AskTestFlag;
	}
    public static M2C_AskTestFlag Load(byte[] data)
	{
        var protocol = new M2C_AskTestFlag();
        protocol.Unpack(data);
        return protocol;
	}

    public static M2C_AskTestFlag Load(string str)
    {
        var protocol = new M2C_AskTestFlag();
        protocol.Parse(str);
        return protocol;
    }

    public override void DefaultPack(bool packID)
	{
        BinaryPacker packer = new BinaryPacker();
        if (packID) packer.PackU32((uint)ID);
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);
        // Flags are packed after the base members, matching the GetArray_int64 read in
        // UnpackMembers.
        packer.PackArray(flags);
    }

    public override void DefaultUnpack(byte[] data,bool unpackID)
    {
        BinaryUnpacker unpacker = new BinaryUnpacker(data);
        if(unpackID)ID = (ProtocolID)unpacker.GetU32();
        UnpackMembers(ref unpacker);
        UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker unpacker)
    {
        base.UnpackMembers(ref unpacker);
        // Replaces the array with whatever length arrives, so after unpacking, flags can be
        // shorter than MAX and the indexer throws IndexOutOfRangeException for a flag past the
        // received length.
        flags = unpacker.GetArray_int64();
    }

    public override string DefaultToString()
    {
        var str = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
        if (str.Length > 0)
            str.Insert(0, '{').Append("},");
        // The flag list follows the braced base text and ends with its own comma.
        str.Append(ArrayToString(flags)).Append(',');
        return ProtocolStringBuilderCache.GetStringAndRelease(str);
    }

    public override bool DefaultParse(ref string p)
    {
        if (p == "") return true;

        if (p[0] == '{')
        {
            string rem = p.Substring(1);
            if (base.DefaultParse(ref rem))
            {
                var i = rem.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                    p = rem.Substring(i + 2);
            }
        } 
        // A malformed flag list makes the whole parse report failure.
        if (!ParseArray(ref p, out flags)) return false;
        return true;
    }
    /// <summary>
    /// Starts as four zeros, one per FLAG below MAX.
    /// </summary>
    public long[] flags = new long[(int)FLAG.MAX];

    /// <summary>
    /// [ Test flag들 ] 
    /// </summary>
    public long this[FLAG flag]
    {
        // Converts the enum to its int value for the array index; both the getter and the setter
        // share the bounds of the current flags array.
        get { return flags[(int)flag]; }
        set { flags[(int)flag] = value; }
    }
};

	public class C2M_InAppBilling: ProtocolBase {
public C2M_InAppBilling() {
ID = ProtocolID.C2M_InAppBilling;
}
public static C2M_InAppBilling Load(byte[] data) {
var protocol = new C2M_InAppBilling();
protocol.Unpack(data);
return protocol;
} 

public static C2M_InAppBilling Load(string str) {
var protocol = new C2M_InAppBilling();
protocol.Parse(str);
return protocol;
}
public override void DefaultPack(bool packID) {
		BinaryPacker packer = new BinaryPacker();
if(packID) packer.PackU32((uint)ID);
PackMembers(ref packer);
Data = packer.GetBuffer();
}
public override void PackMembers(ref BinaryPacker packer) {
base.PackMembers(ref packer);
// The JSON array goes first and the signature array second; UnpackMembers reads in that order, and
// swapping either pair would assign one array's contents to the other.
packer.PackArray(pJson);
packer.PackArray(pSignature);
}
public override void DefaultUnpack(byte[] data, bool unpackID) {
var unpacker = new BinaryUnpacker(data);
if(unpackID) ID = (ProtocolID)unpacker.GetU32();
UnpackMembers(ref unpacker);
UnpackedIndex = unpacker.Index;
}
public override void UnpackMembers(ref BinaryUnpacker unpacker) {
base.UnpackMembers(ref unpacker);
pJson = unpacker.GetArray_string();
pSignature = unpacker.GetArray_string();
}
public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
// Each array's text is followed by a comma, which DefaultParse consumes in the same order.
str.Append(ArrayToString(pJson)).Append(',');
str.Append(ArrayToString(pSignature)).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// Parsing stops at the first failure, so if pJson fails, pSignature keeps its previous value.
if(!ParseArray(ref p, out pJson)) return false;
if(!ParseArray(ref p, out pSignature)) return false;
return true;
}
	/// <summary>
	/// Both arrays start empty rather than null.
	/// </summary>
	public string[] pJson = new string[0];
	public string[] pSignature = new string[0];
};

	public class M2C_InAppBilling: ProtocolBase {
public M2C_InAppBilling() {
ID = ProtocolID.M2C_InAppBilling;
}
public static M2C_InAppBilling Load(byte[] data) {
var protocol = new M2C_InAppBilling();
protocol.Unpack(data);
return protocol;
} 

public static M2C_InAppBilling Load(string str) {
var protocol = new M2C_InAppBilling();
protocol.Parse(str);
return protocol;
}
public override void DefaultPack(bool packID) {
		BinaryPacker packer = new BinaryPacker();
if(packID) packer.PackU32((uint)ID);
PackMembers(ref packer);
Data = packer.GetBuffer();
}
public override void PackMembers(ref BinaryPacker packer) {
base.PackMembers(ref packer);
// A single string array follows the base members.
packer.PackArray(pToken);
}
public override void DefaultUnpack(byte[] data, bool unpackID) {
var unpacker = new BinaryUnpacker(data);
if(unpackID) ID = (ProtocolID)unpacker.GetU32();
UnpackMembers(ref unpacker);
UnpackedIndex = unpacker.Index;
}
public override void UnpackMembers(ref BinaryUnpacker unpacker) {
base.UnpackMembers(ref unpacker);
// The received array replaces the default, with whatever length was sent.
pToken = unpacker.GetArray_string();
}
public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
str.Append(ArrayToString(pToken)).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// Returns false when the token array text is malformed.
if(!ParseArray(ref p, out pToken)) return false;
return true;
}
	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	public string[] pToken = new string[0];
};

	public class C2M_InAppPurchaseTest: ProtocolBase {
public C2M_InAppPurchaseTest() {
ID = ProtocolID.C2M_InAppPurchaseTest;
}
public static C2M_InAppPurchaseTest Load(byte[] data) {
var protocol = new C2M_InAppPurchaseTest();
protocol.Unpack(data);
return protocol;
} 

public static C2M_InAppPurchaseTest Load(string str) {
var protocol = new C2M_InAppPurchaseTest();
protocol.Parse(str);
return protocol;
}
public override void DefaultPack(bool packID) {
		BinaryPacker packer = new BinaryPacker();
if(packID) packer.PackU32((uint)ID);
PackMembers(ref packer);
Data = packer.GetBuffer();
}
public override void PackMembers(ref BinaryPacker packer) {
base.PackMembers(ref packer);
// The SKU string is the only field after the base members.
packer.Pack_string(iabSku);
}
public override void DefaultUnpack(byte[] data, bool unpackID) {
var unpacker = new BinaryUnpacker(data);
if(unpackID) ID = (ProtocolID)unpacker.GetU32();
UnpackMembers(ref unpacker);
UnpackedIndex = unpacker.Index;
}
public override void UnpackMembers(ref BinaryUnpacker unpacker) {
base.UnpackMembers(ref unpacker);
iabSku = unpacker.Get_string();
}
public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
// StringBuilder.Append with a null string appends nothing, so an unset iabSku renders as a bare
// comma.
str.Append(iabSku).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// ParseString takes iabSku by ref, so a failed parse leaves any earlier value in place.
if(!ParseString(ref p, ref iabSku)) return false;
return true;
}
	/// <summary>
	/// Has no initializer, so it is null until assigned, unpacked or parsed.
	/// </summary>
	public string iabSku;
};

	public class A2M_LinkPurchaseBuyEnd: ProtocolBase {
public A2M_LinkPurchaseBuyEnd() {
ID = ProtocolID.A2M_LinkPurchaseBuyEnd;
}
public static A2M_LinkPurchaseBuyEnd Load(byte[] data) {
var protocol = new A2M_LinkPurchaseBuyEnd();
protocol.Unpack(data);
return protocol;
} 

public static A2M_LinkPurchaseBuyEnd Load(string str) {
var protocol = new A2M_LinkPurchaseBuyEnd();
protocol.Parse(str);
return protocol;
}
public override void DefaultPack(bool packID) {
		BinaryPacker packer = new BinaryPacker();
// The header logic is shared with every other message: the ID is packed only when packID is set.
if(packID) packer.PackU32((uint)ID);
PackMembers(ref packer);
Data = packer.GetBuffer();
}
public override void PackMembers(ref BinaryPacker packer) {
base.PackMembers(ref packer);
// The fixed order is int64, string, string, byte; UnpackMembers below reads the same sequence.
packer.Pack_int64(login_id);
packer.Pack_string(sProductID);
packer.Pack_string(sOrderID);
packer.Pack_byte(cWalletType);
}
public override void DefaultUnpack(byte[] data, bool unpackID) {
var unpacker = new BinaryUnpacker(data);
if(unpackID) ID = (ProtocolID)unpacker.GetU32();
UnpackMembers(ref unpacker);
UnpackedIndex = unpacker.Index;
}
public override void UnpackMembers(ref BinaryUnpacker unpacker) {
base.UnpackMembers(ref unpacker);
// This read order must mirror PackMembers exactly, because the two strings share a type and would
// swap silently.
login_id = unpacker.Get_int64();
sProductID = unpacker.Get_string();
sOrderID = unpacker.Get_string();
cWalletType = unpacker.Get_byte();
}
public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
// The text form shows login_id in lowercase hex, so 255 appears as ff.
str.AppendFormat("{0:x}", login_id).Append(',');
str.Append(sProductID).Append(',');
str.Append(sOrderID).Append(',');
// The wallet byte is also written in hex, so 10 appears as a.
str.AppendFormat("{0:x}", cWalletType).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// Fields are parsed in the order DefaultToString wrote them, and the first failure aborts.
if(!ParseLong(ref p, ref login_id)) return false;
if(!ParseString(ref p, ref sProductID)) return false;
if(!ParseString(ref p, ref sOrderID)) return false;
if(!ParseByte(ref p, ref cWalletType)) return false;
return true;
}
	/// <summary>
	/// Numeric fields default to zero.
	/// </summary>
	public long login_id = 0;
	/// <summary>
	/// Both string fields have no initializer and stay null until set.
	/// </summary>
	public string sProductID;
	public string sOrderID;
	public byte cWalletType = 0;
};


    /// <summary>
    ///  풀뽑기 설정 값 요청
    /// </summary>
public class C2M_RequestPoolDrawSetting: ProtocolBase 

{
	/// <summary>
	/// The ID is set so that a packed request identifies itself to the receiver.
	/// </summary>
	public C2M_RequestPoolDrawSetting()
	{
        ID = ProtocolID.C2M_RequestPoolDrawSetting;
	}
    public static C2M_RequestPoolDrawSetting Load(byte[] data)
	{
        var protocol = new C2M_RequestPoolDrawSetting();
        protocol.Unpack(data);
        return protocol;
	}

    /// <summary>
    /// Text counterpart of the byte loader, filling the instance through the inherited Parse.
    /// </summary>
    public static C2M_RequestPoolDrawSetting Load(string str)
    {
        var protocol = new C2M_RequestPoolDrawSetting();
        protocol.Parse(str);
        return protocol;
    }

    /// <summary>
    /// The ID is written only when packID is set, and the receiver must unpack with the matching
    /// flag.
    /// </summary>
    public override void DefaultPack(bool packID)
	{
        BinaryPacker packer = new BinaryPacker();
        if (packID) packer.PackU32((uint)ID);
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
    /// <summary>
    /// This request carries no fields of its own, so its body is exactly the base payload.
    /// </summary>
    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);
    }

    /// <summary>
    /// Reads only the optional ID and the base members.
    /// </summary>
    public override void DefaultUnpack(byte[] data,bool unpackID)
    {
        BinaryUnpacker unpacker = new BinaryUnpacker(data);
        if(unpackID)ID = (ProtocolID)unpacker.GetU32();
        UnpackMembers(ref unpacker);
        UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker unpacker)
    {
        base.UnpackMembers(ref unpacker);
    }

    /// <summary>
    /// With no own fields, the text is either empty or the braced base block.
    /// </summary>
    public override string DefaultToString()
    {
        var str = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
        if (str.Length > 0)
            str.Insert(0, '{').Append("},");
        return ProtocolStringBuilderCache.GetStringAndRelease(str);
    }

    /// <summary>
    /// Returns true even when the braced base block is malformed, because no fields of its own
    /// follow.
    /// </summary>
    public override bool DefaultParse(ref string p)
    {
        if (p == "") return true;

        if (p[0] == '{')
        {
            string rem = p.Substring(1);
            if (base.DefaultParse(ref rem))
            {
                var i = rem.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                    p = rem.Substring(i + 2);
            }
        } 
        return true;
    }
};

	/// <summary>
	///  풀뽑기 설정 값
	/// </summary>
	public class M2C_RequestPoolDrawSetting: ProtocolBase {
public M2C_RequestPoolDrawSetting() {
ID = ProtocolID.M2C_RequestPoolDrawSetting;
}
public static M2C_RequestPoolDrawSetting Load(byte[] data) {
var protocol = new M2C_RequestPoolDrawSetting();
protocol.Unpack(data);
return protocol;
} 

public static M2C_RequestPoolDrawSetting Load(string str) {
var protocol = new M2C_RequestPoolDrawSetting();
protocol.Parse(str);
return protocol;
}
public override void DefaultPack(bool packID) {
		BinaryPacker packer = new BinaryPacker();
if(packID) packer.PackU32((uint)ID);
PackMembers(ref packer);
Data = packer.GetBuffer();
}
public override void PackMembers(ref BinaryPacker packer) {
base.PackMembers(ref packer);
// Packs the group array after the base members.
packer.PackArray(Datas);
}
public override void DefaultUnpack(byte[] data, bool unpackID) {
var unpacker = new BinaryUnpacker(data);
if(unpackID) ID = (ProtocolID)unpacker.GetU32();
UnpackMembers(ref unpacker);
UnpackedIndex = unpacker.Index;
}
public override void UnpackMembers(ref BinaryUnpacker unpacker) {
base.UnpackMembers(ref unpacker);
// The generic reader is typed to DB_POOL_DRAW_GROUP, so each element is read back as the same type
// that Datas holds.
Datas = unpacker.GetArray_ProtocolBase<DB_POOL_DRAW_GROUP>();
}
public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
// ArrayToString renders the whole group array as one comma-terminated entry.
str.Append(ArrayToString(Datas)).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// On failure, Datas keeps whatever ParseArray assigned through its out parameter, and the caller
// sees false.
if(!ParseArray(ref p, out Datas)) return false;
return true;
}
	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	public DB_POOL_DRAW_GROUP[] Datas = new DB_POOL_DRAW_GROUP[0];
};
    /// <summary>
    ///  메일 보내기 요청
    /// </summary>
[Obsolete("Old function, keep for protocol id", error: false)]
public class C2M_SendMail: ProtocolBase 

{
	/// <summary>
	/// The class carries ObsoleteAttribute with error set to false, so referencing it produces a
	/// compiler warning rather than an error.
	/// </summary>
	public C2M_SendMail()
	{
        ID = ProtocolID.C2M_SendMail;
	}
    public static C2M_SendMail Load(byte[] data)
	{
        var protocol = new C2M_SendMail();
        protocol.Unpack(data);
        return protocol;
	}

    public static C2M_SendMail Load(string str)
    {
        var protocol = new C2M_SendMail();
        protocol.Parse(str);
        return protocol;
    }

    public override void DefaultPack(bool packID)
	{
        BinaryPacker packer = new BinaryPacker();
        if (packID) packer.PackU32((uint)ID);
        PackMembers(ref packer);
        Data = packer.GetBuffer();
	}
    public override void PackMembers(ref BinaryPacker packer)
    {
        base.PackMembers(ref packer);
        // All four fields are strings, so any mismatch between this order and UnpackMembers would
        // swap values silently rather than fail.
        packer.Pack_string(ReceiverID);
        packer.Pack_string(Receiver);
        packer.Pack_string(Title);
        packer.Pack_string(Content);
    }

    public override void DefaultUnpack(byte[] data,bool unpackID)
    {
        BinaryUnpacker unpacker = new BinaryUnpacker(data);
        if(unpackID)ID = (ProtocolID)unpacker.GetU32();
        UnpackMembers(ref unpacker);
        UnpackedIndex = unpacker.Index;
    }
    public override void UnpackMembers(ref BinaryUnpacker unpacker)
    {
        base.UnpackMembers(ref unpacker);
        // Read order mirrors PackMembers: ReceiverID, Receiver, Title, Content.
        ReceiverID = unpacker.Get_string();
        Receiver = unpacker.Get_string();
        Title = unpacker.Get_string();
        Content = unpacker.Get_string();
    }
    public override string DefaultToString() {
var str = ProtocolStringBuilderCache.Acquire(128);
str.Append(base.DefaultToString());
if(str.Length>0)
str.Insert(0, '{').Append("},");
// Each string is appended raw and followed by a comma, in the order DefaultParse expects.
str.Append(ReceiverID).Append(',');
str.Append(Receiver).Append(',');
str.Append(Title).Append(',');
str.Append(Content).Append(',');
return ProtocolStringBuilderCache.GetStringAndRelease(str);
}
public override bool DefaultParse(ref string p) {
if(p=="") return true;
if(p[0]=='{') {
string rem=p.Substring(1);
if(base.DefaultParse(ref rem)) {
var i = rem.IndexOf("},", StringComparison.Ordinal);
if(i>=0)
p=rem.Substring(i+2);
}
}
// Parses the four strings in the order written, and stops at the first one that fails.
if(!ParseString(ref p, ref ReceiverID)) return false;
if(!ParseString(ref p, ref Receiver)) return false;
if(!ParseString(ref p, ref Title)) return false;
if(!ParseString(ref p, ref Content)) return false;
return true;
}
	/// <summary>
	/// Unlike iabSku, these fields start as empty strings rather than null.
	/// </summary>
	public string ReceiverID="";
	public string Receiver="";
	public string Title="";
	public string Content="";
};


}
