/// <summary>
/// Equipment slot options. TYPE is the index of a slot in StageMenu.m_EqpSlotFlag and
/// AttribWnd.m_EqpRecommendSprite, laid out as NodeEqpSlot reads them
/// (EQP_SLOT_TYPE 0..4 as is, 10..14 as 5..9).
/// </summary>
public static class NODE_OPTION
{
	public enum TYPE
	{
		/// <summary>
		/// ARMLET, NECKLACE, PENDANT and GLOVE all equal 3, so they compare equal and share one
		/// slot index.
		/// </summary>
		ITEM_WEAPON = 2,
		ITEM_ARMLET = 3,
		ITEM_NECKLACE = 3,
		ITEM_PENDANT = 3,
		ITEM_GLOVE = 3,
		ITEM_RING = 4,
		ITEM_HELMET = 5,
		ITEM_COAT = 6,
		ITEM_SHOES = 7,
		ITEM_CAPE = 8,
	}
}
