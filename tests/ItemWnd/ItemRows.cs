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
	/// <summary>Setting rows the item window tests build (item.xml, string.xml, job.xml) and the player's bag and job.</summary>
	static class ItemRows
	{
		/// <summary>
		/// Name "Item" plus id and sprite "s" plus id are what the tests assert. The extra
		/// attributes are appended as they are.
		/// </summary>
		public static string Item(uint id, ItemType type, string extra = "")
		{
			return "<item id=\"" + id + "\" name=\"Item" + id + "\" atlas=\"Data/icon1/icon1\" sprite=\"s" + id
				+ "\" type=\"" + (byte)type + "\" " + extra + "/>";
		}

		/// <summary>
		/// The text goes in unescaped, so a caption must not hold quotes or markup characters.
		/// </summary>
		public static string Strings(params (uint id, string text)[] rows)
		{
			var sb = new StringBuilder("<string>");
			foreach (var r in rows)
				sb.Append("<string id=\"").Append(r.id).Append("\" text=\"").Append(r.text).Append("\"/>");
			return sb.Append("</string>").ToString();
		}

		/// <summary>
		/// exp.xml for the items: levels 1..5; item exp (exp9) 0/100/300/600/1000; per rank N..GR the attribute rate in
		/// hundredths (exp13) 100/120/150/200/300, the exp an equipment gives (exp19) 10..50, a reinforce stone (exp20) 50..250.
		/// </summary>
		static string Exp()
		{
			long[][] cols = { new long[] { 0, 100, 300, 600, 1000 }, new long[] { 100, 120, 150, 200, 300 },
				new long[] { 10, 20, 30, 40, 50 }, new long[] { 50, 100, 150, 200, 250 } };
			var sb = new StringBuilder("<exp>");
			for (int level = 1; level <= 5; level++)
			{
				sb.Append("<exp level=\"").Append(level).Append('"');
				for (int i = 0; i <= 20; i++)
				{
					// Only columns 9, 13, 19 and 20 get a series; every other exp column is 0.
					// Level 3 gives exp9=300, exp13=150, exp19=30 and exp20=150.
					int c = i == 9 ? 0 : i == 13 ? 1 : i == 19 ? 2 : i == 20 ? 3 : -1;
					sb.Append(" exp").Append(i).Append("=\"").Append(c < 0 ? 0 : cols[c][level - 1]).Append('"');
				}
				sb.Append("/>");
			}
			return sb.Append("</exp>").ToString();
		}

		/// <summary>The items and strings, the item exp table; one job (1: dagger, sword, shield) that the player has at level 1,
		/// and the character's base and stat weight rows (jobs 100 and 101).</summary>
		public static void Load(IEnumerable<string> items, params (uint id, string text)[] strings)
		{
			SettingXml.Load(("item", "<item>" + string.Concat(items) + "</item>"), ("string", Strings(strings)), ("exp", Exp()),
				("job", "<job><job id=\"1\" name=\"Knight\" enable_dagger=\"1\" enable_sword=\"1\" enable_shield=\"1\"/>"
					+ "<job id=\"100\" name=\"Basic\" hp_grow_rate100=\"100\"/><job id=\"101\" name=\"Weight\" atk_grow_rate100=\"100\"/></job>"));
			// Job 1 at level 1 is made current; the tests read it as "Knight Lv.1".
			PlayerParams.Instance.Jobs.LoadData(true, new DB_JOB_DATA { uType = 1, cLevel = 1 });
			PlayerParams.Instance.Jobs.CurrentType = 1;
		}

		public static DB_ITEM_DATA Have(long uid, uint itemId, int count = 1, byte rank = 0, bool inBox = false)
		{
			// PlayerID is the login id, so the items count as the player's own.
			return new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, PlayerID = PlayerParams.Instance.LoginID, nCount = count, cRank = rank, InBox = inBox };
		}

		/// <summary>An equipment with its reinforce level, exp and break-through in the custom field, as the server writes it.</summary>
		public static DB_ITEM_DATA Equip(long uid, uint itemId, byte rank = 0, byte reinforce = 0, long exp = 0, byte breakThru = 0)
		{
			var item = Have(uid, itemId, 1, rank);
			// The custom field holds the equipment data as a string.
			item.pCustom = new DB_EQUIP_ITEM_DATA { reinforce = reinforce, EXP = exp, BreakThru = breakThru }.ToString();
			return item;
		}

		/// <summary>The bag as the map server sends it (M2C_Items).</summary>
		public static void Give(params DB_ITEM_DATA[] items)
		{
			PlayerParams.Instance.Items.Receive(new M2C_Items { items = items });
		}
	}
}
