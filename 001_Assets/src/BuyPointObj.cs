/*
 * Displays one in-app purchase offer as a list row and starts its purchase. SetData fills the row
 * from an IabShopData. Update then recomputes the time left against the server clock, at most once
 * a second, and destroys the row once that time runs out. Confirming WarnMessage calls Purchase,
 * which shows a loading overlay, sets the pending-purchase and background flags, and runs
 * WaitLinkPurchase on the row. That coroutine either sends C2M_LinkPurchaseBuyStart or alerts and
 * closes BuyPointWnd.
 */
using UnityEngine;
using System;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Logger = TELRELIN.Logger;

public class BuyPointObj : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_IabName;
    public UILabel m_IabPrice;
    public UILabel m_IabComment;
    public UILabel RemainderTimeLabel;

    IabShopData Data;
    /// <summary>
    /// Starts at TimeSpan.Zero, so the SetRemainderTime call in SetData hides the label until the
    /// first Update computes a value; TimeSpan.MaxValue marks an offer with no expiry.
    /// </summary>
    TimeSpan RemainderTime;
    float UpdateLastTime;

    public void SetData(IabShopData iabData)
    {
        if(iabData == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        Data = iabData;

        m_Icon.SetSprite(iabData.Atlas, iabData.Sprite);
        m_IabName.text = iabData.Name;
        m_IabPrice.text = iabData.Price.ToString();
        m_IabComment.text = iabData.Comment;
        SetRemainderTime();
    }

    void SetRemainderTime()
    {
        // The label shows only for a finite positive time; zero (not yet computed) and MaxValue
        // (no expiry) both hide it.
        if (RemainderTime > TimeSpan.Zero && RemainderTime < TimeSpan.MaxValue)
        {
            RemainderTimeLabel.SetActive(true);
            RemainderTimeLabel.text = FormatLastTime(RemainderTime);
        }
        else
        {
            RemainderTimeLabel.SetActive(false);
        }
    }

    static string FormatLastTime(TimeSpan span)
    {
        if (span == TimeSpan.MaxValue)
        {
            return string.Empty;
        }
        // Whole days are used only when more than one day remains: 1.5 days passes 1 to format
        // 4843, while exactly 24 hours falls through and passes 24 to 4842.
        if (span.TotalDays > 1)
        {
            return _STRING_.Format(4843, (int)span.TotalDays);
        }
        var hour = (int)(span.TotalHours);
        // Truncation would give 0 for, say, 40 minutes left, so the hour count is held at a
        // minimum of 1.
        if (hour < 1) { hour = 1; }
        return _STRING_.Format(4842, hour);
    }

    void Update()
    {
        UpdateRemainderTime();
    }

    void UpdateRemainderTime()
    {
        var now = UnityEngine.Time.realtimeSinceStartup;
        // Throttle on real time, so the refresh runs at most once per second whatever the time
        // scale.
        if (now < UpdateLastTime) { return; }

        UpdateLastTime = now + 1;
        if (Data == null) { return; }
        var expire_time = Data.ExpireTime;
        // ExpireTime holds DateTime ticks; the DateTime.MaxValue.Ticks value means no expiry, and
        // the label is left untouched.
        if (expire_time == DateTime.MaxValue.Ticks)
        {
            RemainderTime = TimeSpan.MaxValue;
            return;
        }
        RemainderTime = new DateTime(Data.ExpireTime) - PlayerParams.ServerTime;

        // With one second or less left, the row destroys itself, so expired offers leave the list
        // without a new server request.
        if (RemainderTime.TotalSeconds > 1)
        {
            SetRemainderTime();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void Purchase(MonoBehaviour obj, string product)
    {
        NowLoading.CreateNowLoading(float.MaxValue    , null);
        if (SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            WalletType walletType = WalletType.Android;
            string gameInfo = GetLinkPurchaseBuyGameInfo(walletType);
            Logger.Instance.Notice(" BuyPointObj LinkPurchaseBuy( " + product + " ; "+ gameInfo+")== ");
            AdjustEnvironmentToPurchase(obj, product, gameInfo);
        }
        else
        {
            NowLoading.Alert(" ! FunctionOption.Instance.EnableLink ");
        }
    }

    public static string GetLinkPurchaseBuyGameInfo(WalletType walletType)
    {
        var pp = PlayerParams.Instance;
        // Login id, account server id and the numeric wallet value are all strings, which
        // JsonUtility turns into the game-info JSON.
        var data = new LinkPurchaseBuyGameInfo()
        {
            login_id = pp.m_lLoginID.ToString(),
            acc_svr_id = pp.AccServerID.ToString(),
            wallet_type = ((byte)(int)walletType).ToString()
        };

        var gameInfo = UnityEngine.JsonUtility.ToJson(data);
        return gameInfo;
    }

    static void AdjustEnvironmentToPurchase(MonoBehaviour obj, string product, string game_info)
    {
        // The store UI can take focus from the game. Disabling reset-on-focus-loss and enabling
        // background running keeps the session alive, and LinkBuyWaiting makes BuyPointWnd.Restore
        // run a restore on the next open.
        SingletonMonoBehaviour<FunctionOption>.Instance.ResetToTitleAtLostFocus = false;
        GamePrefs.LinkBuyWaiting = true;
        UnityEngine.Application.runInBackground = true;
        
        if (SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            obj.StartCoroutine(WaitLinkPurchase(product, game_info));
        }

    }

    public static System.Collections.IEnumerator WaitLinkPurchase(string product, string game_info)
    {
        var pResultCode = string.Empty;
        var resultCode = LinkErrorHandle.ResultCode.CANCELED;
                LinkPurchase.BuyProduct(product, game_info, 
                    (string productId,string gameInfo,LinkErrorHandle.ResultCode result) => 
                {
                    Logger.Instance.Debug( "#PurchaseBuy result ="+ result + ", gameInfo ="+ gameInfo  );

                    resultCode = result;
                    pResultCode = result.ToString();
                });

        // The callback writes a non-empty result name, which ends this per-frame poll.
        yield return new UnityEngine.WaitWhile(() => { return pResultCode == string.Empty; });

        Logger.Instance.Debug(" BuyPtsObj.WaitLinkPurchase ensure WaitWhile get BuyProduct resultCode=" + pResultCode);
        pResultCode = string.Empty;

        switch (resultCode)
        {
        // On success the float.MaxValue overlay stays up; only failure branches here remove it.
        case LinkErrorHandle.ResultCode.SUCCESS:

            var send = new TELRELIN.Network.Protocols.C2M_LinkPurchaseBuyStart();
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(send);
            break;

        // Conflict and every other result take the same path: an alert, overlay removal, and
        // WndClose, which also undoes the focus and background settings.
        case LinkErrorHandle.ResultCode.ERROR_PROCESS_CONFLICTED:
            CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode),string.Empty);
            NowLoading.DestroyNowLoading();
            BuyPointWnd.WndClose();
            yield break;

        default:
            CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode),string.Empty);
            NowLoading.DestroyNowLoading();
            BuyPointWnd.WndClose();
            yield break;
        }
    }

    public void OnBtnTestBuyPtsIOS()
    {

        Logger.Instance.Debug(" #TEST -- -- OnBtnTestBuyPtsIOS ");


    }

    public void WarnMessage()
    {
        Func<bool> del = () =>
        {
            // The lambda reads Data when the user confirms, buying the product this row currently
            // holds.
            Purchase(this, Data.Product);
            return true;
        };
        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(4837), del, null);
    }
}
