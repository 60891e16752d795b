using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;

namespace Tests.ItemWnd
{
	/// <summary>Setting rows the item window tests build (item.xml, string.xml) and the bag the player receives.</summary>
	static class ItemRows
	{
		public static string Item(uint id, ItemType type, string extra = "")
		{
			return "<item id=\"" + id + "\" name=\"Item" + id + "\" atlas=\"Data/icon1/icon1\" sprite=\"s" + id
				+ "\" type=\"" + (byte)type + "\" " + extra + "/>";
		}

		public static string Strings(params (uint id, string text)[] rows)
		{
			var sb = new StringBuilder("<string>");
			foreach (var r in rows)
				sb.Append("<string id=\"").Append(r.id).Append("\" text=\"").Append(r.text).Append("\"/>");
			return sb.Append("</string>").ToString();
		}

		public static void Load(IEnumerable<string> items, params (uint id, string text)[] strings)
		{
			SettingXml.Load(("item", "<item>" + string.Concat(items) + "</item>"), ("string", Strings(strings)));
		}

		public static DB_ITEM_DATA Have(long uid, uint itemId, int count = 1, byte rank = 0, bool inBox = false)
		{
			return new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, PlayerID = PlayerParams.Instance.LoginID, nCount = count, cRank = rank, InBox = inBox };
		}

		/// <summary>The bag as the map server sends it (M2C_Items).</summary>
		public static void Give(params DB_ITEM_DATA[] items)
		{
			PlayerParams.Instance.Items.Receive(new M2C_Items { items = items });
		}
	}
}
