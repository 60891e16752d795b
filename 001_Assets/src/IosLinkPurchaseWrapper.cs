/*
 * Bridges the purchase operations to native functions linked under "__Internal". Each request
 * method saves the caller's callback in a static field and passes a static MonoPInvokeCallback
 * method to the native call. That method turns the native booleans, JSON text and error strings
 * into LinkErrorHandle.ResultCode values and product data, then invokes the saved callback. There
 * is one static slot per operation, so overlapping requests of one kind share the latest callback.
 * Initialize differs: it reports SUCCESS at once without waiting on native code.
 */
using System.Runtime.InteropServices;
using AOT;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


public class IosLinkPurchaseWrapper : LinkPurchaseWrapperBase
{
    /// <summary>
    /// Each slot is set by its request method and read only by the matching native callback method
    /// below.
    /// </summary>
    private static LinkPurchase.OnSettingAvailableResult m_onSettingAvailableResult;
    private static LinkPurchase.OnAgeAvailableResult m_onAgeAvailableResult;
    private static LinkPurchase.OnInputAgeResult m_onInputAgeResult;
    private static LinkPurchase.OnBirthDateResult m_onBirthDateResult;
    private static LinkPurchase.OnFetchResult m_onFetchResult;
    private static LinkPurchase.OnBuyResult m_onBuyResult;
    private static LinkPurchase.OnRestoreFinished m_onRestoreFinished;


    public void Initialize(LinkPurchase.OnInitializeResult onResult)
    {
        // The native call returns nothing, so SUCCESS is reported synchronously right after it,
        // whatever native initialization did; a null onResult is allowed and skipped.
        purchaseInitialize();
        if (onResult != null) {
            onResult(LinkErrorHandle.ResultCode.SUCCESS);
        }
    }

