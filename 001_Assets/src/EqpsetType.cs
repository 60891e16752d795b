/// <summary>
/// Equipment set ids as EquipManager.GetEqpset takes them.
/// </summary>
public enum EqpsetType : byte
{
	/// <summary>The worn, switchable set (DB_EQPSET_DATA.ACTUAL_EQPSET).</summary>
	_ITEM = 192,
}
