/*
 * Defines the messages for loading player records by invite ID, by name and as a list, for loading
 * world boss data, and for setting lock flags on friends, items and mail. Each class sets its
 * ProtocolID in its constructor. It writes the base members and then its own fields to a
 * BinaryPacker, and reads them back from a BinaryUnpacker in exactly the same order.
 * DefaultToString and DefaultParse give a comma-separated text form in that same order. Any base
 * text comes first, wrapped as "{...},". The static Load overloads build a new instance and fill
 * it from bytes or from text.
 */
using System;

namespace TELRELIN.Network.Protocols
{
/// <summary>
/// Carries the player records found for an invite ID as an array of PlayerDBData. Its binary form
/// is the optional ID, then the base members, then the array. Its text form is the optional base
/// section, then the array text and a trailing comma.
/// </summary>
public class D2A_LoadPlayerByInviteID : ProtocolBase
{

        /// <summary>
        /// 角色
        /// </summary>
    public TELRELIN.Network.Protocols.Structure.PlayerDBData[] playerDBData = new TELRELIN.Network.Protocols.Structure.PlayerDBData[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public D2A_LoadPlayerByInviteID()
    {
        // The constructor fixes ID so that Load and DefaultPack start from the right message type.
        // DefaultUnpack with unpackID true overwrites it with whatever ID the bytes hold.
        ID = ProtocolID.D2A_LoadPlayerByInviteID;
    }

    /// <summary>
    /// Creates an instance whose ID is already set and hands the bytes to the base Unpack. Unpack's
    /// outcome is not inspected here, so the caller gets the instance either way.
    /// </summary>
    public static D2A_LoadPlayerByInviteID Load(byte[] d)
    {
        var p = new D2A_LoadPlayerByInviteID();
        p.Unpack(d);
        return p;
    }

    /// <summary>
    /// Text counterpart of Load(byte[]). It expects input shaped like the output of
    /// DefaultToString, and the base Parse does the work.
    /// </summary>
    public static D2A_LoadPlayerByInviteID Load(string s)
    {
        var p = new D2A_LoadPlayerByInviteID();
        p.Parse(s);
        return p;
    }

    /// <summary>
    /// When packID is true, the ID goes first as an unsigned 32-bit value and the fields follow it.
    /// The same flag must be passed to DefaultUnpack, or the reader will take the ID as the first
    /// field, or a field as the ID.
    /// </summary>
    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    /// <summary>
    /// Base members are written before the array. UnpackMembers reads in the same order, so any new
    /// field must be added at the same place in both methods.
    /// </summary>
    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        p.PackArray(playerDBData);
    }

    /// <summary>
    /// Mirror of DefaultPack. After the optional ID and the members are read, it returns the
    /// unpacker's Index as it stands after the last field.
    /// </summary>
    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            // Casting to ProtocolID does not check the value against the enum's members, so an
            // unknown number is stored as it is.
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Replaces the empty default array with the array that was read; the type argument says
        // which record type each element is unpacked as.
        playerDBData = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.PlayerDBData>();
    }

