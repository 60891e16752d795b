/*
 * Shows one login-time feat as its step name, its first reward item with the count, and a
 * countdown to today's required login time. Create keeps a single window on the foreground and
 * replaces any previous one. SetData fills it in and starts two coroutines: a looping sprite
 * animation and a timer that polls MainScreenControll every half second. Once the time is reached,
 * the timer stops the animation and pins a fixed sprite.
 */
using System.Collections;
using System.Linq;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class FeatLoginTimeInfoWnd : BaseWnd
{
    public const string LOGIN_TIME_UP = "FeatBtn02";
    public const string LOGIN_TIME_DN = "FeatBtn01";
    public const string LOGIN_TIME_ANIM = "FeatAnime";
    public static FeatLoginTimeInfoWnd g_Instance;
    public UILabel m_Comment;
    public UILabel m_ItemComment;
    public UILabel m_TimeLeft;
    public GameObject m_ItemTrans;
    public UISprite m_SDSprite;
    public UISprite m_TimeFrame;

    private NodeItem m_NodeItem;
    private FeatUnit m_FeatUnit;
    private Coroutine m_ShowFeatAnime;

    /// <summary>
    /// Destroys any earlier window first, so g_Instance always refers to the newest one.
    /// </summary>
    public static FeatLoginTimeInfoWnd Create()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance =
            DataLoadManager.Instance.LoadUI<FeatLoginTimeInfoWnd>("CalraRio/FeatWnd/FeatLoginTimeInfoWnd",true);
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetLayer(g_Instance.gameObject, Cameras.Instance.CameraMain.gameObject.layer);
        return g_Instance;
    }
    /// <summary>
    /// Returns with the labels untouched if the unit, its Feat or its Step is null. In the last two
    /// cases m_FeatUnit has already been replaced.
    /// </summary>
    public void SetData(FeatUnit featAlive)
    {
        if (featAlive == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData FeatUnit is NULL");
            return;
        }
        m_FeatUnit = featAlive;
        if (m_FeatUnit.Feat == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData featID FeatUnit.Feat is NULL");
            return;
        }
        if (m_FeatUnit.Step == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData featID{0} FeatUnit.Step is NULL", m_FeatUnit.Feat.id);
            return;
        }
        m_Comment.text = m_FeatUnit.Step.pName;
        SetRewardIcon();
        // Stops the previous animation so that repeated SetData calls do not drive the same sprite
        // from two coroutines.
        if (m_ShowFeatAnime != null) StopCoroutine(m_ShowFeatAnime);
        m_ShowFeatAnime = StartCoroutine(ShowFeatAnime());
        StartCoroutine(ShowFeatLoginTime());
    }
    private void SetRewardIcon()
    {
        // Only the first reward entry is shown. An empty reward list logs an error and leaves the
        // label and icon as they were.
        var item = m_FeatUnit.Step.GetItems();
        if (item.Count <= 0)
        {
            Logger.Instance.Error("Fate step reward is empty.");
            return;
        }
        var first = item.FirstOrDefault();
        ItemRankData rawItemObj = first.Key;
        var count = first.Value;

        DB_ITEM_DATA itemDB = DB_ITEM_DATA.CreateItem(rawItemObj.ItemID, 0, rawItemObj.Rank);
        if (itemDB == null)
        {
            Logger.Instance.Error("FY.Tips Feat Panel SetRewardIcon get null item for {0}", rawItemObj.ItemID);
            return;
        }
        itemDB.nCount = count;
        m_ItemComment.text = itemDB.ItemData.pName + " X " + count;

        var iip = new NodeItemInitParams
        {
            m_Anchor = m_ItemTrans,
            m_NodeItem = m_NodeItem,
            m_eqpItem = itemDB,
            DisParam = { m_size = 100 }
        };
        // The previous node is passed into Refresh, and the node it returns is kept for the next
        // refresh.
        m_NodeItem = NodeItem.Refresh(iip);
    }

    /// <summary>
    /// Formats seconds as mm:ss without capping the minutes, so 125 shows "02:05" and 3725 shows
    /// "62:05".
    /// </summary>
    private void SetSurplusTimeLabel(long surplusTotalSec)
    {

        long mm = surplusTotalSec / 60;
        long ss = surplusTotalSec % 60;
        m_TimeLeft.text = string.Format("{0:00}:{1:00}", mm, ss);
    }

    private IEnumerator ShowFeatLoginTime()
    {
        while (gameObject)
        {
            // needAmount counts minutes, so 30 gives 1800; with m_ToDayLoginTime at 1700 the label
            // reads "01:40".
            int needSec = m_FeatUnit.Step.needAmount*60;

            var surplus = needSec - MainScreenControll.g_Instance.m_ToDayLoginTime;
            SetSurplusTimeLabel(surplus);

            // The loop keeps running after this point and reapplies the final sprite on every
            // tick.
            if (surplus <= 0)
            {
                if (m_ShowFeatAnime != null) StopCoroutine(m_ShowFeatAnime);
                m_SDSprite.spriteName = "FeatAnime07";
                m_SDSprite.MakePixelPerfect();
            }
            yield return new WaitForSeconds(0.5f);
        }
        
    }

    /// <summary>
    /// Cycles frames 01–06 every 0.2 s. Because i wraps from 7 back to 1, the loop never ends and
    /// stops only through StopCoroutine or destruction.
    /// </summary>
    private IEnumerator ShowFeatAnime()
    {
        int i = 1;
        while (i < 7)
        {
            yield return new WaitForSeconds(0.2f);
            m_SDSprite.spriteName = LOGIN_TIME_ANIM + i.ToString("00");
            m_SDSprite.MakePixelPerfect();
            i++;
            if (i >= 7) { i = 1; }
        }

    }

    /// <summary>
    /// Destroys the window that g_Instance refers to.
    /// </summary>
    public void ClickExit()
    {
        Destroy(g_Instance.gameObject);
    }
}
