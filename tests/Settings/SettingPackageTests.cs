/*
 * Tests the setting package and the binary pack of the XML settings. Files are written under a
 * temporary folder for each class instance. In the first test SettingEncryptor packs them into
 * setting.dat with its MD5, then the package is loaded back into the game tables and decoded
 * again. In the second test every XML loader is filled from memory, and its files are packed to a
 * binary file and read back. Both tests replace static setting tables, so the class joins the
 * "GameSettings" collection and runs apart from other classes that touch the same tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TELRELIN.GameData;
using Xunit;
using GameSettings = TELRELIN.Game.Settings;

namespace Tests.Settings
{
	[Collection("GameSettings")]
	public class SettingPackageTests : IDisposable
	{
		/// <summary>
		/// The same fixed key encodes, loads and decodes; the wrong-key check uses a different
		/// string.
		/// </summary>
		const string Key = "SETTING_PACKAGE_KEY_PLACEHOLDER";
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder, which
		/// Dispose deletes recursively.
		/// </summary>
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		/// <summary>
		/// Writes one "&lt;stem&gt;.xml" per name into m_Dir/name and returns that folder. Content
		/// comes from xml, or is the empty root element "&lt;stem/&gt;" that SettingXml.Xml makes
		/// when the stem is absent. Creating the subfolder also creates m_Dir on first use.
		/// </summary>
		string WriteFiles(string name, IEnumerable<string> fileNames, IDictionary<string, string> xml)
		{
			var dir = Path.Combine(m_Dir, name);
			Directory.CreateDirectory(dir);
			foreach (var file in fileNames)
				File.WriteAllText(Path.Combine(dir, file + ".xml"), SettingXml.Xml(file, xml));
			return dir;
		}

		[Fact]
		public void SettingPackageRoundTripsThroughTheEncryptorAndLoadsEveryTable()
		{
			// Every file stem that any setting loader reads, so the package holds a full set.
			var stems = _GAME_SETTING_.AllLoaderArgs.SelectMany(a => a.Files).ToArray();
			var xml = new Dictionary<string, string> {
				{ "string", "<string><string id=\"1\" text=\"Hi\"/></string>" },
				{ "exp", SettingXml.Exp(0, 100) },
			};
			var source = WriteFiles("source", stems, xml);
			var output = Path.Combine(m_Dir, "out");

			// EncodeSetting returns the package's MD5; the output folder also holds it as
			// setting.md5.
			var md5 = SettingEncryptor.EncodeSetting(Key, source, output);
			var package = Path.Combine(output, "setting.dat");
			Assert.Equal(md5, File.ReadAllText(Path.Combine(output, "setting.md5")));

			// Loading other text first shows that the package load replaces the string table
			// rather than leaving the earlier row in place.
			SettingXml.Load(("string", "<string><string id=\"1\" text=\"Before\"/></string>"));
			Assert.Equal(md5, SettingEncryptor.LoadSettingFromPackageFile(Key, package));
			Assert.Equal(md5, _GAME_SETTING_.MD5);
			Assert.Equal("Hi", _STRING_.GetString(1));
			// With thresholds 0 and 100 for levels 1 and 2, 50 exp is still level 1.
			Assert.Equal(1, _EXP_.g_PlayerExp.FindLevel(50));

			var decoded = Path.Combine(m_Dir, "decoded");
			Directory.CreateDirectory(decoded);
			SettingEncryptor.DecodeSetting(Key, package, decoded);
			// Decoding gives back one XML per stem, and a file given in xml comes back with the
			// same text.
			Assert.Equal(stems.Length, Directory.GetFiles(decoded, "*.xml").Length);
			Assert.Equal(xml["string"], File.ReadAllText(Path.Combine(decoded, "string.xml")));

			// Loading with a wrong key must throw; any exception type is accepted.
			Assert.ThrowsAny<Exception>(() => SettingEncryptor.LoadSettingFromPackageFile("another key", package));

			// A package without vestiges.xml still encodes, but loading it throws an IOException
			// whose message names the missing file.
			var partial = WriteFiles("partial", stems.Where(s => s != "vestiges"), xml);
			SettingEncryptor.EncodeSetting(Key, partial, Path.Combine(m_Dir, "partial-out"));
			Assert.Contains("vestiges.xml", Assert.Throws<IOException>(() =>
				SettingEncryptor.LoadSettingFromPackageFile(Key, Path.Combine(m_Dir, "partial-out", "setting.dat"))).Message);
		}

		[Fact]
		public void SettingXmlFilesLoadThroughAllXmlFileLoadAndSurviveTheBinaryPack()
		{
			var xml = new Dictionary<string, string> {
				{ "string", "<strings><string id=\"1\" text=\"Hi\" text_fts=\"Hi\"/><string id=\"2\" text=\"no fts\"/></strings>" },
				{ "time_limit", "<limits><time_limit id=\"3\" create_character_after=\"2020/01/02 03:04:05\" duration=\"01:30:00\"/></limits>" },
			};
			// Each file is loaded from memory with its root element named after its node name;
			// files not in xml load as empty roots.
			foreach (var process in GameSettings.AllXmlFileLoad)
				foreach (var file in process.XmlSettingFiles)
					process.Load(new MemoryStream(Encoding.UTF8.GetBytes(SettingXml.Xml(file.NodeName, xml))), file.NodeName);
			// Only id 1 remains; row 2 differs from it only in having no text_fts.
			Assert.Equal(new uint[] { 1 }, GameSettings.String.All.Select(s => s.id));

			// Names are taken without extension because WriteFiles appends ".xml" itself.
			var files = GameSettings.AllXmlFileLoad.SelectMany(p => p.XmlSettingFiles).Select(f => Path.GetFileNameWithoutExtension(f.FileName));
			var folder = WriteFiles("xml", files, xml);
			var pack = Path.Combine(m_Dir, "settings.bin");
			// Packing leaves the String table empty afterwards, as the next assertion checks.
			GameSettings.PackSerializationFile(folder, pack);
			Assert.Empty(GameSettings.String.All);

			// Loading the pack restores the rows: "2020/01/02 03:04:05" becomes a DateTime and
			// "01:30:00" becomes 90 minutes.
			GameSettings.LoadSerializationFile(pack);
			Assert.Equal("Hi", GameSettings.String.All.Single().text);
			var limit = GameSettings.TimeLimit.All.Single();
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), limit.create_character_after);
			Assert.Equal(TimeSpan.FromMinutes(90), limit.duration);
		}
	}
}