    public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult)
    {
        m_onSettingAvailableResult = onResult;
        purchaseCheckAvailableBySetting(onNativeCheckAvailableBySettingResult);
    }

    public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult)
    {
        m_onAgeAvailableResult = onResult;
        purchaseCheckAvailableByAge(onNativeCheckAvailableByAgeResult);
    }

    public void InputAge(LinkPurchase.OnInputAgeResult onResult)
    {
        m_onInputAgeResult = onResult;
        purchaseInputAge(onNativeFinishedInputAge);
    }

    public void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult)
    {
        m_onBirthDateResult = onResult;
        purchaseRequestBirthDate(onNativeRequestBirthDateResult);
    }

    public void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult)
    {
        // Product ids cross to native code as one JSON array string, for example
        // ["coin_100","coin_500"]; ToList gives MiniJSON a list to serialize.
        string productIdsJson = MiniJSON.Json.Serialize(productIds.ToList());
        m_onFetchResult = onFetchResult;
        purchaseFetch(productIdsJson, onNativeFinishedFetch);
    }

    public void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult)
    {
        m_onBuyResult = onBuyResult;
        purchaseBuy(productId, gameInfo, onNativeFinishedBuy);
    }

    public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished)
    {
        m_onRestoreFinished = onRestoreFinished;
        purchaseRestore(onNativeFinishedRestore);
    }

    /// <summary>
    /// 購入処理を強制的に完了させます。
    /// 購入処理が無い場合もコールバック処理を返します。
    /// debug function. not implement in iOS SDK.
    /// </summary>
    /// <param name="onConsumeResult">コールバック処理</param>
    public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult)
    {
        // The callback is delayed 200 ms on a new thread and then handed to LinkSystemObject's
        // PostAction, so it is not invoked directly on that background thread.
        new Thread(() => {
            // 非同期実行完了までウェイトをかける
            Thread.Sleep(200);

            // 強制的に購入処理を完了させるためのコールバック処理
            LinkSystemObject.Instance().PostAction(() => {
                // NOT IMPLEMENTED
                onConsumeResult("dummy-product-code", "NOT IMPLEMENTED");
            });
        }).Start();
    }


    [DllImport("__Internal")]
    private static extern void purchaseInitialize();

    [DllImport("__Internal")]
    private static extern void purchaseCheckAvailableBySetting(OnNativeFinishedCheckAvailableBySetting onNativeFinishedCheckAvailableBySetting);

    [DllImport("__Internal")]
    private static extern void purchaseCheckAvailableByAge(OnNativeFinishedCheckAvailableByAge onNativeFinishedCheckAvailableByAge);

    [DllImport("__Internal")]
    private static extern void purchaseInputAge(OnNativeFinishedInputAge onNativeFinishedInputAge);

    [DllImport("__Internal")]
    private static extern void purchaseRequestBirthDate(OnNativeFinishedRequestBirthDate onNativeFinishedRequestBirthDate);

    [DllImport("__Internal")]
    private static extern void purchaseFetch(string productIdsJson, OnNativeFinishedFetch onNativeFinishedFetch);

    [DllImport("__Internal")]
    private static extern void purchaseBuy(string productId, string gameInfo, OnNativeFinishedBuy onNativeFinishedBuy);

    [DllImport("__Internal")]
    private static extern void purchaseRestore(OnNativeFinishedRestorePurchase onNativeFinishedRestore);



    private delegate void OnNativeFinishedCheckAvailableBySetting(bool isPurchasable, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedCheckAvailableBySetting))]
    private static void onNativeCheckAvailableBySettingResult(bool isPurchasable, string error)
    {
        // A purchasable result is reported as AVAILABLE, not SUCCESS. Otherwise the error string
        // is mapped, and a null error gives ERROR_UNKNOWN from getResultCode's default case.
        if (isPurchasable) {
            m_onSettingAvailableResult(LinkErrorHandle.ResultCode.AVAILABLE);
        }
        else {
            m_onSettingAvailableResult(LinkErrorHandle.getResultCode(error));
        }
    }


    private delegate void OnNativeFinishedCheckAvailableByAge(bool isPurchasable, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedCheckAvailableByAge))]
    private static void onNativeCheckAvailableByAgeResult(bool isPurchasable, string error)
    {
        if (isPurchasable) {
            m_onAgeAvailableResult(LinkErrorHandle.ResultCode.AVAILABLE);
        }
        else {
            m_onAgeAvailableResult(LinkErrorHandle.getResultCode(error));
        }
    }

    private delegate void OnNativeFinishedInputAge(bool isFinished, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedInputAge))]
    private static void onNativeFinishedInputAge(bool isFinished, string error)
    {
        // Completion is reported as REGISTERED; failures use the same error mapping as the
        // availability checks.
        if (isFinished) {
            m_onInputAgeResult(LinkErrorHandle.ResultCode.REGISTERED);
        }
        else {
            m_onInputAgeResult(LinkErrorHandle.getResultCode(error));
        }
    }


    private delegate void OnNativeFinishedRequestBirthDate(int year, int month, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedRequestBirthDate))]
    private static void onNativeRequestBirthDateResult(int year, int month, string error)
    {
        // The result code comes only from the error string, so a success report needs native code
        // to send a string that getResultCode maps to SUCCESS, such as "NOERROR". Year and month
        // are passed through unchanged in every case.
        m_onBirthDateResult(LinkErrorHandle.getResultCode(error), year, month);
    }


    private delegate void OnNativeFinishedFetch(string productsJson, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedFetch))]
    private static void onNativeFinishedFetch(string productsJson, string error)
    {
        // Unlike the other callbacks, this one tests error against string.Empty rather than null.
        // Any other value, null included, takes the failure path and reports an empty product
        // list.
        if (error != string.Empty) {
            m_onFetchResult(LinkErrorHandle.getResultCode(error), new List<ProductInfo>());
            return;
        }

        // If productsJson is not a JSON array, the as-cast yields null, and the caller gets an
        // empty list with a code mapped from error.
        var jsonList = MiniJSON.Json.Deserialize(productsJson) as List<object>;
        if (jsonList == null) {
            m_onFetchResult(LinkErrorHandle.getResultCode(error), new List<ProductInfo>());
            return;
        }

        List<ProductInfo> products = new List<ProductInfo>();
		// Each element must be a JSON object holding the four keys read below. A non-object
		// element or a missing key throws here instead of reaching the caller.
		foreach (Dictionary<string, object> item in jsonList) {
            ProductInfo product = new ProductInfo();
            // MiniJSON returns integral JSON numbers as long, so the value is unboxed as long,
            // narrowed to int and turned into text: 120 becomes "120". A price with a decimal
            // point arrives as double, and this unboxing throws.
            product.price = string.Empty + (int)(long)item["price"];
            product.title = (string)item["localizedTitle"];
            product.productId = (string)item["productIdentifier"];
            product.description = (string)item["localizedDescription"];
            products.Add(product);
        }

        m_onFetchResult(LinkErrorHandle.ResultCode.SUCCESS, products);
    }


    private delegate void OnNativeFinishedBuy(string productId, string gameInfo, bool isAlreadyDelivered, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedBuy))]
    private static void onNativeFinishedBuy(string productId, string gameInfo, bool isAlreadyDelivered, string error)
    {
        // Success needs both a returned gameInfo and no error; productId and gameInfo go to the
        // caller in either case.
        if ((gameInfo != null) && (null == error)) {
            m_onBuyResult(productId, gameInfo, LinkErrorHandle.ResultCode.SUCCESS);
        }
        else {
            m_onBuyResult(productId, gameInfo, LinkErrorHandle.getResultCode(error));
        }
    }


    private delegate void OnNativeFinishedRestorePurchase(string[] restoreSucceededProductIds, string[] restoreFailedProductIds, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedRestorePurchase))]
    private static void onNativeFinishedRestore(string[] restoreSucceededProductIds, string[] restoreFailedProductIds, string error)
    {
        // A clean restore reports RESTORE_FINISHED with a null detail. On error, the raw error
        // string is passed as detail beside its mapped code. Both product id arrays are forwarded
        // unchanged either way.
        if (error == null) {
            m_onRestoreFinished(LinkErrorHandle.ResultCode.RESTORE_FINISHED, null, restoreSucceededProductIds, restoreFailedProductIds);
        }
        else {
            LinkErrorHandle.ResultCode resultCode = LinkErrorHandle.getResultCode(error);
            m_onRestoreFinished(resultCode, error, restoreSucceededProductIds, restoreFailedProductIds);
        }
    }
}
