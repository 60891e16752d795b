/*
 * Caches the AGOS_ELEMENT values once, at type initialization, and answers membership queries
 * against that snapshot. It also resolves element matchups: HurtFrom classifies an attacker and
 * defender pair, and AttackDamageRate scales damage from that classification. Static initializers
 * run in textual order, so the filtered list depends on the full list being declared above it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;

namespace TELRELIN.GameData
{
public static class ElementExtends
{
	/// <summary>
	/// The enum type is held once so that GetValues is called only during type initialization.
	/// </summary>
	private static readonly Type Type = typeof(AGOS_ELEMENT);

	/// <summary>
	/// ToArray materializes the values, so later enumerations and Contains calls do not re-query
	/// the enum.
	/// </summary>
	private static readonly IEnumerable<AGOS_ELEMENT>        _AllElements        =        System.Enum.GetValues(Type).OfType<AGOS_ELEMENT>().ToArray();

    public static IEnumerable<AGOS_ELEMENT> AllElements
    {
        get 
        {
            return _AllElements;
        }
    }

	public const byte Length = 7;

	public static bool IsAvailable(this AGOS_ELEMENT element)
    {
        // Linear scan over the snapshot; an integer cast to AGOS_ELEMENT that matches no declared
        // value returns false.
        return _AllElements.Contains(element);
    }

	/// <summary>
	/// This must stay below _AllElements: if it were moved above, that field would still be null
	/// when this initializer runs, and type initialization would throw.
	/// </summary>
	private static readonly AGOS_ELEMENT[] _NormalizeElements = _AllElements.Where(e => e != AGOS_ELEMENT.Non).ToArray();

	public static IEnumerable<AGOS_ELEMENT> NormalizeElements
    {
        get 
        {
            return _NormalizeElements;
        }
    }

	/// <summary>
	/// True for every declared value except Non, and false for undeclared casts.
	/// </summary>
	public static bool IsNormalize(this AGOS_ELEMENT element)
	{
        return _NormalizeElements.Contains(element);
    }
	
	/// <summary>
	/// The receiver is the defender. The four-element cycle LAND→AQUA→FIRE→WIND→LAND and the mutual
	/// LIGHT/DARK pair give Weak. The reverse direction of each four-cycle pair gives Guard, as
	/// when LAND hits WIND. Same-element pairs, Non and LIGHT/DARK against the cycle fall through
	/// to None.
	/// </summary>
	public static ElementRelation HurtFrom(this AGOS_ELEMENT defender, AGOS_ELEMENT attacker)
	{
		if (attacker == AGOS_ELEMENT.LAND && defender == AGOS_ELEMENT.AQUA) return ElementRelation.Weak;
		if (attacker == AGOS_ELEMENT.AQUA && defender == AGOS_ELEMENT.FIRE) return ElementRelation.Weak;
		if (attacker == AGOS_ELEMENT.FIRE && defender == AGOS_ELEMENT.WIND) return ElementRelation.Weak;
		if (attacker == AGOS_ELEMENT.WIND && defender == AGOS_ELEMENT.LAND) return ElementRelation.Weak;
		
		if (attacker == AGOS_ELEMENT.LIGHT && defender == AGOS_ELEMENT.DARK) return ElementRelation.Weak;
		if (attacker == AGOS_ELEMENT.DARK && defender == AGOS_ELEMENT.LIGHT) return ElementRelation.Weak;
		
		if (attacker == AGOS_ELEMENT.LAND && defender == AGOS_ELEMENT.WIND) return ElementRelation.Guard;
		if (attacker == AGOS_ELEMENT.WIND && defender == AGOS_ELEMENT.FIRE) return ElementRelation.Guard;
		if (attacker == AGOS_ELEMENT.FIRE && defender == AGOS_ELEMENT.AQUA) return ElementRelation.Guard;
		if (attacker == AGOS_ELEMENT.AQUA && defender == AGOS_ELEMENT.LAND) return ElementRelation.Guard;
		
		return ElementRelation.None;
	}
	
	/// <summary>
	/// Each product is computed in int before dividing, so damage must stay below int.MaxValue/170
	/// for the Weak case. Division truncates: 15 damage under Guard gives 1050/100 = 10.
	/// </summary>
	public static int AttackDamageRate(this AGOS_ELEMENT attacker, AGOS_ELEMENT defender, int damage)
	{
		// LIGHT/DARK pairs are checked before HurtFrom, which would report them as Weak; this
		// early return gives 130 percent instead of 170, so 100 damage becomes 130.
		if (attacker == AGOS_ELEMENT.LIGHT && defender == AGOS_ELEMENT.DARK) return damage * 130 / 100;
		if (attacker == AGOS_ELEMENT.DARK && defender == AGOS_ELEMENT.LIGHT) return damage * 130 / 100;

        var ret = HurtFrom(defender, attacker);
        // Example with 100 damage: Weak gives 170, Guard gives 70, and None returns the damage
        // unchanged.
        if (ret == ElementRelation.Weak) return damage * 170 / 100;
        if (ret == ElementRelation.Guard) return damage * 70 / 100;

		return damage;
	}



}
}
