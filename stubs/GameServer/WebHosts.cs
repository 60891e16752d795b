// Stand-in for the game's web hosts (the connection list, the agreement page and the download server; not rebuilt): at the
// server's start it writes the files those hosts serve into one folder, "web" in the folder the server is started from. The
// client reads them through the WWW stand-in at the addresses of setting/url.xml, which name them relative to the folder the
// game is started from ("web/..."): start both from the same folder.
//   connection.xml            the account-server list as the title parses it: setting/connection.xml's rows, at this server's port
//   eula.txt                  the end-user agreement's text (eula.txt beside the server)
//   service_end.txt           the service-end message the refund window shows
//   setting.md5, setting.dat  the setting package: the setting folder's files through the project's own SettingEncryptor
//   patch/patch               the patch manifest, listing the bundles below with their hashes (the MD5 of the file)
//   patch/map/<map>           a stage's model bundle: the prefabs of Data/map/<map> beside the server (copied from Resources)
// Both are bundles in the plain form of the engine stand-in's AssetBundle.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using TELRELIN.GameData;

namespace GameServer
{
	public static class WebHosts
	{
		/// <summary>The key the client's SettingLoadWnd decrypts the setting package with.</summary>
		public const string SettingPackageKey = "SETTING_PACKAGE_KEY_PLACEHOLDER";

		/// <summary>Writes the hosts' files into the folder, made from the setting folder, the account server at the port.</summary>
		public static void Write(string folder, string settings, int port)
		{
			Directory.CreateDirectory(folder);
			XDocument connections = XDocument.Load(Path.Combine(settings, "connection.xml"));
			foreach (XElement row in connections.Root.Elements())
				if (row.Attribute("port") != null) row.SetAttributeValue("port", port);
			File.WriteAllText(Path.Combine(folder, "connection.xml"), connections.ToString());
			File.Copy(Path.Combine(AppContext.BaseDirectory, "eula.txt"), Path.Combine(folder, "eula.txt"), true);
			File.WriteAllText(Path.Combine(folder, "service_end.txt"), "The service has ended (the stand-in's text). Apply for the refund of your points below.");
			SettingEncryptor.EncodeSetting(SettingPackageKey, settings, folder);
			JObject manifest = new JObject();
			foreach (string map in Directory.GetDirectories(Path.Combine(AppContext.BaseDirectory, "Data", "map")))
			{
				string bundle = "map/" + Path.GetFileName(map);
				JObject assets = new JObject();
				foreach (string prefab in Directory.GetFiles(map, "*.prefab.json"))
					assets["assets/resources/data/" + bundle + "/" + Path.GetFileNameWithoutExtension(prefab)] = JObject.Parse(File.ReadAllText(prefab));
				string file = Path.Combine(folder, "patch", bundle);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, assets.ToString());
				manifest[bundle] = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file))).ToLowerInvariant();
			}
			File.WriteAllText(Path.Combine(folder, "patch", "patch"), new JObject { ["AssetBundleManifest"] = manifest }.ToString());
		}
	}
}
