/*
 * Wraps Unity IAP. Awake sets the static Instance and initialises the store with every ProductList
 * entry, typed as consumable or non-consumable by its flag. After OnInitialized stores the
 * controller, prices, purchases and owned non-consumables can be queried; before that, the methods
 * return "-", an empty list or an error message. A purchase keeps its callback in one shared
 * field, which ProcessPurchase calls with an empty string on success and OnPurchaseFailed calls
 * with a reason, so only the latest caller is notified.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using LANTAVAN.Utilities;

[System.Serializable]
public class PurchaseHandler : MonoBehaviour, IStoreListener {

	IStoreController storeController;

	System.Action<string> cachedCallback = null;

	[System.NonSerialized]
	public static PurchaseHandler Instance = null; 


	public void Awake () {

		Instance = this;

		Init(ProductList.GetProducts());

	}

	public void Init (List<ProductInfo> products) {

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		for(int i = 0; i < products.Count; i ++) 
			builder.AddProduct(products[i].id, (products[i].isConsumable)? ProductType.Consumable: ProductType.NonConsumable);


		UnityPurchasing.Initialize(this, builder);

	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("Successfully initialised products");
		storeController = controller;
		
		SetCurrencyCode();
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log("Product Initialisation failed. Error: " + error);
	}

	public void PurchaseProduct (string productId, System.Action<string> callback) {
		
		if(storeController != null){
			
			cachedCallback = callback;
			
			UnityEngine.Purchasing.Product product = storeController.products.WithID(productId);
			
			// An unavailable product is reported right away and no purchase is started.
			if(product != null && product.availableToPurchase) 
				storeController.InitiatePurchase(product);
			else if(callback != null)
				callback("Product not available");
			
		} else {
			if(callback != null)
				callback("Products not initialised. Check internet connection");
		}

	}

	public string GetPrice (string productId) {

		if(storeController == null)
			return "-";

		UnityEngine.Purchasing.Product product = storeController.products.WithID(productId);
		return (product != null)? product.metadata.localizedPriceString: "-";
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

		Debug.Log("Successfully purchased product " + e.purchasedProduct.definition.id);

		if(cachedCallback != null)
			cachedCallback(string.Empty);

		SendAnalytic(e.purchasedProduct);

		// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void SendAnalytic (UnityEngine.Purchasing.Product product) {

		string jsonString = string.Empty;
		string signature = string.Empty;
		string receipt = product.receipt;

		// The receipt is parsed as a dictionary whose Payload entry is itself a serialized
		// dictionary holding json and signature; any parse failure or missing key falls to the
		// catch, which forwards the raw receipt with an empty signature.
		try {
			Dictionary<string, string> dictionary = FileIO.Deserialize<Dictionary<string, string>>(receipt);

			string payloadString = dictionary["Payload"];
			Dictionary<string, string> payload = FileIO.Deserialize<Dictionary<string, string>>(payloadString);

			string json = payload["json"];
			string sig = payload["signature"];

			jsonString = json;
			signature = sig;
			
		} catch(System.Exception e) {
			Debug.LogWarning("Receipt Exception: " + e.Message);
			jsonString = receipt;

		}
	
		AnalyticsMediator.FirePurchaseEvent(product.definition.id, product.metadata.isoCurrencyCode, jsonString, signature, product.metadata.localizedPriceString, "Store", true);

	}

	public void OnPurchaseFailed (UnityEngine.Purchasing.Product item, PurchaseFailureReason r) {

		if(cachedCallback != null)
			cachedCallback("Purchase Failed - " + r);

		Debug.Log(item.definition.id + " Purchase failed. Error: " + r);
	}


	public List<string> GetDurablePurchases () {

		List<string> lst = new List<string>();

		if(storeController == null)
			return lst;
		
		UnityEngine.Purchasing.Product[] all = storeController.products.all;
		
		if(all == null)
			return lst;
		
		for(int i = 0; i < all.Length; i ++) {

			// Only non-consumables that carry a receipt count as owned.
			if(all[i].definition.type == ProductType.NonConsumable && all[i].hasReceipt)
				lst.Add(all[i].definition.id);

		}

		return lst;

	}

	public void SetCurrencyCode () {

		if(storeController == null)
			return;
		
		UnityEngine.Purchasing.Product[] all = storeController.products.all;

		if(all == null || all.Length == 0)
			return;

		// The currency is read from the first product alone.
		string currencyCode = all[0].metadata.isoCurrencyCode;

		AnalyticsMediator.SetCurrencyCode(currencyCode);

	}

}
