/// <summary>
/// Function option: switches of the client's features.
/// </summary>
public class FunctionOption : SingletonMonoBehaviour<FunctionOption>
{
    /// <summary>
    /// Delete the PlayerPrefs once at start.
    /// </summary>
    public bool ClearPrefs;

    /// <summary>
    /// Read once in Start. Turning it on later in a session never creates the AppsFlyerManager.
    /// </summary>
    public bool EnableAppsFlyer;
    /// <summary>
    /// When false, Start skips the Link setup and the purchase-end handlers return at once.
    /// </summary>
    public bool EnableLink;
    public bool EnableTitleButtons = true;
    public bool EnableConnectionVersionFilter;
    public bool EnableShopExpand = true;

    /// <summary>
    /// Close every UI of the main screen at the next update.
    /// </summary>
    public bool CloseMainScreenAllUiNow;
    /// <summary>
    /// LinkPurchaseBuyEndConsume sets this back to true each time a purchase ends.
    /// </summary>
    public bool ResetToTitleAtLostFocus = true;

    public bool DummyItemPanel;

    public bool m_bFeatFunc = true;
    public bool m_bSocialFuncFriend = true;
    public bool m_bSocialFuncGuild = true;
    public bool m_bGuildFuncBuff = true;
    public bool m_bGuildFuncQuest = true;
    public bool m_bGuildFuncRoom = true;
    public bool m_bEnableChatLogLimit = true;

    public AttendanceFunctions Attendances = new AttendanceFunctions { Enable = true };
}
