/// <summary>
/// String ids (_STRING_) of the chat room and friend rows.
/// The ids used by the same texts elsewhere: ChatRoomApplyObj (logout times), ChatGuyDetail (room full, invite),
/// MainChat (chat room title). The three with no other use take the free ids of the chat room block.
/// </summary>
public enum FriendString : uint
{
	/// <summary>
	/// Values are string table ids, not a sequence. Members may be reordered, but a number changes
	/// only together with its text.
	/// </summary>
	CHAT_ROOM = 4463,
	THREE_DAYS_WITHOUT_CHAT = 4460,
	MAX_CHAT_ROOM_MEMBER = 4457,
	CONFIRM_ALREADY_EXISTS = 4482,
	CONFIRM_INVITE = 4483,
	CONFIRM_ALREADY_JOINED = 4461,
	SORRY_IMPOSSIBLE = 4462,
	LOGIN_STATE = 4406,
	MINUTE_AGO_LOGOUT = 4407,
	HOUR_AGO_LOGOUT = 4408,
	DAY_AGO_LOGOUT = 4409,
	THREE_DAYS_AGO_LOGOUT = 4410,
}
