/*
 * Fills one store button from a ProductUiSlide and hands purchases to a StoreState. Init shows
 * either the special panel with its text, or the localized price plus a buy or owned state read
 * from the user's unlock flags. Purchase routes to PurchaseSpecial or Purchase depending on which
 * branch Init took.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using LANTAVAN.DataStore.Public;

[System.Serializable]
public class ProductBtn : MonoBehaviour {

	public Image icon;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI descText;
	public TextMeshProUGUI iconText;

	public GameObject buyObject;
	public GameObject ownedObject;

	public GameObject specialObject;
	public TextMeshProUGUI priceTxt;
	public GameObject[] flairs;
	public TextMeshProUGUI specialText;

	bool special = false;

	ProductUiSlide data;
	StoreState state;

	public void Init (ProductUiSlide data, StoreState state) {

		this.data = data;
		this.state = state;

		nameText.text = data.name;
		descText.text = data.description;
		icon.sprite = data.icon;
		iconText.text = data.iconText;

		SetFlair(data.flair);

		if(data.specialType != SpecialProductType.NotSpecial){
			special = true;
			buyObject.SetActive(false);
			ownedObject.SetActive(false);
			specialObject.SetActive(true);

			specialText.text = data.specialText;
		} else {
			special = false;
			specialObject.SetActive(false);

			priceTxt.text = GetPrice(data.type);
			SetPurchased(ProductLocked(data.type));
		}
	}

	public void SetPurchased (bool owned) {
		buyObject.SetActive(!owned);
		ownedObject.SetActive(owned);
	}

	public void SetFlair (ProductFlair flair) {

		// Flair value 0 hides every flair; value n shows only flairs[n - 1], for example 2 shows
		// index 1.
		int type = (int)flair;

		for(int i = 0; i < flairs.Length; i ++) {
			flairs[i].SetActive(i == (type - 1));

		}
		
	}

	public void Purchase () {

		// A button that was never initialised does nothing when pressed.
		if(state == null)
			return;

		MenuLogic.MoneyBeep();

		if(!special)
			state.Purchase(this);
		else 
			state.PurchaseSpecial(data.specialType);

	}

	public ProductUiSlide GetData () {
		return data;
	}


	string GetPrice (Product product) {

		// Gives an empty price when no PurchaseHandler exists; PurchaseHandler itself returns "-"
		// while the store is not ready.
		if(PurchaseHandler.Instance == null)
			return string.Empty;
		
		string id = ProductList.GetProductId(product);
		return PurchaseHandler.Instance.GetPrice(id);
	}


	bool ProductLocked (Product product) {
		switch(product){
			case Product.DoubleWinnings:
				// Approximately avoids exact float comparison; products not listed here, such as
				// the career tiers, never show as owned.
				return Mathf.Approximately(UserAssistant.User.WinningsMultiplier, 2f);

			case Product.UnlockCars:
				return UserAssistant.User.UnlockCars == 1;

			case Product.UnlockTracks:
				return UserAssistant.User.UnlockQuickRace == 1;

			case Product.AllAccess:
				return UserAssistant.User.AllTheThings == 1;

		}

		return false;
	}
	
}
