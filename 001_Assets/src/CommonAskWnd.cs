/*
 * Builds modal ask dialogs by cloning a prefab, filling in title, content and callbacks, parenting
 * the dialog under the popup root and registering it in a static list. Order restacks every
 * registered dialog by list position and enables the black mask on the first one only. OnDestroy
 * removes the dialog and restacks the rest. Button handlers call the matching callback and close
 * the dialog when that callback is null or returns true, so a callback that returns false keeps it
 * open. The prefab-based factories return null when the prefab or its CommonAskWnd component is
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;

public class CommonAskWnd : MonoBehaviour
{
    public UISprite m_BlackMark;
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;
    public GameObject[] m_Buttons;
    public UILabel[] m_ButtonLabel;

    public System.Func<bool> m_OKFunc;
    public System.Func<bool> m_CancelFunc;
    public System.Func<bool> m_ExtraFunc;   
    public System.Func<bool> m_ExitFunc;

    /// <summary>
    /// Shared with CommonInputWnd, which registers its own dialogs here too.
    /// </summary>
    protected static List<CommonAskWnd> g_Asks = new List<CommonAskWnd>();
    public static int AskCount { get { return g_Asks.Count; } }

    private void OnDestroy()
    {
        g_Asks.Remove(this);

        Order();
    }

    /// <summary>
    /// Each dialog sits 25 units further along negative z: three dialogs land at -25, -50 and -75,
    /// and only index 0 gets its black mask enabled.
    /// </summary>
    protected static void Order()
    {
        for (int i = 0; i < g_Asks.Count; i++)
        {
            g_Asks[i].transform.localPosition = new Vector3(0, 0, -25 * (i + 1));
            g_Asks[i].m_BlackMark.enabled = i == 0;
        }
    }

    public static CommonAskWnd CreateCommonAskWnd(
		string title, string content, System.Func<bool> ok, System.Func<bool> cancel, CommonAskWnd ask)
    {
		return CreateCommonAskWnd (title, content, ok, cancel, ask, null);
    }

	/// <summary>
	/// Does the shared setup on an already created instance: it plays a sound, fills the labels
	/// when they are present, stores the callbacks and activates the window.
	/// </summary>
	public static CommonAskWnd CreateCommonAskWnd(
		string title, string content, System.Func<bool> ok, System.Func<bool> cancel, CommonAskWnd ask, System.Func<bool> extra)
	{
		AudioClip clip = DataLoadManager.Instance.LoadAsAudioClip("Data/snd913");
		if (clip != null)
		{
			NGUITools.PlaySound(clip);
		}
		if (ask.m_TitleLabel != null) 
		{
			ask.m_TitleLabel.text = title;
		}
		if (ask.m_ContentLabel != null) 
		{
			ask.m_ContentLabel.text = content;
		}
		ask.m_OKFunc = ok;
		ask.m_CancelFunc = cancel;
		ask.transform.parent = MainPanel.Instance.Popup;
		// An extra callback turns on the third button and moves the first two 40 units apart in
		// opposite directions to make room.
		if (extra != null) 
		{
			ask.m_ExtraFunc = extra;
			ask.m_Buttons[0].transform.localPosition -= new Vector3(40,0,0);
			ask.m_Buttons[1].transform.localPosition += new Vector3(40,0,0);
			ask.m_Buttons[2].SetActive(true);
		}
		ask.gameObject.SetActive(true);
		g_Asks.Add(ask);
		Order();
		return ask;
	}

    /// <summary>
    /// A title id of 0 falls back to id 1067.
    /// </summary>
    public static CommonAskWnd Alert(uint contentID, uint titleID = 0)
    {
        if (titleID == 0) titleID = 1067;

        return Alert(_STRING_.GetString(contentID), _STRING_.GetString(titleID));
    }

    /// <summary>
    /// An empty title falls back to string 1067; Alert passes no callbacks, so every button simply
    /// closes it.
    /// </summary>
    public static CommonAskWnd Alert(string content, string title = "")
    {
        if (string.Empty == title) title = _STRING_.GetString(1067);

        return CreateCommonAskWnd(title, content, null, null, "CalraRio/Common/CommonAskWnd");
    }

    /// <summary>
    /// Confirming clears the tutorial flag and posts a purchase packet with the count and shop id;
    /// the dialog then closes because the callback returns true.
    /// </summary>
    public static CommonAskWnd AskBuyShop(_SHOP_ shop, uint buyCount)
    {
        // Picks the currency string by shop.Paid; any other payment type leaves it empty.
        var paidString = ((System.Func<ShopPaid, string>)(paid =>
        {
            switch (shop.Paid)
            {
                case ShopPaid.ShopPoint: return _STRING_.GetString(394);
                case ShopPaid.InGameMoney:
                case ShopPaid.ShopPointNotFreeOnly: return _STRING_.GetString(310);
                default: return string.Empty;
            }
        })).Invoke(shop.Paid);

        // PlayerParams computes the total for this shop entry and count.
        var sumPrice = PlayerParams.Instance.SumShopDiscountsPrice(shop, buyCount);
        var content = _STRING_.Format(4825, sumPrice, paidString, buyCount, shop.pName);

        return CreateCommonYesNoWnd(_STRING_.GetString(1017),
            content,
            ()=>
        {
            _PUZZLE_SETTING_.IsTutorial = false;
            NetworkTask.PostPacket(new C2M_BuyShopItem { BuyCount = buyCount, uShopID = shop.id });
            return true;
        }, null);
    }

    // prefabPath - file path for the prefab ask window
    // if not given, use the default popup
    public static CommonAskWnd CreateCommonAskWnd(string title, string content, 
        System.Func<bool> ok = null, System.Func<bool> cancel = null, string prefabPath = "CalraRio/Common/CommonAskWnd")
    {
        // Both null checks return null without creating or registering anything.
        var original = DataLoadManager.Instance.LoadGameObject(prefabPath);
        if (original == null) 
        {
            return null;
        }

        var newAsk = original.Duplicate().GetComponent<CommonAskWnd>();
        if (newAsk == null) 
        {
            return null;
        }

        return CreateCommonAskWnd(title, content, ok, cancel, newAsk);
    }

    public static CommonAskWnd CreateCommonYesNoWnd(string title, string content, System.Func<bool> ok = null, System.Func<bool> cancel = null)
    {
        var original = DataLoadManager.Instance.LoadGameObject("CalraRio/Common/CommonYesNoWnd");
        if (original == null) 
        {
            return null;
        }

        var newAsk = original.Duplicate().GetComponent<CommonAskWnd>();
        if (newAsk == null) 
        {
            return null;
        }

        // Overrides the two button captions before the shared setup runs.
        newAsk.m_ButtonLabel[0].text = _STRING_.GetString(1018);
        newAsk.m_ButtonLabel[1].text = _STRING_.GetString(1010);

        return CreateCommonAskWnd(title, content, ok, cancel, newAsk);
    }

    public static CommonAskWnd CreateCommonYesNoWndWithNoTitle(string content, System.Func<bool> ok, System.Func<bool> cancel)
    {
        var original = DataLoadManager.Instance.LoadGameObject("CalraRio/Common/CommonYesNoWndWithNoTitle");
        if (original == null) 
        {
            return null;
        }

        var newAsk = original.Duplicate().GetComponent<CommonAskWnd>();
        if (newAsk == null) 
        {
            return null;
        }

        return CreateCommonAskWnd(string.Empty, content, ok, cancel, newAsk);
    }

    public static CommonAskWnd CreateCommonYesNoRateGame()
    {
        return CreateCommonYesNoWnd(_STRING_.GetString(1017),
            _STRING_.GetString(265),
            DialogWnd.RateGameOK, null);
    }

    /// <summary>
    /// Reuses the no-title prefab and passes the third callback as extra, which enables the third
    /// button.
    /// </summary>
    public static CommonAskWnd CreateCommonThreeChoiceWnd(string content, System.Func<bool> one, System.Func<bool> two, System.Func<bool> three)
    {
        var original = DataLoadManager.Instance.LoadGameObject("CalraRio/Common/CommonYesNoWndWithNoTitle");
        if (original == null) 
        {
            return null;
        }

        var newAsk = original.Duplicate().GetComponent<CommonAskWnd>();
        if (newAsk == null) 
        {
            return null;
        }

        return CreateCommonAskWnd(string.Empty, content, one, two, newAsk, three);
    }

    public static CommonAskWnd CreateCommonScrollWnd(string title, string content, System.Func<bool> ok, System.Func<bool> cancel)
    {
        var original = DataLoadManager.Instance.LoadGameObject("CalraRio/Common/CommonScrollWnd");
        if (original == null) 
        {
            return null;
        }

        var newAsk = original.Duplicate().GetComponent<CommonAskWnd>();
        if (newAsk == null) 
        {
            return null;
        }

        return CreateCommonAskWnd(title, content, ok, cancel, newAsk);
    }

    /// <summary>
    /// Destroys every registered dialog and then clears the list, so the later OnDestroy removals
    /// find nothing to remove.
    /// </summary>
    public static void Clear()
    {
        g_Asks.ForEach(w => GameObject.Destroy(w.gameObject));
        g_Asks.Clear();
    }

    /// <summary>
    /// Matches on the GameObject name and returns the first hit, or null.
    /// </summary>
    public static CommonAskWnd Get(string name)
    {
        return g_Asks.FirstOrDefault(w => w.name == name);
    }

    void BlackMarkClick()
    {
        // A tap on the black mask counts as cancel.
        var destroy = m_CancelFunc == null || m_CancelFunc();

        if (destroy) { Destroy(gameObject); }
    }

    void ExtraButtonClick()
    {
        var destroy = m_ExtraFunc == null || m_ExtraFunc();

        if (destroy) { Destroy(gameObject); }
    }

    void EnterClick()
    {
        var destroy = m_OKFunc == null || m_OKFunc();

        if (destroy) { Destroy(gameObject); }
    }

    /// <summary>
    /// A set exit callback takes priority; otherwise exit behaves like cancel.
    /// </summary>
    void ExitClick()
    {
        if (m_ExitFunc != null)
        {
            var destroy = m_ExitFunc();
            if (destroy) { Destroy(gameObject); }
        }
        else
        {
            var destroy = m_CancelFunc == null || m_CancelFunc();
            if (destroy) { Destroy(gameObject); }
        }
    }
}
