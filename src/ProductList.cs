/*
 * Static catalogue mapping each Product to its store id, built lazily on first use.
 * InitialiseProducts fills productList, then builds productDict from it. Every public method
 * checks productList first, so callers never need to initialise it. GetProductId returns an empty
 * string for an unknown product, and GetProduct returns Product.None for an unknown id.
 */
using UnityEngine;
using System.Collections.Generic;

 public static class ProductList {

	[System.NonSerialized]
	static List<ProductInfo> productList = null;

	[System.NonSerialized]
	static Dictionary<Product, string> productDict = null;


	public static List<ProductInfo> GetProducts () {

		if(productList == null)
			InitialiseProducts();
		
		return productList;
	}


	public static string GetProductId (Product product) {
		if(productList == null)
			InitialiseProducts();

		return (productDict.ContainsKey(product))? productDict[product]: string.Empty;
	}


	public static Product GetProduct (string id) {
		if(productList == null)
			InitialiseProducts();

		// Linear search by value; the first product whose id matches is returned.
		foreach(KeyValuePair<Product, string> kvp in productDict)
			if(kvp.Value == id)
				return kvp.Key;

		return Product.None;
	}


	static void InitialiseProducts () {

		// With debug false, each entry below takes the first id of its pair.
		bool debug = false;

		productList = new List<ProductInfo>();

		productList.Add(new ProductInfo(
			id: (!debug)? "doubleprize": "com.lanvavia.minimoto.double",
			isConsumable: false,
			type: Product.DoubleWinnings
		));

		productList.Add(new ProductInfo(
			id: (!debug)? "unlockcars": "com.lanvavia.minimoto.unlockcars",
			isConsumable: false,
			type: Product.UnlockCars
		));

		productList.Add(new ProductInfo(
			id: (!debug)? "unlocktracks": "com.lanvavia.minimoto.unlockquickrace",
			isConsumable: false,
			type: Product.UnlockTracks
		));

		// The tier products are consumable, so PurchaseHandler registers them as repeatable
		// purchases; the unlock products are non-consumable.
		productList.Add(new ProductInfo(
			id: (!debug)? "tier.1": "com.lanvavia.minimoto.tier1",
			isConsumable: true,
			type: Product.Career30k
		));

		productList.Add(new ProductInfo(
			id: (!debug)? "tier.2": "com.lanvavia.minimoto.tier2",
			isConsumable: true,
			type: Product.Career60k
		));
		
		productList.Add(new ProductInfo(
			id: (!debug)? "tier.3": "com.lanvavia.minimoto.tier3",
			isConsumable: true,
			type: Product.Career100k
		));
		
		productList.Add(new ProductInfo(
			id: (!debug)? "tier.4": "com.lanvavia.minimoto.tier4",
			isConsumable: true,
			type: Product.Career200k
		));
		
		productList.Add(new ProductInfo(
			id: (!debug)? "tier.5": "com.lanvavia.minimoto.tier5",
			isConsumable: true,
			type: Product.Career500k
		));
		
		productList.Add(new ProductInfo(
			id: (!debug)? "tier.6": "com.lanvavia.minimoto.tier6",
			isConsumable: true,
			type: Product.Career1m
		));
				
		productList.Add(new ProductInfo(
			id: (!debug)? "allthethings": "com.lanvavia.minimoto.allthethings",
			isConsumable: false,
			type: Product.AllAccess
		));

		productDict = new Dictionary<Product, string>();
		// Dictionary.Add throws on a repeated key, so each Product type may appear only once in
		// the list.
		for(int i = 0; i < productList.Count; i ++) 
			productDict.Add(productList[i].type, productList[i].id);
	}

}

/// <summary>
/// Store id, consumable flag and Product type for one entry; PurchaseHandler.Init reads the id and
/// flag when building the store configuration.
/// </summary>
[System.Serializable]
public class ProductInfo {
	public string id;
	public bool isConsumable;
	public Product type;


	public ProductInfo (string id, bool isConsumable, Product type) {
		this.id = id;
		this.isConsumable = isConsumable;
		this.type = type;
	}

}
