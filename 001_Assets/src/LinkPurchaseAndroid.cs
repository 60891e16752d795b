/*
 * Bridges the C# purchase API to a static Java purchase class on Android. Most calls pass the
 * current activity and a new proxy listener that forwards one result to the caller's delegate.
 * Buying and restoring instead report through the single BuyListener registered in Initialize.
 * That listener calls back into this wrapper's onInitialize, onBuy and onRestore methods, which
 * use delegates stored in fields. Initialize must therefore run before BuyProduct or
 * RestoreProducts can report anything. Java enum results become ResultCode values, and most bridge
 * exceptions are caught and logged rather than returned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ResultCode = LinkErrorHandle.ResultCode;

internal class AndroidLinkPurchaseWrapper : LinkPurchaseWrapperBase {
	/// <summary>
	/// Created once in Initialize and handed to Java, it stays the route for initialize, buy and
	/// restore results.
	/// </summary>
	private BuyListener m_buyListener;
	/// <summary>
	/// Set only when Initialize gets a non-null delegate, yet onInitializeSuccess and
	/// onInitializeFailure invoke it without a null check.
	/// </summary>
	private LinkPurchase.OnInitializeResult m_onInitializeResult;
	/// <summary>
	/// Holds the delegate for the pending purchase. A second BuyProduct before the first result
	/// replaces it, and it is cleared after one result.
	/// </summary>
	private LinkPurchase.OnBuyResult m_onBuyResult;
	private LinkPurchase.OnRestoreFinished m_onRestoreFinished;

	public AndroidLinkPurchaseWrapper ()
	{
	}

	public void Initialize(LinkPurchase.OnInitializeResult onResult) {
		try {
			// Once the listener exists, a repeated call skips Java and reports SUCCESS at once,
			// even if the first initialization is still running.
			if (m_buyListener != null) {
				if (onResult != null) {
					onResult.Invoke (ResultCode.SUCCESS);
				}
				return;
			}

			// The listener is assigned before the Java call, so if that call throws, later
			// Initialize calls still take the early SUCCESS path.
			m_buyListener = new BuyListener (this);

			if (onResult != null) {
				m_onInitializeResult = onResult;
			}

			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			// The result is not returned here; Java later calls onInitializeSuccess or
			// onInitializeFailure on this listener.
			purchaseClass.CallStatic("initialize", new object[] { AndroidJavaUtil.CurrentActivity(), m_buyListener });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult) {
		try {
			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			// Each check gets its own listener holding onResult, so concurrent checks share no
			// state.
			purchaseClass.CallStatic("checkAvailableBySetting", new object[] { AndroidJavaUtil.CurrentActivity(), new AvailableSettingListener(onResult) });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult) {
		try {
			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			purchaseClass.CallStatic("checkAvailableByAge", new object[] { AndroidJavaUtil.CurrentActivity(), new AvailableAgeListener(onResult) });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void InputAge(LinkPurchase.OnInputAgeResult onResult) {
		try {
			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			purchaseClass.CallStatic("inputAge", new object[] { AndroidJavaUtil.CurrentActivity(), new InputAgeListener(onResult) });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult) {
		// This method has no try/catch, so bridge exceptions reach the caller.
		LinkSystem.Log ("requestBirthDate");
		AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
		purchaseClass.CallStatic("requestBirthDate", new object[] { AndroidJavaUtil.CurrentActivity(), new RequestBirthDateListener(onResult) });
	}

	public void FetchProducts (IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult)
	{
		try {
			// The ids are copied into a Java ArrayList because the Java method takes a list; an
			// empty sequence sends an empty list.
			JavaList javaProductIds = new JavaList();
			foreach (string item in productIds) {
				javaProductIds.Add(item);
			}
			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			purchaseClass.CallStatic("fetchStoreProducts", new object[] { AndroidJavaUtil.CurrentActivity(), javaProductIds.Impl(), new FetchProductsListener(onFetchResult) });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult) {
		try {
			// The delegate is stored rather than passed to Java, and the result comes back through
			// BuyListener's onBuySuccess or onBuyFailure.
			m_onBuyResult = onBuyResult;
			AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
			purchaseClass.CallStatic("buyProduct", new object[] { AndroidJavaUtil.CurrentActivity(), productId, gameInfo });
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished) {
		m_onRestoreFinished = onRestoreFinished;
		try {
			// The Java restore call is scheduled on the Android UI thread, so it runs after this
			// method returns and its exceptions escape this try block.
			AndroidJavaUtil.CurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(() => {
				AndroidJavaObject purchaseClass = AndroidJavaUtil.LinkPurchase();
				purchaseClass.CallStatic("restoreProducts", new object[] { AndroidJavaUtil.CurrentActivity() });
			}));
		} catch (Exception e) {
			LinkSystem.Log("Exception: " + e.ToString());
		}
	}

	public void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult) {
		// A new utility object is built on each call, holding the activity and a ConsumeListener
		// that receives the result; there is no try/catch here.
		AndroidJavaObject linkUtility = new AndroidJavaObject("com.aiming.unity.LinkUtility", new object[] { AndroidJavaUtil.CurrentActivity(), new ConsumeListener(onConsumeResult) });
		linkUtility.Call("forceConsumePurchasedItem");
	}

	public void onInitializeSuccess()
	{
		LinkSystem.Log ("onInitializeSuccess");
		m_onInitializeResult.Invoke (ResultCode.SUCCESS);
	}
		
	public void onInitializeFailure(string result)
	{
		// result is the name of a Java enum value, as passed by BuyListener.
		ResultCode resultCode = LinkErrorHandle.getResultCode(result);
		LinkSystem.Log ("Failure. msg:" + resultCode);
		m_onInitializeResult.Invoke (resultCode);
	}
		
	public void onBuySuccess(string productId, string gameInfo, bool isAlreadyDelivered)
	{
		if (m_onBuyResult != null) {
			m_onBuyResult.Invoke(productId, gameInfo, ResultCode.SUCCESS);
			// Cleared so that a second callback for the same purchase logs "No buy listener."
			// instead of firing the delegate again.
			m_onBuyResult = null;
		} else {
			Debug.Log ("No buy listener.");
		}
	}

	public void onBuyFailure(string result, string details)
	{
		if (m_onBuyResult != null) {
			ResultCode resultCode = LinkErrorHandle.getResultCode(result);
			// Failures report an empty product id and game info, and only the result code is
			// passed through.
			m_onBuyResult.Invoke (string.Empty, string.Empty, resultCode);
			m_onBuyResult = null;
		} else {
			Debug.Log ("No buy listener.");
		}
	}

	public void onRestoreFinished(string result, string errorDetails, string[] restoreSuccessedList, string[] restoreFailedList)
	{
		// This delegate is kept after use, so a later restore callback from Java reaches the same
		// delegate.
		if (m_onRestoreFinished != null) {
			ResultCode resultCode = LinkErrorHandle.getResultCode(result);
			m_onRestoreFinished(resultCode, errorDetails, restoreSuccessedList, restoreFailedList);
		}
	}
}

/// <summary>
/// A thin C# handle over a java.util.ArrayList of strings, where each method is one JNI call on the
/// wrapped object.
/// </summary>
internal class JavaList {
	/// <summary>
	/// The Java list is created when the JavaList is constructed, which needs a running Android
	/// JVM.
	/// </summary>
	AndroidJavaObject m_impl = new AndroidJavaObject("java.util.ArrayList");

	public JavaList() {
		
	}
	
	public AndroidJavaObject Impl() {
		return m_impl;
	}

	public void Add(string element) {
		// ArrayList.add returns a boolean, so the call is typed Call<bool> even though the result
		// is ignored.
		m_impl.Call<bool>("add", element);
	}

	public int Size() {
		return m_impl.Call<int>("size");
	}

	public string Get(int index) {
		return m_impl.Call<string>("get", index);
	}
}

/// <summary>
/// Receives every BuyListener callback from Java and forwards it to the wrapper. It converts enums
/// to their names and Java lists of purchase objects to arrays of SKU strings.
/// </summary>
internal class BuyListener : AndroidJavaProxy {
	AndroidLinkPurchaseWrapper m_parent;
		
	public BuyListener(AndroidLinkPurchaseWrapper parent) : base("com.aiming.link.purchase.AimingLinkPurchase$BuyListener")
	{
		m_parent = parent;
	}
		
	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onInitializeSuccess" == methodName) {
			m_parent.onInitializeSuccess();
		} else if ("onInitializeFailure" == methodName) {
			// An initialize failure arrives as a string, whereas buy and restore failures arrive
			// as enums.
			m_parent.onInitializeFailure((string) javaArgs[0]);
		} else if ("onBuySuccess" == methodName) {
			m_parent.onBuySuccess((string)javaArgs[0], (string)javaArgs[1], (bool)javaArgs[2]);
		} else if ("onBuyFailure" == methodName) {
			// AimingPurchaseErrorDetails is Enum.
			m_parent.onBuyFailure (AndroidJavaUtil.JavaEnum2String(javaArgs [0]), (string)javaArgs [1]);
		} else if ("onRestoreFinished" == methodName) {
			// javaArgs[2] and javaArgs[3] are Java lists of objects with getSku, and each is
			// reduced to its SKU strings; for example, a two-element list gives a two-element
			// array.
			AndroidJavaObject javaList1 = (AndroidJavaObject) javaArgs[2];
			List<string> successedList = new List<string> ();
			// The size is queried through JNI again on every loop test.
			for (int i=0; i<javaList1.Call<int>("size"); ++i) {
				AndroidJavaObject element = javaList1.Call<AndroidJavaObject>("get",i);
				successedList.Add (element.Call<string>("getSku"));
			}
			AndroidJavaObject javaList2 = (AndroidJavaObject)javaArgs [3];
			List<string> failedList = new List<string> ();
			for (int i=0; i<javaList2.Call<int>("size"); ++i) {
				AndroidJavaObject element = javaList2.Call<AndroidJavaObject>("get",i);
				failedList.Add (element.Call<string>("getSku"));
			}
			// The arguments are passed as result name, details, succeeded SKUs and failed SKUs, in
			// that order.
			m_parent.onRestoreFinished((string)AndroidJavaUtil.JavaEnum2String(javaArgs [0]), (string)javaArgs[1],successedList.ToArray(),failedList.ToArray());
		} 
		return null;
	}
}

internal class AvailableSettingListener : AndroidJavaProxy {
		
	private LinkPurchase.OnSettingAvailableResult m_onResult;

	public AvailableSettingListener(LinkPurchase.OnSettingAvailableResult onResult) : base("com.aiming.link.purchase.AimingLinkPurchase$AvailableListenerSetting") {
		m_onResult = onResult;
	}

	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onResult" == methodName) {
			onResult (AndroidJavaUtil.JavaEnum2String (javaArgs [0]));
		}
		
		return null;
	}

	private void onResult(string result) {
		if (m_onResult != null) {
			ResultCode resultCode = LinkErrorHandle.getResultCode (result);
			m_onResult.Invoke(resultCode);
		}
	}
}

internal class AvailableAgeListener : AndroidJavaProxy {
	
	private LinkPurchase.OnAgeAvailableResult m_onResult;

	public AvailableAgeListener(LinkPurchase.OnAgeAvailableResult onResult) : base("com.aiming.link.purchase.AimingLinkPurchase$AvailableListenerAge") {
		m_onResult = onResult;
	}

	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onResult" == methodName) {
			onResult (AndroidJavaUtil.JavaEnum2String (javaArgs [0]));
		}
		
		return null;
	}

	private void onResult(string result) {
		if (m_onResult != null) {
			m_onResult(LinkErrorHandle.getResultCode (result));
		}
	}
}

internal class InputAgeListener : AndroidJavaProxy {
	
	private LinkPurchase.OnInputAgeResult m_onResult;

	public InputAgeListener(LinkPurchase.OnInputAgeResult onResult) : base("com.aiming.link.purchase.AimingLinkPurchase$AvailableListenerAge") {
		m_onResult = onResult;
	}

	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onResult" == methodName) {
			onResult (AndroidJavaUtil.JavaEnum2String (javaArgs [0]));
		}
		
		return null;
	}

	private void onResult(string result) {
		if (m_onResult != null) {
			m_onResult(LinkErrorHandle.getResultCode (result));
		}
	}
}

internal class RequestBirthDateListener : AndroidJavaProxy {
	
	private LinkPurchase.OnBirthDateResult m_onResult;

	public RequestBirthDateListener(LinkPurchase.OnBirthDateResult onResult) : base("com.aiming.link.purchase.AimingLinkPurchase$RequestBirthDateListener") {
		m_onResult = onResult;
	}

	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onSuccess" == methodName) {
			// Year and month arrive boxed as Java ints and unbox directly to int.
			onSuccess ((int)javaArgs [0], (int)javaArgs [1]);
		} else if ("onFailure" == methodName) {
			onFailure (AndroidJavaUtil.JavaEnum2String (javaArgs [0]), (string)javaArgs [1]);
		}
		
		return null;
	}

	private void onSuccess(int year, int month) {
		if (m_onResult != null) {
			m_onResult(ResultCode.SUCCESS, year, month);
		}
	}

	private void onFailure(string errorCode, string errorDetails) {
		if (m_onResult != null) {
			ResultCode errorEnum = LinkErrorHandle.getResultCode(errorCode);
			// A failure reports year and month as 0, so callers must check the code before using
			// them.
			m_onResult(errorEnum, 0, 0);
		}
	}
}

internal class FetchProductsListener : AndroidJavaProxy {
	private LinkPurchase.OnFetchResult m_onFetchResult;
		
	public FetchProductsListener(LinkPurchase.OnFetchResult onFetchResult) : base("com.aiming.link.purchase.AimingLinkPurchase$FetchProductsListener")
	{
		m_onFetchResult = onFetchResult;
	}
		
	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		LinkSystem.Log(methodName);
		if ("onSuccess" == methodName) {
			// Each element is a Java object whose string fields productId, price, title and
			// description are read by name with Get.
			AndroidJavaObject productsList = (AndroidJavaObject) javaArgs[0];
			List<ProductInfo> products = new List<ProductInfo>();
			int size = productsList.Call<int>("size");
			for (int i = 0; i < size; i++) {
				AndroidJavaObject obj = productsList.Call<AndroidJavaObject>("get", i);
				ProductInfo issue = new ProductInfo();
				issue.productId = obj.Get<string>("productId");
				issue.price = obj.Get<string>("price");
				issue.title = obj.Get<string>("title");
				issue.description = obj.Get<string>("description");
				products.Add(issue);
			}
			onSuccess(products);
		}
		// This is a separate if rather than else if, but the two names cannot both match, so at
		// most one branch runs.
		if ("onFailure" == methodName) {
			onFailure((string)javaArgs[0]);
		}
		return null;
	}
		
	private void onSuccess(List<ProductInfo> products) {
		if (m_onFetchResult != null) {
			m_onFetchResult(ResultCode.SUCCESS, products);
		}
	}
		
	private void onFailure(string errorDetails) {
		if (m_onFetchResult != null) {
			// Every failure becomes ERROR_FETCH_ITEM_FAILED with an empty list rather than null,
			// and errorDetails is not passed on.
			m_onFetchResult(ResultCode.ERROR_FETCH_ITEM_FAILED, new List<ProductInfo>());
		}
	}
}

internal class ConsumeListener : AndroidJavaProxy {
	private LinkPurchase.OnConsumeResult m_onConsumeResult;
	
	public ConsumeListener(LinkPurchase.OnConsumeResult onConsumeResult) : base("com.aiming.unity.LinkUtility$ConsumeListener")
	{
		m_onConsumeResult = onConsumeResult;
	}
	
	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onConsumeResult" == methodName) {
			onConsumeResult((string ) javaArgs [0], (string ) javaArgs [1]);
		}
		return null;
	}
	
	private void onConsumeResult(string productId, string result) {
		// The delegate is invoked without a null check, so the one given to ForceConsume must be
		// non-null.
		m_onConsumeResult(productId, result);
	}
}
