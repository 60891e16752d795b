/*
 * Stores one equipment set record identified by cId. The record holds a small parameter array, two
 * switchable lists of equipped item IDs with matching hotkey lists, and which of the two lists is
 * active. Ordinary sets start with 15 item slots, while the two support ids start with empty item
 * lists and a support count kept in uParam. Most accessors route through CurrentSwitchSet into
 * GetEquipsInSet or GetHotkeysInSet, which accept only 0 or 1 and throw otherwise. Writers that
 * grow an array resize it to a fixed length and store it back, because Array.Resize produces a new
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    using GameData;
    public class DB_EQPSET_DATA : ProtocolBase
    {
        public DB_EQPSET_DATA() { ID = ProtocolID.DB_EQPSET_DATA; }
		public static DB_EQPSET_DATA Load(byte[] d) { DB_EQPSET_DATA p = new DB_EQPSET_DATA(); p.Unpack( d ); return p; }
		public static DB_EQPSET_DATA Load(string s) { DB_EQPSET_DATA p = new DB_EQPSET_DATA(); p.Parse( s ); return p; }

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID) { p.PackU32((uint)ID); }
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
            base.PackMembers(ref p);
            // Wire order is cId, uParam, the two item lists, CurrentSwitchSet, then the two hotkey
            // lists. UnpackMembers, DefaultToString and DefaultParse all follow this order.
            p.Pack_byte(cId);
            p.PackArray(uParam);
            p.PackArray(EquipSet1ItemIDs);
            p.PackArray(EquipSet2ItemIDs);
            p.Pack_byte(CurrentSwitchSet);
            p.PackArray(Set1Hotkeys);
            p.PackArray(Set2Hotkeys);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)p.GetU32(); }
			UnpackMembers(ref p);
			return p.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
            base.UnpackMembers(ref u);
            cId = u.Get_byte();
            uParam = u.GetArray_uint32();
            EquipSet1ItemIDs = u.GetArray_int64();
            EquipSet2ItemIDs = u.GetArray_int64();
            CurrentSwitchSet = u.Get_byte();
            Set1Hotkeys = u.GetArray_ProtocolBase<DB_HOTKEY_DATA>();
            Set2Hotkeys = u.GetArray_ProtocolBase<DB_HOTKEY_DATA>();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", cId).Append(',');
            sb.Append(ArrayToString(uParam)).Append(',');
            sb.Append(ArrayToString(EquipSet1ItemIDs)).Append(',');
            sb.Append(ArrayToString(EquipSet2ItemIDs)).Append(',');
            sb.AppendFormat("{0:x}", CurrentSwitchSet).Append(',');
            sb.Append(ArrayToString(Set1Hotkeys)).Append(',');
            sb.Append(ArrayToString(Set2Hotkeys)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int e = s.IndexOf("},", StringComparison.Ordinal);
					if (e >= 0)
					{
						p = s.Substring(e + 2);
					}
				}
			}
            if (!ParseByte(ref p, ref cId)) { return false; }
            if (!ParseArray(ref p, out uParam)) { return false; }
            if (!ParseArray(ref p, out EquipSet1ItemIDs)) { return false; }
            if (!ParseArray(ref p, out EquipSet2ItemIDs)) { return false; }
            if (!ParseByte(ref p, ref CurrentSwitchSet)) { return false; }
            if (!ParseArray(ref p, out Set1Hotkeys)) { return false; }
            if (!ParseArray(ref p, out Set2Hotkeys)) { return false; }

			return true;
		}

/// <summary>
/// New support sets start at MIN_SUPP_COUNT, and EqpSuppCountAdd clamps the count at
/// MAX_SUPP_COUNT.
/// </summary>
public const uint MIN_SUPP_COUNT = 5;
public const uint MAX_SUPP_COUNT = 30;
public const byte MAX_EQPSET = 10;
public const byte ACTUAL_EQPSET = 192;
/// <summary>
/// Only these two ids count as support sets in IsEqpSupp.
/// </summary>
public const byte SUPP_WEAPON = 208;
public const byte SUPP_SHIELD = 209;
public const byte VISUAL_EQPSET = 255;
public byte cId;

public const byte SwitchableSets = 2;
public byte CurrentSwitchSet; // What the unit chose to use (must be less than SwitchableSets)

/// <summary>
/// Sized by PARAM_TYPE.MAX, which gives three entries indexed by the PARAM_TYPE values.
/// </summary>
public uint[] uParam = new uint[(int)PARAM_TYPE.MAX];


public enum PARAM_TYPE
{
    JOB = 0,
    /// <summary>
    /// The obsolete-as-error flag stops code from naming this member. It still occupies index 1,
    /// which keeps EQP_SUPP_COUNT at 2 and MAX at 3.
    /// </summary>
    [Obsolete("Keep define for database data index", true)]
    BAT_PWR = 1,
    EQP_SUPP_COUNT = 2,

    MAX
}

/// <summary>
/// uint [] uParam
/// [0] . unit's job
/// [1] . for Obsolete BAT_PWR, For acutually equipped item, this field will be BatteryPower value
/// [2] . for SUPP_WEAPON/SUPP_SHIELD, count of equip supp, 
/// </summary>
public uint uJob { get { return uParam[(uint)PARAM_TYPE.JOB]; } set { uParam[(uint)PARAM_TYPE.JOB] = value; } }

/// <summary>
/// Each ordinary set gets 15 slots of item IDs, all initially 0. Support sets replace these arrays
/// with empty ones.
/// </summary>
public long[] EquipSet1ItemIDs = new long[15];
public long[] EquipSet2ItemIDs = new long[15];
/// <summary>
/// Reads or replaces whichever list CurrentSwitchSet selects. A CurrentSwitchSet of 2 or more makes
/// both the getter and the setter throw.
/// </summary>
public long[] CurrentSetItems
{
    get { return GetEquipsInSet(CurrentSwitchSet); }
    set { SetEquipsInSet(CurrentSwitchSet, value); }
}
public long this[EquipSlot slot]
{
    // Slots past the end of the array read as 0 instead of throwing, for example any slot on a
    // support set's empty list.
    get { return CurrentSetItems.ElementAtOrDefault((byte)slot); }
    set
    {
        int i = (byte)slot;
        long[] arr = CurrentSetItems;
        // A short array is grown to 15 and stored back, because Array.Resize hands back a new
        // array. Only slot values below 15 can be written.
        if (i >= arr.Length)
        {
            Array.Resize(ref arr, 15);
            CurrentSetItems = arr;
        }

        arr[i] = value;
    }
}

public long[] GetEquipsInSet(byte set)
{
    switch (set)
    {
        case 0: return EquipSet1ItemIDs;
        case 1: return EquipSet2ItemIDs;

        default: throw new ArgumentOutOfRangeException("set", set, "Must in 0 ~ " + (SwitchableSets - 1));
    }
}

public void SetEquipsInSet(byte set, long[] items)
{
    switch (set)
    {
        case 0: EquipSet1ItemIDs = items; return;
        case 1: EquipSet2ItemIDs = items; return;

        default: throw new ArgumentOutOfRangeException("set", set, "Must in 0 ~ " + (SwitchableSets - 1));
    }
}

public static void CheckSwitchSetValueOrThrow(byte set)
{
    if (!CheckSwitchSetValue(set))
        throw new ArgumentOutOfRangeException("set", "Must in 0 ~ " + (SwitchableSets - 1));
}

public static bool CheckSwitchSetValue(byte set)
{
    return (set < SwitchableSets);
}

/// <summary>
/// Returns the stored set for eqpsetID, or creates, adds and returns a new one. A missing id 208
/// gets a support set with count 5 and empty item lists; any other missing id gets an ordinary set.
/// </summary>
public static DB_EQPSET_DATA GetOrCreate(IDictionary<byte, DB_EQPSET_DATA> eqpsetList, byte eqpsetID)
{
    DB_EQPSET_DATA res;
    if (!eqpsetList.TryGetValue(eqpsetID, out res))
    {
        res = DB_EQPSET_DATA.IsEqpSupp(eqpsetID) ? DB_EQPSET_DATA.NewEqpsetSupp(eqpsetID) : DB_EQPSET_DATA.NewEqpset(eqpsetID);
        eqpsetList.Add(eqpsetID, res);
    }

    return res;
}

public static DB_EQPSET_DATA NewEqpset(byte nId)
{
    DB_EQPSET_DATA nRes = new DB_EQPSET_DATA { cId = nId };
    nRes.uParam[0] = 1; // using uint value: 1 represent unit in Level 1
    return nRes;
}

public static DB_EQPSET_DATA NewEqpsetSupp(byte nId)
{
    DB_EQPSET_DATA nRes = new DB_EQPSET_DATA { cId = nId };
    // The count starts at 5 and both item lists are emptied, so item slots exist only once
    // something writes them.
    nRes.EqpSuppCountSet(MIN_SUPP_COUNT);
    nRes.EquipSet1ItemIDs = new long[0];
    nRes.EquipSet2ItemIDs = new long[0];
    return nRes;
}

public void EqpSuppCountSet(uint n) { uParam[(uint)PARAM_TYPE.EQP_SUPP_COUNT] = n; }

public uint EqpSuppCountGet() { return uParam[(uint)PARAM_TYPE.EQP_SUPP_COUNT]; }
public void EqpSuppCountAdd(uint n)
{
    uParam[(uint)PARAM_TYPE.EQP_SUPP_COUNT] += n;
    // Clamps after adding: a count of 28 plus 5 gives 33, which is cut back to 30.
    if (MAX_SUPP_COUNT < uParam[(uint)PARAM_TYPE.EQP_SUPP_COUNT])
        uParam[(uint)PARAM_TYPE.EQP_SUPP_COUNT] = MAX_SUPP_COUNT;
}

/// <summary>
/// A missing record reads as the minimum count, 5.
/// </summary>
public static uint EqpSuppCountGet(DB_EQPSET_DATA ded)
{
    if (ded != null) return ded.EqpSuppCountGet();
    return MIN_SUPP_COUNT;
}

public bool IsContain(long uID)
{
    // Searches both lists whatever the active set is. An ID of 0 also matches any slot still
    // holding 0.
    return EquipSet1ItemIDs.Contains(uID) || EquipSet2ItemIDs.Contains(uID);
}

public bool IsEqpSupp() { return IsEqpSupp(cId); }
public static bool IsEqpSupp(byte eId) { return (SUPP_WEAPON == eId) || (SUPP_SHIELD == eId); }

public long GetEquipAtSetSlot(byte set, EquipSlot slot)
{
    // Follows the same read rule as the indexer but for an explicit set: out-of-range slots give
    // 0, and an invalid set throws.
    return GetEquipsInSet(set).ElementAtOrDefault((byte)slot);
}

public long GetEquipAtSlot(EquipSlot slot)
{
    return GetEquipAtSetSlot(CurrentSwitchSet, slot);
}

public void SetEquipAtSetSlot(byte set, EquipSlot slot, long uniqueId)
{
    long[] items = GetEquipsInSet(set);
    int idx = (byte)slot;
    // Grows the array to 15, then writes it back through SetEquipsInSet so the resized array
    // replaces the stored one.
    if (idx >= items.Length)
        Array.Resize(ref items, 15);
    items[idx] = uniqueId;
    SetEquipsInSet(set, items);
}

/// <summary>
/// Hotkey lists start empty and grow to 5 entries on the first SetCurrentHotkey write.
/// </summary>
public DB_HOTKEY_DATA[] Set1Hotkeys = new DB_HOTKEY_DATA[0];
public DB_HOTKEY_DATA[] Set2Hotkeys = new DB_HOTKEY_DATA[0];

public DB_HOTKEY_DATA[] GetHotkeysInSet(byte set)
{
    switch (set)
    {
        case 0: return Set1Hotkeys;
        case 1: return Set2Hotkeys;

        default: throw new ArgumentOutOfRangeException("set", set, "Must in 0 ~ " + (SwitchableSets - 1));
    }
}

public void SetHotkeysInSet(byte set, DB_HOTKEY_DATA[] hotkeys)
{
    switch (set)
    {
        case 0: Set1Hotkeys = hotkeys; return;
        case 1: Set2Hotkeys = hotkeys; return;
        default: throw new ArgumentOutOfRangeException("set", set, "Must in 0 ~ " + (SwitchableSets - 1));
    }
}

public DB_HOTKEY_DATA GetCurrentHotkey(int hotkeyIndex)
{
    // Indexes past the end of the list return the default value rather than throwing.
    return GetHotkeysInSet(CurrentSwitchSet).ElementAtOrDefault(hotkeyIndex);
}

public void SetCurrentHotkey(int hotkeyIndex, DB_HOTKEY_DATA hotkey)
{
    DB_HOTKEY_DATA[] hotkeys = GetHotkeysInSet(CurrentSwitchSet);
    // Indexes of 5 and up are refused before any resize. An invalid CurrentSwitchSet has already
    // thrown earlier, in GetHotkeysInSet.
    if (hotkeyIndex >= 5)
        throw new ArgumentOutOfRangeException("hotkeyIndex", "Out of max hotkey index");

    if (hotkeyIndex >= hotkeys.Length)
    {
        // Resizing to 5 creates a new array, so it is stored back before the write lands in it.
        Array.Resize(ref hotkeys, 5);
        SetHotkeysInSet(CurrentSwitchSet, hotkeys);
    }

    hotkeys[hotkeyIndex] = hotkey;
}
    }
}
