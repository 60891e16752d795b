/*
 * Each URL row ties an environment and a function to a format pattern and a set of inject
 * parameter codes. GetUrl asks the provider for the value of each code and formats those values
 * into the pattern in order.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;

namespace TELRELIN.GameData {
	/// <summary>
	/// 網址表 (url.xml: id, environment, function, url_pattern, inject_param1..3)
	/// </summary>
	public sealed class _URL_ : _GAME_SETTING_<_URL_> {
		public ServerEnvironment environment = (ServerEnvironment)GetInt("environment");
		public _URL_Function function = (_URL_Function)GetInt("function");
		public string pUrlPattern = GetString("url_pattern");
		public int[] InjectParams = GetMultipleAttributeToIntArray("inject_param", 3);

		// url_pattern 的 {0}..{2} 換成 provider 給的 inject_param1..3 的值
		public string GetUrl(_URL_ParamProvider provider) {
			return string.Format(pUrlPattern, InjectParams.Select(p => provider.GetValue((_URL_InjectPatam)p)).ToArray());
		}

		/// <summary>
		/// Rows are searched in table order, so the first match wins. No match gives null here,
		/// while First throws KeyNotFoundException naming the environment and function.
		/// </summary>
		public static string FirstOrDefault(_URL_ParamProvider provider, ServerEnvironment environment, _URL_Function function) {
			var url = GetDataList().FirstOrDefault(u => u.environment == environment && u.function == function);
			return url != null ? url.GetUrl(provider) : null;
		}

		public static string First(_URL_ParamProvider provider, ServerEnvironment environment, _URL_Function function) {
			var url = FirstOrDefault(provider, environment, function);
			if (url == null)
				throw new KeyNotFoundException("url not found: " + environment + " " + function);
			return url;
		}
	}
}
