/// <summary>
/// Test option.
/// </summary>
public class TestOption : SingletonMonoBehaviour<TestOption>
{
    /// <summary>
    /// Test link sdk.
    /// </summary>
    public bool m_bForTestLinkSDK;

    public bool m_bTestAimingLoginSDK;
    public bool m_bTestLinkIAB;

    public bool m_bTestMustOpenNewsPOP;
    public bool m_bTestMustOpenAttendance;
    public bool m_bTestAnyList;
    public bool m_bTestAutoReplyParty;

    public bool m_bDebugFeat;
    public bool m_bDebugGuildChat;
    public bool m_bDebugQuestInfo;
    /// <summary>
    /// Debug quest info
    /// </summary>
    public bool m_HideQstCatchAll;
    public bool m_HideQstCatchRwdList;
    public bool m_HideQstCatchMob3D;
    public bool m_QstInfoDetailAsItemRoot;
    public bool m_QstInfoDetailOnly;
    public bool m_QstDebugActivity;

    /// <summary>
    /// Debug mob album
    /// </summary>
    public bool m_MobAlbumShowAll;
    public bool m_MobAlbumShowRate;

    public bool m_ShowOptionOutLine;

    /// <summary>
    /// Test using
    /// </summary>
    public bool TestNamingWnd;

    public bool TestOptionAutoBattle;

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
        // This is checked every frame, so the flag works like a one-shot trigger that can be set
        // at runtime.
        if (TestNamingWnd)
        {
            // The flag is cleared first, so setting it once opens exactly one window.
            TestNamingWnd = false;
            NamingWnd.Create();
        }
    }
}
