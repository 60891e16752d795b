using TELRELIN.Data;
using TELRELIN.GameData;

public partial class FeatWnd
{
    /// <summary>
    /// Shows each tab's tip icon while the tab holds a feat ready to claim.
    /// </summary>
    public void ShowFeatWndTipIcon()
    {
        var featManager = PlayerParams.Instance.FeatManager;
        // There is one query per tab, independent of g_Tab, so icons on tabs not shown are kept
        // current too.
        m_FixedTip.SetActive(featManager.GetFeatFinishList(_FEAT_.UI_TAB.FIXED).Count > 0);
        m_DailyTip.SetActive(featManager.GetFeatFinishList(_FEAT_.UI_TAB.DAILY).Count > 0);
        m_EventTip.SetActive(featManager.GetFeatFinishList(_FEAT_.UI_TAB.EVENT).Count > 0);
        m_TimeTip.SetActive(featManager.GetFeatFinishList(_FEAT_.UI_TAB.LOGINTIME).Count > 0);
    }
}
