using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;

public partial class AttribWnd
{
    /// <summary>
    /// Shows the tip on the feat button while a feat waits to be claimed.
    /// </summary>
    public void ShowFeatFinishTip()
    {
        var featManager = PlayerParams.Instance.FeatManager;
        bool finished = new[] { _FEAT_.UI_TAB.FIXED, _FEAT_.UI_TAB.DAILY, _FEAT_.UI_TAB.EVENT, _FEAT_.UI_TAB.LOGINTIME }
            .Any(tab => featManager.GetFeatFinishList(tab).Count > 0);
        // The tip shows only while the feat function is enabled and at least one of the four tabs
        // has a non-empty finish list.
        m_FeatFinishTip.gameObject.SetActive(SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc && finished);
    }
}
