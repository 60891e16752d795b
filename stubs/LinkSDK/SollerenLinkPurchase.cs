// Stand-in for the Java side of the Link SDK (the vendor's sign-in and billing, not rebuilt): billing, which answers
// UNPAID. Purchases are allowed (as for a user of age), but no store takes a payment here: a buy always ends in the
// buy listener's onBuyFailure, there is never a purchase to restore, and no birth date is registered. Fetched products
// are the ids asked for, with nothing the store would add. The listener given at initialize hears the buys and restores;
// the other calls answer at once to the listener they pass (its method by name).
using System;
using com.solleren.link.common;
using java.util;

namespace com.solleren.link.purchase
{
	public static class SollerenLinkPurchase
	{
		static Func<string, object[], object> s_BuyListener;

		/// <summary>A fetched product, as the store would describe it.</summary>
		public class Product
		{
			public string productId, price = string.Empty, title = string.Empty, description = string.Empty;
		}

		public static void initialize(object activity, Func<string, object[], object> buyListener)
		{
			s_BuyListener = buyListener;
			buyListener("onInitializeSuccess", new object[0]);
		}

		public static void checkAvailableBySetting(object activity, Func<string, object[], object> listener)
		{
			listener("onResult", new object[] { SollerenLinkResult.AVAILABLE });
		}

		public static void checkAvailableByAge(object activity, Func<string, object[], object> listener)
		{
			listener("onResult", new object[] { SollerenLinkResult.AVAILABLE });
		}

		public static void inputAge(object activity, Func<string, object[], object> listener)
		{
			listener("onResult", new object[] { SollerenLinkResult.AVAILABLE });
		}

		public static void requestBirthDate(object activity, Func<string, object[], object> listener)
		{
			listener("onFailure", new object[] { SollerenLinkResult.ERROR_NOT_REGISTERED, "no birth date is registered" });
		}

		public static void fetchStoreProducts(object activity, ArrayList productIds, Func<string, object[], object> listener)
		{
			ArrayList products = new ArrayList();
			for (int i = 0; i < productIds.size(); i++)
				products.add(new Product { productId = (string)productIds.get(i) });
			listener("onSuccess", new object[] { products });
		}

		public static void buyProduct(object activity, string productId, string gameInfo)
		{
			s_BuyListener("onBuyFailure", new object[] { SollerenLinkResult.ERROR_GOOGLE_PURCHASE_FAILURE, "unpaid: no store takes a payment for " + productId });
		}

		public static void restoreProducts(object activity)
		{
			s_BuyListener("onRestoreFinished", new object[] { SollerenLinkResult.ERROR_NO_NEED_TO_RESTORE, string.Empty, new ArrayList(), new ArrayList() });
		}
	}
}
