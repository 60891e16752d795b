/*
 * Loads game setting tables from XML. Each LoaderArgs entry in AllLoaderArgs names one or more
 * files. LoadSettingFromFile reads those files through a caller-supplied reader such as
 * ReadFromHttpURL, parses each one into attribute dictionaries through the ParseSettingFrom*
 * chain, and hands the combined records to that entry's loader. It returns the raw bytes keyed by
 * file name, which matches the input ComputeMD5 takes to build one digest kept in the static MD5
 * property. IsStringLengthOver weighs text against a length limit, and Verification adds
 * availability checks over the generic setting type.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using TELRELIN.Utilities;

namespace TELRELIN.GameData
{
    /// <summary>
    /// GameData配置基類
    /// </summary>
    public abstract class _GAME_SETTING_
    {
        #region 常量拷貝過來

        /// <summary>
        /// Holds the digest from the most recent ComputeMD5 call, so every caller shares the last
        /// computed value.
        /// </summary>
        public static string MD5 { get; set; }

        public static readonly string ProjectCode = "AGOS";
        public static readonly DateTime ProjectCreate = new DateTime(2014, 12, 2, 16, 39, 3);

        /// <summary>
        /// Sorts entries by key so the digest does not depend on dictionary order. It writes each
        /// value's MD5Hash into one buffer, hashes that buffer, and stores the result in MD5. With
        /// keys "url" and "item", item's hash is written first. An empty dictionary hashes zero
        /// bytes.
        /// </summary>
        public static string ComputeMD5(IDictionary<string, byte[]> list)
        {
            using (var ms = new MemoryStream())
            {
                foreach (var pair in list.OrderBy(pair => pair.Key))
                {
                    byte[] md5 = pair.Value.MD5Hash();
                    ms.Write(md5, 0, md5.Length);
                }
                MD5 = ms.ToArray().CalcMD5String();
            }
            return MD5;
        } // end ComputeMD5(list)

        #endregion

        #region 抽象

        /// <summary>
        /// 默認的工作分隔符
        /// </summary>
        protected static readonly char[] DefaultValueSeparator = new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' };

        /// <summary>
        /// 檔加載器擴展參數
        /// </summary>
        public struct LoaderArgs
        {
            public readonly Action<List<Dictionary<string, string>>> Loader;
            public readonly string[] Files;

            /// <summary>
            /// Files is a params array, so one loader can take several files; with no names the
            /// loader receives an empty list.
            /// </summary>
            public LoaderArgs( Action<List<Dictionary<string, string>>> loader, params string[] files )
            {
                this.Files = files;
                this.Loader = loader;
            }
        } // end struct LoaderArgs

        /// <summary>
        /// Each entry gives one loader and the files whose records are merged into a single call.
        /// For example, _ITEM_.Load receives the records of all six item files together.
        /// </summary>
        public static IEnumerable<LoaderArgs> AllLoaderArgs = new LoaderArgs[]
        {
             new LoaderArgs(_URL_.Load, "url")
            ,new LoaderArgs(_STRING_.Load, "string")
			,new LoaderArgs(_TIME_LIMIT_.Load, "time_limit")
            ,new LoaderArgs(_ITEM_.Load, "item", "item_pet_card", "item_quest", "item_crystal", "item_defend", "item_weapon")
            ,new LoaderArgs(_MAKE_ITEM_.Load, "make_item")
			,new LoaderArgs(_EQUIP_SKILL_REPLACE_.Load, "equip_skill_replace")
            ,new LoaderArgs(_QUESTREWARD_.Load, "questrwd", "questrwd_sub", "questrwd_raid", "questrwd_etc")
            ,new LoaderArgs(_EVENT_.Load, "event_base", "event_instance", "event_job", "event_main", "event_sub", "event_tower", "event_tutorial")
            ,new LoaderArgs(_EFFECT_.Load, "effect")
            ,new LoaderArgs(_MONSTER_.Load, "monster")
            ,new LoaderArgs(_AI_.Load, "ai")
            ,new LoaderArgs(_VESTIGES_.Load, "vestiges")
            ,new LoaderArgs(_DRAWCARD_.Load, "drawcard")
            ,new LoaderArgs(_EXP_.Load, "exp")
            ,new LoaderArgs(_MAGIC_.Load, "magic")
            ,new LoaderArgs(_BUFF_.Load, "buff")
            ,new LoaderArgs(_IAB_.Load, "iab")
			,new LoaderArgs(_PRICE_.Load, "price")
			,new LoaderArgs(_SHOP_.Load, "shop")
			,new LoaderArgs(_REFINE_.Load, "refine")
			,new LoaderArgs(_AWARD_.Load, "award")
            ,new LoaderArgs(_TUTORIAL_.Load, "tutorial")
            ,new LoaderArgs(_WORLDBOSS_.Load, "worldboss")
            ,new LoaderArgs(_MONTH_.Load, "month")
            ,new LoaderArgs(_STAGE_.Load, "stage")
            ,new LoaderArgs(_OBJECT_.Load, "object")
            ,new LoaderArgs(_JOB_.Load, "job")
            ,new LoaderArgs(_JOB_BUFF_.Load, "job_buff")
			,new LoaderArgs(_FILTER_.Load, "filter")
			,new LoaderArgs(_RESERVED_.Load, "reserved")
            ,new LoaderArgs(_DROP_.Load, "drop")
            ,new LoaderArgs(_ATTRIB_.Load, "attrib")
			,new LoaderArgs(_PET_.Load, "pet")
			,new LoaderArgs(_NPCSHOP_.Load, "npcshop")
			,new LoaderArgs(_EXCHANGE_.Load, "exchange")
			,new LoaderArgs(_MAGIC_UPGRADE_COST_.Load, "magicupgradecost")
            ,new LoaderArgs(_QUEST_.Load, "quest")
            ,new LoaderArgs(_QUESTEX_.Load, "questex")
			,new LoaderArgs(_FEAT_.Load, "feat")
			,new LoaderArgs(_FEAT_STEP_.Load, "featstep")
            ,new LoaderArgs(_QUEST_BUFF_.Load, "quest_buff")
        };
        /// <summary>
        /// Reads each file, parses it, and appends its records to one list, then calls args.Loader
        /// once with that list. The parser ends each file's result with its DEFINE dictionary, so
        /// with three files the list holds three define dictionaries, each following that file's
        /// records. If a duplicate file name appears, its records are added twice, but only one
        /// bytes entry is kept.
        /// </summary>
        public static IDictionary<string, byte[]> LoadSettingFromFile(LoaderArgs args, Func<string, byte[]> settingReader)
		{
			Dictionary<string, byte[]> res = new Dictionary<string, byte[]>();
			List<Dictionary<string, string>> l = new List<Dictionary<string, string>>();
			foreach(string file in args.Files)
			{
				byte[] data = settingReader(file);
				
				Logger.Instance.Debug("Load \"{0}\" setting {1}", file, ((long)data.Length).ToHumanReadableDataSize());
				
				// A parse failure is logged with the file name and thrown again, so the loader is
				// not called and nothing is returned.
				try
				{
					l.AddRange(ParseSettingFromXMLData(data));
				}
				catch(Exception ex)
				{
					Logger.Instance.Error("ParseSettingFromXMLData of '{0}' fail", file);
					throw ex;
				}
				
				// Only data that parsed is recorded here, so the returned map holds bytes that
				// were actually loaded.
				res[file] = data;
			}
			args.Loader(l);
			return res;
		}

		/// <summary>
		/// One timeout value covers both getting the response and each read from the stream, in
		/// milliseconds.
		/// </summary>
		public static byte[] ReadFromHttpURL(string url, int timeout = 5000)
		{
			var req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
			req.Timeout = timeout;
			req.ReadWriteTimeout = timeout;
			
			using(var res = req.GetResponse())
			using(var stream = res.GetResponseStream())
			{
				int n;
				byte[] buf = new byte[4096];
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				
				// Copies the body in 4096-byte chunks until Read returns 0, which marks the end of
				// the response.
				while((n = stream.Read(buf, 0, buf.Length)) > 0)
				{
					ms.Write(buf, 0, n);
				}
				
				return ms.ToArray();
			}
		}

		public static List<Dictionary<string, string>> ParseSettingFromXMLData(byte[] raw)
		{
			return ParseSettingFromXMLStream(new MemoryStream(raw));
		}
		
        public static List<Dictionary<string, string>> ParseSettingFromXMLFile(string filePath)
		{
			using(XmlTextReader r = new XmlTextReader(filePath))
			{
				// Disabling the resolver stops the reader from fetching external DTDs or entities
				// named in the XML.
				r.XmlResolver = null;
				return ParseSettingFromXMLReader(r);
			}
		}

		public static List<Dictionary<string, string>> ParseSettingFromXML(string xml)
		{
			using(XmlTextReader r = new XmlTextReader(new StringReader(xml)))
			{
				r.XmlResolver = null;
				return ParseSettingFromXMLReader(r);
			}
		}

		public static List<Dictionary<string, string>> ParseSettingFromXMLStream(Stream stream)
		{
			using(XmlTextReader r = new XmlTextReader(stream))
			{
				r.XmlResolver = null;
				return ParseSettingFromXMLReader(r);
			}
		}

		/// <summary>
		/// Works in one forward pass, so a DEFINE or ALIAS only affects elements that come after
		/// it. The element name itself is not kept, only its attributes.
		/// </summary>
		public static List<Dictionary<string, string>> ParseSettingFromXMLReader(XmlReader reader)
		{
			if (reader == null)
                return null;

            List<Dictionary<string, string>> res = new List<Dictionary<string, string>>();
            Dictionary<string, string> define = new Dictionary<string, string>();
            Dictionary<string, string> alias = new Dictionary<string, string>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "DEFINE")
                    {
                        // A repeated DEFINE name overwrites the earlier value. DEFINE values are
                        // not substituted themselves.
                        define[reader.GetAttribute("name")] = reader.GetAttribute("value");
                    }
                    else if (reader.Name == "ALIAS")
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            // Maps each attribute's value to its name: <ALIAS id="ID"/> makes a
                            // later attribute named "ID" be stored under the key "id".
                            alias[reader.Value] = reader.LocalName;
                        }
                    }
                    else
                    {
                        Dictionary<string, string> record = new Dictionary<string, string>();
                        while (reader.MoveToNextAttribute())
                        {
                            string key = reader.LocalName;
                            string value = reader.Value;
                            string name;
                            string val;

                            if (alias.TryGetValue(key, out name))
                                key = name;
                            // A value is replaced only when it exactly matches a DEFINE name, for
                            // example value "MAX" becomes "99" after <DEFINE name="MAX"
                            // value="99"/>.
                            if (define.TryGetValue(value, out val))
                                value = val;

                            // Attributes with empty keys or values are dropped, and an element
                            // left with no attributes adds no record.
                            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                                record[key] = value;
                        }

                        if (record.Count > 0)
                            res.Add(record);
                    }
                }
            }
            reader.Close();
            // The define table is appended as the final list item, so it reaches the loaders
            // together with the records.
            res.Add(define);

            return res;
		}

		#endregion
		
		#region 工具

		/// <summary>
		/// 名稱的長度是否超過限制
		/// </summary>
		/// <param name="text">文字</param>
		/// <param name="limit">限制字符數</param>
		/// <returns>是否超過</returns>
        public static bool IsStringLengthOver(string text, int limit)
		{
            // Weighted count: ordinary letters and digits add 1, while those in the three
            // code-point ranges below and every other character add 2. For example, "ab_" counts
            // 1+1+2 = 4, so a limit of 3 returns true and a limit of 4 returns false.
            int n = 0;
			
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsDigit(text[i]) || char.IsLower(text[i]) || char.IsUpper(text[i]))
                {
                    int n1 = Convert.ToInt32(text[i]);

                    // 檢查是不是中文大寫、小寫或是數字
                    if (n1 >= 65313 && n1 <= 65338)
                    {
                        n += 2;
                    }
                    else if (n1 >= 65345 && n1 <= 65370)
                    {
                        n += 2;
                    }
                    else if (n1 >= 65296 && n1 <= 65305)
                    {
                        n += 2;
                    }
                    else
                    {
                        n++;
                    }

                    continue;
                }

				n += 2;
            }

			return n > limit;
		} // end IsStringLengthOver

		#endregion
	} // end class _GAME_SETTING_

    /// <summary>
    /// 驗證檢查擴展
    /// </summary>
	public static class Verification
	{
		public static bool Available<K, V>(this _GAME_SETTING_<K, V> setting)
            where V : class
        {
			// True only when the setting exists and its Valid flag is set.
			return setting != null && setting.Valid;
		} // end Available

		public static V EnsureAvailable<K, V>(this V setting, K id, ref V target)
            where V : _GAME_SETTING_<K, V>, new()
		{
			// When the setting is missing or invalid, it is fetched again by id through GetData
			// and written back to target. Otherwise the setting is returned and target is left
			// unchanged.
			if (!setting.Available())
			{
                return target = _GAME_SETTING_<K, V>.GetData(id);
			}
			return setting;
		} // end EnsureAvailable
	} // end class Verification
} // end namespace TELRELIN.GameData
