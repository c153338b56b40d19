// Stands in for the market billing plugin (AppMarketHelper with its Iab* types): a billing stand-in that answers unpaid. Each call is
// answered through the registered callback on a later frame, as a plugin's message arrives: setup and billing succeed, the inventory
// is empty, a purchase is cancelled by the user and a consume finds the item not owned.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call logs itself and queues an answer bound to the callback registered at that moment;
/// Update runs only the answers already queued when it starts, so answers queued by a callback run
/// a frame later, and a call made before SetUp is logged but never answered.
/// </summary>
public interface AppMarketHelperCallback
{
	void OnAppMarketSetupFinished();

	void OnAppMarketError(string action, string message);

	void OnInitBIllingFinished(IabResult result);

	void OnIabQueryInventoryFinished(IabResult result, IabInventory inventory);

	void OnIabQuerySkuDetailsFinished(IabResult result, Dictionary<string, IabSkuDetails> skuDetailsDictionary);

	void OnIabPurchaseFinished(IabResult result, IabPurchase purchase);

	void OnIabSubscriptionPurchaseFinished(IabResult result, IabPurchase purchase);

	void OnIabConsumeFinished(IabResult result, IabPurchase purchase);

	void OnInitLicenseFinished();

	void OnLicenseCheckFinished(bool isSucceed, bool isLicensed);
}

public class IabResult
{
	public const int Ok = 0;
	public const int UserCanceled = 1;
	public const int ItemNotOwned = 8;

	public IabResult(int response, string message)
	{
		Response = response;
		Message = message;
	}

	public int Response { get; private set; }

	public string Message { get; private set; }

	public bool IsSuccess() { return Response == Ok; }

	public string toJSON() { return "{\"response\":" + Response + ",\"message\":\"" + Message + "\"}"; }
}

public class IabPurchase
{
	public string Sku { get; set; }

	public string Token { get; set; }

	public string DeveloperPayload { get; set; }
}

public class IabSkuDetails
{
}

public class IabInventory
{
	readonly List<IabPurchase> purchases = new List<IabPurchase>();

	public List<IabPurchase> getAllPurchases() { return new List<IabPurchase>(purchases); }

	public List<string> getAllOwnedSkus(string itemType) { return purchases.ConvertAll(p => p.Sku); }
}

public class AppMarketHelper : MonoBehaviour
{
	readonly Queue<Action> answers = new Queue<Action>();
	AppMarketHelperCallback callback;

	public void SetUp(AppMarketHelperCallback callback, string licenceKey)
	{
		this.callback = callback;
		Answer("SetUp", c => c.OnAppMarketSetupFinished());
	}

	public void InitBilling() { Answer("InitBilling", c => c.OnInitBIllingFinished(new IabResult(IabResult.Ok, "Setup successful."))); }

	public void QueryInventory() { Answer("QueryInventory", c => c.OnIabQueryInventoryFinished(new IabResult(IabResult.Ok, "Inventory refresh successful."), new IabInventory())); }

	public void LaunchPurchaseFlow(string sku, string payload)
	{
		Answer("LaunchPurchaseFlow " + sku, c => c.OnIabPurchaseFinished(new IabResult(IabResult.UserCanceled, "User canceled."), null));
	}

	public void Consume(string sku)
	{
		Answer("Consume " + sku, c => c.OnIabConsumeFinished(new IabResult(IabResult.ItemNotOwned, "Item not owned."), null));
	}

	void Answer(string call, Action<AppMarketHelperCallback> answer)
	{
		Debug.Log("AppMarketHelper." + call);
		var c = callback;
		answers.Enqueue(() => { if (c != null) answer(c); });
	}

	void Update()
	{
		for (int n = answers.Count; n > 0; n--) answers.Dequeue()();
	}
}
