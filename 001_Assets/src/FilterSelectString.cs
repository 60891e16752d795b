/// <summary>
/// String ids (_STRING_) of the job filter and sort pickers, as FriendListWnd and NodePlayerList use them.
/// </summary>
public enum FilterSelectString : uint
{
	/// <summary>
	/// These values are cast to uint for _STRING_.GetString and must match entries in the string
	/// table.
	/// </summary>
	SELECT_TYPE = 4472,
	SELECT_ORDER = 4473,
	ALLVIEW = 4474,
	SORT_LOGOUT = 4475,
	SORT_BATTLE_POINT = 4476,
	SORT_FRIEND_CODE = 4477,
}
