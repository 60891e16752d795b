/*
 * Internal purchase contract, since the interface has no access modifier: every operation returns
 * void and reports its outcome through a LinkPurchase delegate. This covers initialization,
 * setting and age checks, age input, birth date, fetching, buying, restoring and force-consuming
 * products.
 */
using System.Collections.Generic;

interface LinkPurchaseWrapperBase
{
    void Initialize(LinkPurchase.OnInitializeResult onResult);

    void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult);

    void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult);

    void InputAge(LinkPurchase.OnInputAgeResult onResult);

    void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult);

    void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult);

    void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult);

    void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished);

    void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult);
}
