/*
 * Editor-authored store display data: a ScriptableObject holding ProductUiSlide entries that
 * ProductBtn.Init reads to fill its button.
 */
using UnityEngine;

[System.Serializable]
public class ProductUiSlide {

	public Product type;
	public SpecialProductType specialType;
	public ProductFlair flair;
	public Sprite icon;
	public string name;
	[Multiline]
	public string description;
	public string iconText;
	public string specialText;

}

[System.Serializable]
public class ProductUiData : ScriptableObject {

	public ProductUiSlide[] products;

}
