/*
 * Declares two int-backed enums that each start at None = 0, and an interface that returns an
 * object for a given _URL_InjectPatam member.
 */
namespace TELRELIN.GameData {
	public enum _URL_Function : int {
		None = 0,
		Official,
		BugReport, 
		Eula,
		Connection, 
		SettingBase,
		PatchManifest,
		PatchBase,
		OpeningMovie,
		ServiceEndMessage,
		RequestRefund,
	};

	public enum _URL_InjectPatam : int{
		None = 0,
		ClientPlatform,
		ClientVersion,
		TimeTicks,
	};
	
	public interface _URL_ParamProvider {
		/// <summary>
		/// The result is typed as object, so callers cast it to whatever type that parameter holds.
		/// </summary>
		object GetValue(_URL_InjectPatam param);
	}
}
