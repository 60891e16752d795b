/*
 * Gives game code one static entry point for purchase operations and declares the callback type
 * each one reports through. Every method forwards its arguments unchanged to a single
 * LinkPurchaseWrapperBase. impl() constructs it as an AndroidLinkPurchaseWrapper on the first call
 * and caches it in a static field. The summaries ask for PurchaseInitialize before the other
 * purchase calls. Nothing here enforces that order, so keeping it is up to the caller.
 */
using System.Collections.Generic;
using UnityEngine;


public class LinkPurchase
{
    public delegate void OnInitializeResult(LinkErrorHandle.ResultCode result);
    public delegate void OnSettingAvailableResult(LinkErrorHandle.ResultCode result);
    public delegate void OnAgeAvailableResult(LinkErrorHandle.ResultCode result);
    public delegate void OnInputAgeResult(LinkErrorHandle.ResultCode result);
    public delegate void OnBirthDateResult(LinkErrorHandle.ResultCode result, int year, int month);
    public delegate void OnFetchResult(LinkErrorHandle.ResultCode result, List<ProductInfo> products);
    public delegate void OnBuyResult(string productId, string gameInfo, LinkErrorHandle.ResultCode result);
    /// <summary>
    /// detail carries the raw native error text where a wrapper supplies it. The two arrays list
    /// the product ids whose restore succeeded and failed.
    /// </summary>
    public delegate void OnRestoreFinished(LinkErrorHandle.ResultCode result, string detail, string[] restoreSucceededPurchases, string[] restoreFailedPurchase);
    /// <summary>
    /// Reports a product id and a result string rather than a ResultCode, unlike the other
    /// callbacks.
    /// </summary>
    public delegate void OnConsumeResult(string productId, string result);

    private static LinkPurchaseWrapperBase m_impl = null;

    /// <summary>
    /// This cache is separate from LinkAuth's, so the auth and purchase wrappers are created and
    /// held independently.
    /// </summary>
    private static LinkPurchaseWrapperBase impl()
    {
        if (null == m_impl) {
            m_impl = new AndroidLinkPurchaseWrapper();
        }
        return m_impl;
    }

    ///<summary>
    ///購入サービスを利用する準備をします。購入関連のメソッドを使用する前にコールが必須です。
    ///</summary>
    public static void PurchaseInitialize(OnInitializeResult onResult = null)
    {
        // onResult defaults to null, so callers may ignore the initialization result; whether null
        // is checked is left to the wrapper.
        impl().Initialize(onResult);
    }

    /// <summary>
    /// Linkサーバの設定、およびMasterデータに記載の値から、購入機能が利用可能かを調べます.
    /// checkAgeAvailableと比べて早く処理が完了します.
    /// </summary>
    /// <param name="onResult">利用可否判定結果返却時のコールバック</param>
    public static void CheckSettingAvailable(OnSettingAvailableResult onResult)
    {
        impl().CheckSettingAvailable(onResult);
    }

    /// <summary>
    /// 「家族の年齢登録」を使って購入機能が利用可能かを調べます.
    /// このメソッドを呼び出すと必要に応じて「家族の年齢登録」プロセスを実行し、年齢の入力処理を行います.
    /// </summary>
    /// <param name="onResult">利用可否判定結果返却時のコールバック</param>
    public static void CheckAgeAvailable(OnAgeAvailableResult onResult)
    {
        impl().CheckAgeAvailable(onResult);
    }

    /// <summary>
    /// 「家族の年齢登録」を使って年齢の入力処理（生年月日の入力を促す画面の表示）を行います.
    /// </summary>
    /// <param name="onResult">結果報告用のコールバック</param>
    public static void InputAge(OnInputAgeResult onResult)
    {
        impl().InputAge(onResult);
    }

    /// <summary>
    /// ユーザの生年月日の取得を行います.
    /// </summary>
    /// <param name="onResult">結果報告用のコールバック</param>
    public static void RequestBirthDate(OnBirthDateResult onResult)
    {
        impl().RequestBirthDate(onResult);
    }

    /// <summary>
    /// ゲーム内で指定されたアイテム一覧に対し、決済機能からAppStoreへの問い合わせを行います.
    /// （IAP商品情報リスト）
    /// </summary>
    /// <param name="productIds">決済機能へ問い合わせるアイテム名リスト</param>
    /// <param name="onFetchResult">アイテム情報取得結果返却時のコールバック</param>
    public static void FetchProducts(IEnumerable<string> productIds, OnFetchResult onFetchResult)
    {
        // productIds is forwarded as given; the iOS wrapper enumerates it once, when serializing
        // it to JSON.
        impl().FetchProducts(productIds, onFetchResult);
    }

    /// <summary>
    /// 商品を購入します.
    /// 内部処理としては、
    /// 保護機能チェック
    /// → AppStore通信
    /// → レシート検証
    /// → Android機器へ商品付与（消費） → 最後にgameInfoが返却されます。
    /// 　
    /// onBuyResultコールバックにて、gameInfoを返却できない場合は、不正な購入操作が行われた場合のみです。
    /// </summary>
    /// <param name="productId">
    /// 商品コード.
    /// </param>
    /// <param name="gameInfo">
    /// ゲーム固有の情報（ユーザID等）.
    /// </param>
    /// <param name="onBuyResult">
    /// コールバック処理.
    /// 購入処理の結果、product_id, gameInfo, resultが返却されます.
    /// </param>
    public static void BuyProduct(string productId, string gameInfo, OnBuyResult onBuyResult)
    {
        // gameInfo is handed back in onBuyResult next to productId, which lets the callback tie
        // the result to the game data that the purchase was made for.
        impl().BuyProduct(productId, gameInfo, onBuyResult);
    }

    ///<summary>
    /// 復元機能
    /// 購入済み商品と決済機能とを関連付けを再度行います.
    /// 復元処理実行中は、連続した復元処理実行を抑制する機能が働きます.
    /// 購入済み商品が存在する場合に、本メソッドを実行してください.
    ///</summary>
    public static void RestoreProducts(OnRestoreFinished onRestoreFinished)
    {
        impl().RestoreProducts(onRestoreFinished);
    }

    /// <summary>
    /// 購入処理を強制的に完了させます。
    /// 購入処理が無い場合もコールバック処理を返します。
    /// </summary>
    /// <param name="onConsumeResult">コールバック処理</param>
    public static void ForceConsume(OnConsumeResult onConsumeResult)
    {
        // Passes through to the wrapper; the iOS wrapper answers after a 200 ms delay without
        // calling native code.
        impl().ForceConsume(onConsumeResult);
    }
}
