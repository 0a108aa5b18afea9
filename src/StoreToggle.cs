/*
 * When GameManager.hasStore is false, each object carrying this component, other than "Mid-Panel",
 * turns itself and its children off. "Mid-Panel" instead moves four of its children into the space
 * the store would use. moveComplete makes that move happen once, because OnEnable runs again on
 * every reactivation and the offsets would otherwise add up.
 */
using UnityEngine;

[System.Serializable]
public class StoreToggle : MonoBehaviour
{
    private bool moveComplete;

    public virtual void OnEnable()
    {
        if (!(moveComplete))
        {
            // This only applies when there is no store. With a store, neither branch changes
            // anything.
            if (((gameObject.name != "Mid-Panel") && !(GameManager.hasStore)))
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                if (!(GameManager.hasStore))
                {
                    // Pushes the purchase control 100 units down, then moves the winnings labels
                    // left and the money focus right and down.
                    gameObject.transform.Find("PurchaseSponsor").localPosition = gameObject.transform.Find("PurchaseSponsor").localPosition + new Vector3(0, -100, 0);
                    gameObject.transform.Find("Text_WinningLabel").localPosition = gameObject.transform.Find("Text_WinningLabel").localPosition + new Vector3(-1.8f, 0, 0);
                    gameObject.transform.Find("Text_Winnings").localPosition = gameObject.transform.Find("Text_Winnings").localPosition + new Vector3(-1.8f, 0, 0);
                    gameObject.transform.Find("MoneyFocus").localPosition = (gameObject.transform.Find("MoneyFocus").localPosition + new Vector3(4.4f, -0.5f, 0));
                    moveComplete = true;
                }
            }
        }
    }
}
