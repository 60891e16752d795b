/*
 * Implements the purchase wrapper without Java. Apart from Initialize, each call starts a
 * background thread that waits 500 ms and then posts the callback through LinkSystemObject, so the
 * callback runs in Update on the main thread. The results are fixed: checks report AVAILABLE, age
 * input reports REGISTERED, a fetch returns four products, buys succeed and a restore reports
 * UNAVAILABLE_CLIENT_SETTING. LinkSystemObject.Initialize must run first, because otherwise
 * Instance() returns null and the post throws on the background thread.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;
using ResultCode = LinkErrorHandle.ResultCode;

internal class VirtualLinkPurchaseWrapper : LinkPurchaseWrapperBase {
	private LinkPurchase.OnRestoreFinished m_onRestoreFinished;

	public VirtualLinkPurchaseWrapper ()
	{
	}

	public void Initialize(LinkPurchase.OnInitializeResult onResult) {
		if (onResult != null) {
			// This method answers synchronously, unlike the rest of this class.
			onResult (ResultCode.SUCCESS);
		}
	}

	public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				// Delegates here are invoked without null checks, so callers must pass non-null
				// ones.
				onResult(ResultCode.AVAILABLE);
			});
		}).Start();
	}

	public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				onResult(ResultCode.AVAILABLE);
			});
		}).Start();
	}

	public void InputAge (LinkPurchase.OnInputAgeResult onResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				onResult(ResultCode.REGISTERED);
			});
		}).Start();
	}

	public void RequestBirthDate (LinkPurchase.OnBirthDateResult onResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				onResult(ResultCode.SUCCESS, 2000, 1);
			});
		}).Start();
	}

	public void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult) {
		new Thread (() => {
			Thread.Sleep(500);
			string productCode = string.Empty;
			// The suffix is appended to each id, so "test0001" becomes "test0001g".
			productCode = "g";
			List<ProductInfo> products = new List<ProductInfo>();
			// The ProductInfo constructor takes id, title, price and description, in that order.
			products.Add (new ProductInfo ("test0001" + productCode, "STONEx1個(120円)", "120", "てすと"));
			products.Add (new ProductInfo ("test0002" + productCode, "STONEx5個(480円)", "480", "てすと"));
			products.Add (new ProductInfo ("test0003" + productCode, "STONEx12個(960円)", "960", "てすと"));
			products.Add (new ProductInfo ("test0004" + productCode, "STONEx25個(1800円)", "1800", "てすと"));
			LinkSystemObject.Instance().PostAction(() => {
				onFetchResult(ResultCode.SUCCESS, products);
			});
		}).Start();
	}

	public void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				// The product id and game info passed in are echoed back unchanged.
				onBuyResult(productId, gameInfo, ResultCode.SUCCESS);
			});
		}).Start();
	}

	public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished) {
		m_onRestoreFinished = onRestoreFinished;
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				// Both SKU lists are null rather than empty, so a handler must check them before
				// iterating.
				m_onRestoreFinished(ResultCode.UNAVAILABLE_CLIENT_SETTING, "UNAVAILABLE",null,null);
			});
		}).Start();
	}

	public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult) {
		new Thread (() => {
			Thread.Sleep(500);
			LinkSystemObject.Instance().PostAction(() => {
				onConsumeResult("dummy-product-code","OK");
			});
		}).Start();
	}
}
