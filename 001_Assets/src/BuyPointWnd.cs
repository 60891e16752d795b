/*
 * Displays the list of in-app purchase offers and runs the purchase-service setup when the window
 * opens. Create replaces any open instance, attaches it to the foreground panel and requests shop
 * data. Handle rebuilds the rows from the server reply. When Link is enabled, Start shows a
 * loading overlay and chains coroutines: initialize, settings check, age check, restore of pending
 * purchases, then StartBuy. A failure before the restore step alerts, removes the overlay and
 * closes the window. Every restore result still goes on to StartBuy.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Game.Client;
using Proto = TELRELIN.Network.Protocols;
using Logger = TELRELIN.Logger;

public class BuyPointWnd : BaseWnd
{

    /// <summary>
    /// Holds the single open window; Create destroys the previous one and WndClose acts on this
    /// reference.
    /// </summary>
    public static BuyPointWnd g_Instance = null;

    /// <summary>
    /// Template row, copied once per offer by Handle.
    /// </summary>
    public GameObject m_BuyPointObjProto;
    public UIGrid m_Grid;
    public UIScrollBar m_Scroll;

    public void Handle(M2C_RequestIabShopData protocol)
    {
        // Clears the rows from any earlier reply, so a repeated reply doesn't stack duplicates.
        m_Grid.transform.DestroyChildrenObjects(m_BuyPointObjProto.transform);
        // Sorts soonest expiry first, then by product; offers at DateTime.MaxValue.Ticks (no
        // expiry) come last. For example, (500,"b"), (max,"c") and (500,"a") give a, b, c.
        var datas = from d in protocol.Datas
                  orderby d.ExpireTime, d.Product
                  select d;
        foreach (var i in datas)
        {
            var o = m_BuyPointObjProto.Duplicate(false).GetComponent<BuyPointObj>();
            o.SetData(i);
            // Each copy is parented under the grid, put on the grid's layer and zeroed before it
            // is activated; the grid places it on the reposition below.
            o.transform.parent = m_Grid.transform;
            NGUITools.SetLayer(o.gameObject, m_Grid.gameObject.layer);
            o.transform.localPosition = Vector3.zero;
            o.gameObject.SetActive(true);
        }
        m_Grid.repositionNow = true;
        // After the rebuild, the list scrolls back to the top.
        m_Scroll.scrollValue = 0;
    }

    public static void WndClose()
    {
        if (g_Instance != null)
        {
            g_Instance.CloseWnd();
        }
    }

    public void CloseWnd()
    {
        // Undoes the focus-loss and background settings that Purchase and the age check turn on,
        // before the window goes away.
        SingletonMonoBehaviour<FunctionOption>.Instance.ResetToTitleAtLostFocus = true;
        UnityEngine.Application.runInBackground = false;

        Destroy(gameObject);
    }

    public static void Create()
    {

        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        // Loading the prefab creates the component, whose Start then runs the Link setup chain.
        g_Instance = DataLoadManager.Instance.LoadUI<BuyPointWnd>("CalraRio/ShopWnd/BuyPointWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = new Vector3(0, 0, 0);

        // The server's M2C_RequestIabShopData reply is the one Handle consumes.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new Proto.C2M_RequestIabShopData
        {
            ClientPlatform = TELRELIN.Client.Native.Instance.ClientInfo.ClientPlatform
        });
    }

    void OnGUI()
    {
        // The debug buttons appear only when Link is enabled and the test flag is set; one
        // force-consumes purchases and one removes a stuck overlay.
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            return;
        }

        if (!SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
        {
            return;
        }
        if (GUI.Button(new Rect(50,170,150,50),"LinkSDK Force Consume Items"))
        {
            ForceConsumeItem();
        }
        if (GUI.Button(new Rect(200, 170, 150, 50), "NowLoading X"))
        {
            NowLoading.DestroyNowLoading();
        }
    }


    void ForceConsumeItem()
    {
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            return;
        }
        LinkPurchase.ForceConsume((string productId,string result) => {
             Logger.Instance.Debug(" BuyPointWnd ForceConsume "+new { productId,result});
        });

    }

    protected override void Start()
    {
        base.Start();
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            return;
        }


        // This overlay stays until a failure branch in the chain or other code removes it; the
        // success path leaves it up.
        NowLoading.CreateNowLoading(float.MaxValue);
        StartCoroutine(LinkPurchaseInit());
    }

    public void ClickCommercialLaw()
    {
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            return;
        }
        // No page opens when string 6999 is empty or missing.
        var url = _STRING_.GetStringOrDefeult(6999);
        if (!string.IsNullOrEmpty(url)) 
        {
            UnityEngine.Application.OpenURL(url);
        }
    }

    static System.Collections.IEnumerator LinkPurchaseInit()
    {
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            yield break;
        }
        Logger.Instance.Debug(" Before LinkPurchase.PurchaseInitialize str={0}", _STRING_.GetString(310));

        // Nullable so that "no result yet" differs from every result code; the wait polls each
        // frame until the callback sets it.
        LinkErrorHandle.ResultCode? waitResultCode = null;
        LinkPurchase.PurchaseInitialize((LinkErrorHandle.ResultCode result) => {
            Logger.Instance.Debug( " Purchase Init result =" + result); 
            waitResultCode = result;
        });

        yield return new UnityEngine.WaitWhile(() => { return waitResultCode.HasValue == false; });

        var resultCode = waitResultCode.Value;


        Logger.Instance.Debug(" BuyPtsWnd.LinkPurchaseInit ensure WaitWhile get PurchaseInitialize resultCode=" + resultCode);

        switch (resultCode)
        {
        case LinkErrorHandle.ResultCode.SUCCESS:
            break;

        case LinkErrorHandle.ResultCode.ERROR_PROCESS_CONFLICTED:
            // Test mode shows the raw code instead of the mapped user message; each step of the
            // chain follows this pattern.
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("INIT ERROR_PROCESS_CONFLICTED",string.Empty);
            }
            else
            {
                CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode),string.Empty);
            }
            NowLoading.DestroyNowLoading();
            WndClose();
            yield break;

        default:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("INIT-"+resultCode,string.Empty);
            }
            else
            {
                CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode),string.Empty);
            }
            NowLoading.DestroyNowLoading();
            WndClose();
            yield break;
        }

        // Yielding an IEnumerator runs it as a nested coroutine, so each check starts only after
        // the previous one passed.
        yield return LinkPurchaseCheckBySetting();
    }

    static System.Collections.IEnumerator LinkPurchaseCheckBySetting()
    {
        bool done = false;
        // CANCELED is only the starting value; the callback overwrites it and sets done.
        var resultCode = LinkErrorHandle.ResultCode.CANCELED;
        LinkPurchase.CheckSettingAvailable((LinkErrorHandle.ResultCode result) => {
            Logger.Instance.Debug( " ChBySet result =" + result);
            resultCode = result;
            done = true;
        });
        yield return new UnityEngine.WaitUntil(() => { return done; });

        Logger.Instance.Debug(" BuyPtsWnd.LinkPurchaseInit ensure WaitWhile get CheckSettingAvailable resultCode=" + resultCode);


        switch (resultCode)
        {
        // Only AVAILABLE continues; any other code, SUCCESS included, ends the chain and closes
        // the window.
        case LinkErrorHandle.ResultCode.AVAILABLE:
            break;

        default:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("ChBySet-"+resultCode,string.Empty);
            }
            else
            {
                CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode),string.Empty);
            }
            NowLoading.DestroyNowLoading();
            WndClose();
            yield break;
        }

        yield return LinkPurchaseCheckByAge();
    }

   

    static System.Collections.IEnumerator LinkPurchaseCheckByAge()
    {
        
        // The age check can take focus from the game, so reset-on-focus-loss is off and background
        // running is on for its duration.
        SingletonMonoBehaviour<FunctionOption>.Instance.ResetToTitleAtLostFocus = false;
        UnityEngine.Application.runInBackground = true;

        bool done = false;
        var resultCode = LinkErrorHandle.ResultCode.CANCELED;

                LinkPurchase.CheckAgeAvailable((LinkErrorHandle.ResultCode result) =>
                { 
                    Logger.Instance.Debug(" ChByAge result =" + result);
                    resultCode = result;
                    done = true;
                }); 

        yield return new UnityEngine.WaitUntil(() => { return done; });

        Logger.Instance.Debug(" BuyPtsWnd.LinkPurchaseInit ensure WaitWhile get CheckAgeAvailable resultCode=" + resultCode);

        switch (resultCode)
        {
        case LinkErrorHandle.ResultCode.AVAILABLE:
            break;

        // A cancelled age check closes silently outside test mode; other failures show the mapped
        // message.
        case LinkErrorHandle.ResultCode.CANCELED:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("ChByAge-" + resultCode, string.Empty);
            }
            NowLoading.DestroyNowLoading();
            WndClose();
            yield break;

        default:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("ChByAge-" + resultCode, string.Empty);
            }
            else
            {
                CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode), string.Empty);
            }

            NowLoading.DestroyNowLoading();
            WndClose();
            yield break;
        }

        // These are restored only after AVAILABLE; the failure paths rely on WndClose to do the
        // same.
        SingletonMonoBehaviour<FunctionOption>.Instance.ResetToTitleAtLostFocus = true;
        UnityEngine.Application.runInBackground = false;

            yield return Restore();
    }

    static System.Collections.IEnumerator Restore()
    {
        // Without the pending flag set by BuyPointObj before a purchase, the restore is skipped
        // and the buy-start packet is sent at once.
        if (!GamePrefs.LinkBuyWaiting)
        {
            StartBuy();

            yield break;
        }

        // Background running is switched on again for the restore and stays on until CloseWnd
        // turns it off.
        UnityEngine.Application.runInBackground = true;

        bool done = false;
        var resultCode = LinkErrorHandle.ResultCode.CANCELED;
        LinkPurchase.RestoreProducts( (LinkErrorHandle.ResultCode result,string detail,string[] restoreSucceededPurchases , string[] restoreFailedPurchases) =>
        {
            Logger.Instance.Notice(" Purchase Restore result={0} detail={1}", result, detail);
            resultCode = result;
            done = true;
        });

        yield return new UnityEngine.WaitUntil(() => { return done; });

        Logger.Instance.Debug(" BuyPtsWnd.LinkPurchaseInit ensure WaitWhile get RestoreProducts resultCode="+resultCode );

        // Every result ends in StartBuy, so a restore never blocks the shop. Only the alert
        // differs: outside test mode, just unexpected results show a message.
        switch (resultCode)
        {
        case LinkErrorHandle.ResultCode.ERROR_NOT_FOUND:
        case LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("RESTORE PASS-" + resultCode, string.Empty);
            }
            StartBuy();
            break;

        case LinkErrorHandle.ResultCode.SUCCESS:
        case LinkErrorHandle.ResultCode.RESTORE_FINISHED:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("RESTORE OK-" + resultCode, string.Empty);
            }
            StartBuy();
            break;

        default:
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
            {
                CommonAskWnd.Alert("Restore-" + resultCode, string.Empty);
            }
            else
            {
                CommonAskWnd.Alert(TELRELIN.Game.Client.UtilityUI.LinkErrorToMessage(resultCode), string.Empty);
            }
            StartBuy();
            break;
        }
    }

    static void StartBuy( )
    {
        if(SingletonMonoBehaviour<TestOption>.Instance.m_bTestLinkIAB)
        {
            CommonAskWnd.Alert("send C2M_LinkPurchaseBuyStart",string.Empty);
        }
        // This is the same packet BuyPointObj sends after a successful purchase.
        var send = new TELRELIN.Network.Protocols.C2M_LinkPurchaseBuyStart();
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(send);
    }
}
