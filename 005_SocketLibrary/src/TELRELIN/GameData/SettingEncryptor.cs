/*
 * Packs a directory's XML settings into an encrypted archive and reads such archives back, either
 * to disk or straight into the game's loaders. EncodeSetting zips every top-level *.xml file in
 * memory with UTF-8 names and encrypts the zip with a TripleDESs built from the key string. It
 * then writes setting.dat and a setting.md5 text file holding the hex MD5 of the encrypted bytes.
 * DecodeSetting and LoadSettingFromPackageFile undo those steps, so they need the same key string.
 * The loader variant then parses each required entry and hands the rows to each registered loader
 * in turn.
 */
namespace TELRELIN.GameData
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using TELRELIN;
    using TELRELIN.Utilities;
    using Ionic.Zip;

    /// <summary>
    /// 设定数据加密器。
    /// </summary>
    public static class SettingEncryptor
    {
        /// <summary>
        /// 编码3des加密的设定包文件。
        /// </summary>
        /// <param name="key">密钥。</param>
        /// <param name="sourcePath">源设定文件路径。</param>
        /// <param name="outputPath">输出文件路径。</param>
        /// <returns>输出的md5码。</returns>
        public static string EncodeSetting(string key, string sourcePath, string outputPath)
        {
            // outputPath is treated as a directory and created if missing, while sourcePath is
            // searched only at its top level.
            if (!Directory.Exists(outputPath))
                Directory.CreateDirectory(outputPath);

            var output = new MemoryStream();
            using (ZipFile zip = new ZipFile(Encoding.UTF8))
            {
                // An empty directory-in-archive puts each file at the zip root under its bare file
                // name, which is the name LoadSettingFromPackageFile looks up as file name plus
                // ".xml".
                Directory.GetFiles(sourcePath, "*.xml").ForEach(f => zip.AddFile(f, ""));
                zip.Save(output);
                output.Position = 0;
                var compressed = output.ToArray();
                // The whole zip is encrypted as one buffer, so setting.dat holds the ciphertext of
                // the zip bytes, not of individual files.
                var encrypted = new TripleDESs(key).Encrypt(compressed);
                var path = Path.Combine(outputPath, "setting.dat");
                if (File.Exists(path))
                    File.Delete(path);

                File.WriteAllBytes(Path.Combine(outputPath, "setting.dat"), encrypted);
                // The hash covers the encrypted content, not the plain XML, so it changes whenever
                // the key or any setting file changes.
                var md5 = MD5.Create().ComputeHash(encrypted).ToHexString();
                path = Path.Combine(outputPath, "setting.md5");
                if (File.Exists(path))
                    File.Delete(path);

                File.WriteAllText(path, md5);
                Console.WriteLine(md5);
                return md5;
            }
        }

        /// <summary>
        /// 解码的3des设定包数据文件。
        /// </summary>
        /// <param name="key">密钥。</param>
        /// <param name="sourcePath">源设定包数据文件路径。</param>
        /// <param name="outputPath">解码输出文件路径。</param>
        public static void DecodeSetting(string key, string sourcePath, string outputPath)
        {
            // 判断文件是否存在。
            if (!File.Exists(sourcePath))
                throw new ArgumentException("Setting not found: " + sourcePath, "sourcePath");

            var encrypted = File.ReadAllBytes(sourcePath);
            // The whole file is decrypted in memory before the zip is opened; the key string must
            // be the one given to EncodeSetting.
            var compressedStream = new MemoryStream(new TripleDESs(key).Decrypt(encrypted));
            var readOptions = new ReadOptions();
            readOptions.Encoding = Encoding.UTF8;
            using (ZipFile zip = ZipFile.Read(compressedStream, readOptions))
            {
                zip.ForEach((entry) =>
                {
                    // Unlike EncodeSetting, this method does not create outputPath, so the
                    // directory must already exist; File.Create overwrites any existing file with
                    // the same entry name.
                    using (FileStream fileStream = File.Create(Path.Combine(outputPath, entry.FileName)))
                    {
                        entry.Extract(fileStream);
                    }
                });
            }
        }

        /// <summary>
        /// 读取加密的package文件，将解密的设定加载到游戏中。
        /// </summary>
        /// <param name="key">解码的密钥.</param>
        /// <param name="path">设定包路径.</param>
        /// <returns>返回加载设定文件的总和.</returns>
        public static string LoadSettingFromPackageFile(string key, string path)
        {
            byte[] encrypted = File.ReadAllBytes(path);
            using (var decodedStream = new MemoryStream(new TripleDESs(key).Decrypt(encrypted)))
            {
                ReadOptions readOptions = new ReadOptions();
                readOptions.Encoding = Encoding.UTF8;
                using (var zip = ZipFile.Read(decodedStream, readOptions))
                {
                    // Runs before any entry is read, so if a later entry is missing or fails to
                    // parse, this clear and any loaders already called have taken effect by the
                    // time the method throws.
                    _GUILD_INFO_.FacilitiesClear();
                    foreach (var loaderArgs in _GAME_SETTING_.AllLoaderArgs)
                    {
                        // Rows from all files of one loader are concatenated in the order of
                        // loaderArgs.Files and passed to the loader in a single call.
                        var settingList = new List<Dictionary<string, string>>();
                        foreach (var fileName in loaderArgs.Files)
                        {
                            var zipEntryName = fileName + ".xml";
                            Logger.Instance.Debug("Load {0} setting", fileName);
                            // Every listed file must be present in the package; one absent entry
                            // aborts the rest of the load with an IOException.
                            if (!zip.ContainsEntry(zipEntryName))
                                throw new IOException("Entry name '" + zipEntryName + "' not found. please check setting file.");

                            var extractedStream = new MemoryStream();
                            zip[zipEntryName].Extract(extractedStream);
                            // Extract leaves the stream positioned at its end, so it is rewound
                            // before parsing.
                            extractedStream.Position = 0;
                            settingList.AddRange(_GAME_SETTING_.ParseSettingFromXMLStream(extractedStream));
                        }

                        loaderArgs.Loader(settingList);
                    }

                    // Runs only after every loader has been fed, still inside the zip scope; if it
                    // throws, the MD5 below is not recorded.
                    _EQUIP_SKILL_REPLACE_.ValidateItemIdOrThrow();
                }
            }

            // Hashed over the encrypted file bytes, the same input EncodeSetting hashes, and
            // stored only after all loading and validation succeed.
            var md5 = Utility.CalcMD5String(encrypted);
            _GAME_SETTING_.MD5 = md5;
            return md5;
        }
    }
}
