/// <summary>
/// The two switchable sets of an equipment set (DB_EQPSET_DATA.GetEquipsInSet / GetHotkeysInSet).
/// </summary>
public enum EquipSwitchKey : byte
{
    /// <summary>
    /// Explicit values keep the stored byte fixed at 0 and 1.
    /// </summary>
    One = 0,
    Two = 1,
}
