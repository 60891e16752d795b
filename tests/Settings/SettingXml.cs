using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.GameData;
using Xunit;

namespace Tests.Settings
{
	/// <summary>
	/// There is no fixture: the definition only makes the classes naming "GameSettings" run one
	/// after another over the shared static tables.
	/// </summary>
	[CollectionDefinition("GameSettings")]
	public class GameSettingsCollection { }

	/// <summary>
	/// Loads setting files the way SettingLoadWnd.LoadFromResource does: for each loader whose files are
	/// named, every file is parsed with ParseSettingFromXMLData and the rows go to the loader together;
	/// a file of that loader that is not named reads as an empty setting file.
	/// </summary>
	public static class SettingXml
	{
		public static void Load(params (string file, string xml)[] files)
		{
			var byName = files.ToDictionary(f => f.file, f => f.xml);
			// Only loaders with at least one named file run, and all other tables keep what they
			// hold.
			foreach (var args in _GAME_SETTING_.AllLoaderArgs.Where(a => a.Files.Any(byName.ContainsKey)))
			{
				var rows = new List<Dictionary<string, string>>();
				foreach (var file in args.Files)
					rows.AddRange(_GAME_SETTING_.ParseSettingFromXMLData(Encoding.UTF8.GetBytes(Xml(file, byName))));
				// All files of a loader go in one call, so event_base and event_main rows are
				// loaded together.
				args.Loader(rows);
			}
		}

		public static string Xml(string file, IDictionary<string, string> byName)
		{
			string xml;
			// An unnamed file reads as an empty root element named after it, e.g. "<exp/>" for
			// exp.
			return byName.TryGetValue(file, out xml) ? xml : "<" + file + "/>";
		}

		/// <summary>exp.xml: level 1..n rows, column exp0 from the thresholds, exp1..exp20 zero</summary>
		public static string Exp(params long[] exp0)
		{
			var sb = new StringBuilder("<exp>");
			// Levels start at 1, so threshold i belongs to level i + 1.
			for (int level = 1; level <= exp0.Length; level++)
			{
				sb.Append("<exp level=\"").Append(level).Append("\" exp0=\"").Append(exp0[level - 1]).Append('"');
				for (int i = 1; i <= 20; i++)
					sb.Append(" exp").Append(i).Append("=\"0\"");
				sb.Append("/>");
			}
			return sb.Append("</exp>").ToString();
		}
	}
}
