/*
 * Orders and equates item records by UniqID alone, so ItemPanel's sorted check-state list and its
 * membership tests work on item identity rather than object reference.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.Structure;

namespace CalraRio.StorageWnd
{
	/// <summary>
	/// Determines whether two DB_ITEM_DATA are equal by comparing their UniqID.
	/// </summary>
	public class ItemDataComparer : IComparer<DB_ITEM_DATA>, IEqualityComparer<DB_ITEM_DATA>
	{
		public int Compare(DB_ITEM_DATA x, DB_ITEM_DATA y)
		{
			return x.UniqID.CompareTo(y.UniqID);
		}

		public bool Equals(DB_ITEM_DATA x, DB_ITEM_DATA y)
		{
			if (Object.ReferenceEquals(x, y)) return true;
			if (x == null || y == null) return false;
			return x.UniqID == y.UniqID;
		}

		public int GetHashCode(DB_ITEM_DATA obj)
		{
			// Equal UniqIDs always give equal hashes, which keeps this consistent with Equals.
			return obj.UniqID.GetHashCode() << 4;
		}
	}
}