    /// <summary>
    /// Example: if the base text is "x", the builder holds "x", then becomes "{x},", and then gets
    /// the array text and ",". With empty base text no braces are added, which is how DefaultParse
    /// tells the two layouts apart by the first character.
    /// </summary>
    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            // The base text is already in the builder, so the opening brace has to be inserted at
            // position 0 rather than appended.
            b.Insert(0, '{');
            b.Append("},");
        }

        b.Append(ArrayToString(playerDBData));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    /// <summary>
    /// Consumes p from the front, field by field, in the order DefaultToString wrote them. A false
    /// result from any field parser stops the parse and is passed back to the caller.
    /// </summary>
    public override bool DefaultParse(ref string p)
    {
        // Empty or null text counts as success and leaves every field at its current value.
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        // A leading '{' marks a base section. The base parser works on a copy without the brace,
        // and p moves past the base section only once that parser succeeds and the "}," marker is
        // found.
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                // The ordinal search looks for the marker in whatever the base parser left in s.
                // Everything after the two marker characters becomes the remaining input for the
                // fields.
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // The out argument replaces playerDBData even on this path; a false result ends the parse
        // here.
        if (!ParseArray<TELRELIN.Network.Protocols.Structure.PlayerDBData>(ref p, out playerDBData))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Request that carries one player name as a single string field, pName.
/// </summary>
public class A2D_LoadPlayerByName : ProtocolBase
{

        /// <summary>
        /// Unlike the other string fields in these messages, pName has no initializer, so a new
        /// instance holds null until it is set, unpacked or parsed.
        /// </summary>
        public string pName;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public A2D_LoadPlayerByName()
    {
        // Same ID-setting constructor pattern; DefaultUnpack can still replace the value when it
        // reads an ID.
        ID = ProtocolID.A2D_LoadPlayerByName;
    }

    public static A2D_LoadPlayerByName Load(byte[] d)
    {
        var p = new A2D_LoadPlayerByName();
        p.Unpack(d);
        return p;
    }

    public static A2D_LoadPlayerByName Load(string s)
    {
        var p = new A2D_LoadPlayerByName();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // The whole payload after the base members is this one string.
        p.Pack_string(pName);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Reads the string back from the position where the base members stopped.
        pName = u.Get_string();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // The name is appended exactly as it is, followed by the comma separator, with no quoting
        // or escaping.
        b.Append(pName);
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // ParseString takes pName by ref so it can fill the field and move p past the value it
        // read.
        if (!ParseString(ref p, ref pName))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Reply with two fields: login_id, then foundData, an array of PlayerDBData. Both the binary and
/// the text forms keep that order.
/// </summary>
public class D2A_LoadPlayerByName : ProtocolBase
{

        public long login_id;

        /// <summary>
        /// Starts as an empty array, so a newly built reply packs and prints an empty list.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.PlayerDBData[] foundData = new TELRELIN.Network.Protocols.Structure.PlayerDBData[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public D2A_LoadPlayerByName()
    {
        // The constructor presets ID to D2A_LoadPlayerByName.
        ID = ProtocolID.D2A_LoadPlayerByName;
    }

    public static D2A_LoadPlayerByName Load(byte[] d)
    {
        var p = new D2A_LoadPlayerByName();
        p.Unpack(d);
        return p;
    }

    public static D2A_LoadPlayerByName Load(string s)
    {
        var p = new D2A_LoadPlayerByName();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // The 64-bit login_id is written before the array, and UnpackMembers reads it first to
        // match.
        p.Pack_int64(login_id);
        p.PackArray(foundData);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        login_id = u.Get_int64();
        // The array read must come after Get_int64, or the reader would take the array data as the
        // login_id.
        foundData = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.PlayerDBData>();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // The long is written in lowercase hex with no prefix, so 4096 becomes "1000" and -1
        // becomes "ffffffffffffffff".
        b.AppendFormat("{0:x}", login_id);
        b.Append(",");
        b.Append(ArrayToString(foundData));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // login_id is parsed first because it comes first in the text. A failure here returns
        // before foundData is touched.
        if (!ParseLong(ref p, ref login_id))
        {
            return false;
        }
        // The array is parsed from the text left after login_id and its separator.
        if (!ParseArray<TELRELIN.Network.Protocols.Structure.PlayerDBData>(ref p, out foundData))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Has the same field and layout as D2A_LoadPlayerByInviteID and D2A_LoadPlayers. With packID false
/// their bytes cannot be told apart, so only the ID separates them.
/// </summary>
public class D2A_LoadPlayer : ProtocolBase
{

        /// <summary>
        /// 角色
        /// </summary>
    public TELRELIN.Network.Protocols.Structure.PlayerDBData[] playerDBData = new TELRELIN.Network.Protocols.Structure.PlayerDBData[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public D2A_LoadPlayer()
    {
        // The ID is the only thing that makes this class differ from the other single-array player
        // replies.
        ID = ProtocolID.D2A_LoadPlayer;
    }

    public static D2A_LoadPlayer Load(byte[] d)
    {
        var p = new D2A_LoadPlayer();
        p.Unpack(d);
        return p;
    }

    public static D2A_LoadPlayer Load(string s)
    {
        var p = new D2A_LoadPlayer();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // The array follows the base members, exactly as in the other single-array player replies.
        p.PackArray(playerDBData);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // The array that was read replaces the default empty playerDBData.
        playerDBData = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.PlayerDBData>();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // Prints through the shared ArrayToString helper, the same helper used for every array
        // field in these messages.
        b.Append(ArrayToString(playerDBData));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // ParseArray is given the PlayerDBData type explicitly, which sets how each element is
        // parsed.
        if (!ParseArray<TELRELIN.Network.Protocols.Structure.PlayerDBData>(ref p, out playerDBData))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Request that carries a list of invite ID strings in invites.
/// </summary>
public class A2D_LoadPlayers : ProtocolBase
{

        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public string[] invites = new string[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public A2D_LoadPlayers()
    {
        // The constructor sets ID to A2D_LoadPlayers.
        ID = ProtocolID.A2D_LoadPlayers;
    }

    public static A2D_LoadPlayers Load(byte[] d)
    {
        var p = new A2D_LoadPlayers();
        p.Unpack(d);
        return p;
    }

    public static A2D_LoadPlayers Load(string s)
    {
        var p = new A2D_LoadPlayers();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // This is the string-array overload of PackArray. The reader must use GetArray_string for
        // the same position.
        p.PackArray(invites);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Reads the string array written by PackArray(invites) and replaces the default empty
        // array.
        invites = u.GetArray_string();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // The invite IDs are printed through ArrayToString and then followed by the field
        // separator.
        b.Append(ArrayToString(invites));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // No type argument is given here. The compiler infers string from the out string[]
        // argument, so the string-array parser runs.
        if (!ParseArray(ref p, out invites))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Reply with the player records for an A2D_LoadPlayers request, as an array of PlayerDBData.
/// </summary>
public class D2A_LoadPlayers : ProtocolBase
{

        /// <summary>
        /// 角色
        /// </summary>
    public TELRELIN.Network.Protocols.Structure.PlayerDBData[] playerDBData = new TELRELIN.Network.Protocols.Structure.PlayerDBData[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public D2A_LoadPlayers()
    {
        // The constructor presets ID to D2A_LoadPlayers.
        ID = ProtocolID.D2A_LoadPlayers;
    }

    public static D2A_LoadPlayers Load(byte[] d)
    {
        var p = new D2A_LoadPlayers();
        p.Unpack(d);
        return p;
    }

    public static D2A_LoadPlayers Load(string s)
    {
        var p = new D2A_LoadPlayers();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // The array goes after the base members.
        p.PackArray(playerDBData);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Reads the array back in the same position PackMembers wrote it.
        playerDBData = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.PlayerDBData>();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.Append(ArrayToString(playerDBData));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // A failed array parse returns false; a successful one leaves p after the array text.
        if (!ParseArray<TELRELIN.Network.Protocols.Structure.PlayerDBData>(ref p, out playerDBData))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Request that carries one invite ID string for loading world boss data.
/// </summary>
public class A2D_LoadWorldBoss : ProtocolBase
{

        /// <summary>
        /// Starts as an empty string, so a new instance has a non-null value to pack and print.
        /// </summary>
        public string InviteID = string.Empty;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public A2D_LoadWorldBoss()
    {
        // The constructor presets ID to A2D_LoadWorldBoss.
        ID = ProtocolID.A2D_LoadWorldBoss;
    }

    public static A2D_LoadWorldBoss Load(byte[] d)
    {
        var p = new A2D_LoadWorldBoss();
        p.Unpack(d);
        return p;
    }

    public static A2D_LoadWorldBoss Load(string s)
    {
        var p = new A2D_LoadWorldBoss();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // Only one string follows the base members.
        p.Pack_string(InviteID);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Reads the single string back into InviteID.
        InviteID = u.Get_string();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // InviteID is appended exactly as it is, then the separator.
        b.Append(InviteID);
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // ParseString fills InviteID by ref and moves p past it.
        if (!ParseString(ref p, ref InviteID))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Reply with world boss records as an array of DB_WORLDBOSS_DATA.
/// </summary>
public class D2A_LoadWorldBoss : ProtocolBase
{

        /// <summary>
        /// Starts as an empty array, so an unfilled reply packs and prints an empty list.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_WORLDBOSS_DATA[] WorldBoss = new TELRELIN.Network.Protocols.Structure.DB_WORLDBOSS_DATA[0];

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public D2A_LoadWorldBoss()
    {
        // The constructor presets ID to D2A_LoadWorldBoss.
        ID = ProtocolID.D2A_LoadWorldBoss;
    }

    public static D2A_LoadWorldBoss Load(byte[] d)
    {
        var p = new D2A_LoadWorldBoss();
        p.Unpack(d);
        return p;
    }

    public static D2A_LoadWorldBoss Load(string s)
    {
        var p = new D2A_LoadWorldBoss();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // The array is written after the base members.
        p.PackArray(WorldBoss);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // The DB_WORLDBOSS_DATA type argument tells the reader which record type to build for each
        // element.
        WorldBoss = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_WORLDBOSS_DATA>();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.Append(ArrayToString(WorldBoss));
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // The same element type has to be named here so that the text is parsed into
        // DB_WORLDBOSS_DATA records.
        if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_WORLDBOSS_DATA>(ref p, out WorldBoss))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// 好友锁
/// 客户端->manager
/// </summary>
public class C2M_LockFriend : ProtocolBase
{

        /// <summary>
        /// IsLock is declared before FriendID, but every pack, unpack, print and parse handles
        /// FriendID first. The declaration order does not decide the wire order.
        /// </summary>
        public bool IsLock;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string FriendID = string.Empty;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public C2M_LockFriend()
    {
        // The constructor presets ID to C2M_LockFriend.
        ID = ProtocolID.C2M_LockFriend;
    }

    public static C2M_LockFriend Load(byte[] d)
    {
        var p = new C2M_LockFriend();
        p.Unpack(d);
        return p;
    }

    public static C2M_LockFriend Load(string s)
    {
        var p = new C2M_LockFriend();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // FriendID is written first and the boolean second. UnpackMembers, DefaultToString and
        // DefaultParse all follow this order.
        p.Pack_string(FriendID);
        p.Pack_boolean(IsLock);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        FriendID = u.Get_string();
        // The boolean is read after the string, matching PackMembers.
        IsLock = u.Get_boolean();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.Append(FriendID);
        b.Append(",");
        // The boolean is printed as a digit plus the separator: true gives "1," and false gives
        // "0,".
        b.Append(IsLock ? "1," : "0,");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // The friend ID is parsed first because it is printed first.
        if (!ParseString(ref p, ref FriendID))
        {
            return false;
        }
        // IsLock is parsed from what remains after FriendID.
        if (!ParseBool(ref p, ref IsLock))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// 好友锁
/// </summary>
public class M2C_LockFriend : ProtocolBase
{

        /// <summary>
        /// Same two fields, same wire order and same text order as C2M_LockFriend. Only the ID
        /// differs.
        /// </summary>
        public bool IsLock;

        public string FriendID = string.Empty;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public M2C_LockFriend()
    {
        // The constructor presets ID to M2C_LockFriend.
        ID = ProtocolID.M2C_LockFriend;
    }

    public static M2C_LockFriend Load(byte[] d)
    {
        var p = new M2C_LockFriend();
        p.Unpack(d);
        return p;
    }

    public static M2C_LockFriend Load(string s)
    {
        var p = new M2C_LockFriend();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // FriendID is written before IsLock, as in C2M_LockFriend.
        p.Pack_string(FriendID);
        p.Pack_boolean(IsLock);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        FriendID = u.Get_string();
        // Reads the boolean second, after FriendID.
        IsLock = u.Get_boolean();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.Append(FriendID);
        b.Append(",");
        // Prints true as "1," and false as "0,".
        b.Append(IsLock ? "1," : "0,");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        if (!ParseString(ref p, ref FriendID))
        {
            return false;
        }
        // IsLock is parsed after FriendID; a failure here returns false with FriendID already set.
        if (!ParseBool(ref p, ref IsLock))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// 物品锁
/// 客户端->manager
/// </summary>
public class C2M_LockItem : ProtocolBase
{

        /// <summary>
        /// The single payload field: a 64-bit item ID.
        /// </summary>
        public long itemID;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public C2M_LockItem()
    {
        // The constructor presets ID to C2M_LockItem.
        ID = ProtocolID.C2M_LockItem;
    }

    public static C2M_LockItem Load(byte[] d)
    {
        var p = new C2M_LockItem();
        p.Unpack(d);
        return p;
    }

    public static C2M_LockItem Load(string s)
    {
        var p = new C2M_LockItem();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        // Only the 64-bit ID follows the base members.
        p.Pack_int64(itemID);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        // Reads the 64-bit ID back into itemID.
        itemID = u.Get_int64();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        // Written in lowercase hex, so an itemID of 255 prints as "ff,".
        b.AppendFormat("{0:x}", itemID);
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // Reads itemID back from the text.
        if (!ParseLong(ref p, ref itemID))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Request with a 64-bit MailID and a 32-bit flag, in that order on the wire and in text.
/// </summary>
public class A2D_LockMail : ProtocolBase
{

        /// <summary>
        /// MailID is the first field after the base members.
        /// </summary>
        public long MailID;

        /// <summary>
        /// 解锁或者加锁
        /// </summary>
        public UInt32 flag;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public A2D_LockMail()
    {
        // The constructor presets ID to A2D_LockMail.
        ID = ProtocolID.A2D_LockMail;
    }

    public static A2D_LockMail Load(byte[] d)
    {
        var p = new A2D_LockMail();
        p.Unpack(d);
        return p;
    }

    public static A2D_LockMail Load(string s)
    {
        var p = new A2D_LockMail();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        p.Pack_int64(MailID);
        // The flag goes after MailID as an unsigned 32-bit value.
        p.Pack_uint32(flag);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        MailID = u.Get_int64();
        // Read order mirrors PackMembers: MailID first, then flag.
        flag = u.Get_uint32();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.AppendFormat("{0:x}", MailID);
        b.Append(",");
        // flag is printed in hex too, so 10 appears as "a" and 16 as "10".
        b.AppendFormat("{0:x}", flag);
        b.Append(",");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // MailID is parsed first; a failure here returns before flag is read.
        if (!ParseLong(ref p, ref MailID))
        {
            return false;
        }
        // ParseUInt fills flag by ref from the text left after MailID.
        if (!ParseUInt(ref p, ref flag))
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// 邮件锁
/// 客户端->manager
/// </summary>
public class C2M_LockMail : ProtocolBase
{

        /// <summary>
        /// The 64-bit mail identifier and the first field written after the base members.
        /// </summary>
        public long UniqID;

        /// <summary>
        /// The lock state, written and printed after UniqID.
        /// </summary>
        public bool IsLock;

    /// <summary>
    /// new 自动设置协议ID
    /// </summary>
    public C2M_LockMail()
    {
        // The constructor presets ID to C2M_LockMail.
        ID = ProtocolID.C2M_LockMail;
    }

    public static C2M_LockMail Load(byte[] d)
    {
        var p = new C2M_LockMail();
        p.Unpack(d);
        return p;
    }

    public static C2M_LockMail Load(string s)
    {
        var p = new C2M_LockMail();
        p.Parse(s);
        return p;
    }

    public override byte[] DefaultPack(bool packID)
    {
        var p = new BinaryPacker();
        if(packID)
        {
            p.PackU32((UInt32)ID);
        }

        PackMembers(ref p);

        return p.GetBuffer();
    }

    public override void PackMembers(ref BinaryPacker p)
    {
        base.PackMembers(ref p);

        p.Pack_int64(UniqID);
        // The boolean follows the 64-bit ID. UnpackMembers reads them in the same order.
        p.Pack_boolean(IsLock);
    }

    public override int DefaultUnpack(byte[] d, bool unpackID)
    {
        var up = new BinaryUnpacker(d);
        if(unpackID)
        {
            ID = (TELRELIN.Network.ProtocolID)up.GetU32();
        }

        UnpackMembers(ref up);

        return up.Index;
    }

    public override void UnpackMembers(ref BinaryUnpacker u)
    {
        base.UnpackMembers(ref u);

        UniqID = u.Get_int64();
        // The boolean is read after UniqID, matching PackMembers.
        IsLock = u.Get_boolean();
    }

    public override string DefaultToString()
    {
        var b = ProtocolStringBuilderCache.Acquire(128);
        b.Append(base.DefaultToString());
        if (b.Length > 0)
        {
            b.Insert(0, '{');
            b.Append("},");
        }

        b.AppendFormat("{0:x}", UniqID);
        b.Append(",");
        // IsLock prints as "1," or "0," after the hex UniqID.
        b.Append(IsLock ? "1," : "0,");
        return ProtocolStringBuilderCache.GetStringAndRelease(b);
    }

    public override bool DefaultParse(ref string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return true;
        }
        if (p[0] == '{')
        {
            var s = p.Substring(1);
            if (base.DefaultParse(ref s))
            {
                var i = s.IndexOf("},", StringComparison.Ordinal);
                if (i >= 0)
                {
                    p = s.Substring(i + 2);
                }
            }
        }

        // UniqID is parsed before IsLock, in the order DefaultToString wrote them.
        if (!ParseLong(ref p, ref UniqID))
        {
            return false;
        }
        // IsLock is parsed last; a failure here returns false with UniqID already set.
        if (!ParseBool(ref p, ref IsLock))
        {
            return false;
        }

        return true;
    }
}
}
