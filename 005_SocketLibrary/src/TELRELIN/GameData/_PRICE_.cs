/*
 * Loads price rows and provides named accessors for specific row ids. Each accessor reads Point,
 * Money or one of the two param values from its row.
 */
namespace TELRELIN.GameData
{
	public sealed class _PRICE_ : _GAME_SETTING_<_PRICE_>
	{
        public const uint ExploreStart = 101u;
        public const uint ExploreTimeStart = 201u;

        public int Point = GetInt("point");
		public int Money = GetInt("money");
        public int[] nParam = GetMultipleAttributeToIntArray("param",2);
		
        /// <summary>
        /// 取得體力使用量
        /// </summary>
        /// <returns></returns>
        public int GetCostAP()
        {
            // nParam holds two entries read from the param columns. This method uses index 0, and
            // GetFeelingIncrease uses index 1.
            return nParam[0];
        }
        /// <summary>
        /// 取得幸福度增加量
        /// </summary>
        /// <returns></returns>
        public int GetFeelingIncrease()
        {
            return this.nParam[1];
        }
        /// <summary>
        /// 取得體力恢復鑽石
        /// </summary>
        /// <returns></returns>
        public static int GetEnergyResume(uint time)
		{
			var price=_PRICE_.GetData(6);
            // Base cost plus a per-unit cost. Example: Point 10, nParam[0] 5 and time 3 give 10 +
            // 3*5 = 25.
            return price.Point + (int)time*price.nParam[0];
		}
		/// <summary>
		/// 牌櫃擴充價錢
		/// </summary>
		/// <returns></returns>
		public static int GetFenceExpand()
		{
			var price=_PRICE_.GetData(7);
			return price.Point;
		}
		/// <summary>
		/// 在夥伴死後復活需要花費鑽石
		/// </summary>
		/// <returns></returns>
		public static int GetReborn()
		{
			var price=_PRICE_.GetData(10);
			return price.Point;
		}
        public static int GetAddExplore()
        {
            var price = _PRICE_.GetData(14);
            return price.Point;
        }
        public static bool OpenDrawTenGift()
        {
            var price = _PRICE_.GetData(500);
            // The switch is on only when nParam[0] is exactly 1. Any other value, including 2,
            // reads as off.
            return 1 == price.nParam[0];
        }
        public static bool OpenOneIABGift()
        {
            var price = _PRICE_.GetData(501);
            return 1 == price.nParam[0];
        }
        public static int OneIABPoint()
        {
            // Reads the same row 501 as OpenOneIABGift; its second param gives the point amount.
            var price = _PRICE_.GetData(501);
            return price.nParam[1];
        }
        public static bool OpenFirstIAB()
        {
            var price = _PRICE_.GetData(503);
            return 1 == price.nParam[0];
        }
        public static int GetFirstIABMoney()
        {
            var price = _PRICE_.GetData(504);
            return price.Money;
        }
	}
}
