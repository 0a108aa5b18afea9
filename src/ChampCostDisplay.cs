/*
 * Shows the championship cost at index as a dollar amount, finding its own text component if none
 * is assigned.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

[Serializable]
public class ChampCostDisplay : MonoBehaviour
{
    public TextMeshProUGUI text;

    public int index;

    public virtual void Start()
    {
        this.UpdateText();
    }

    public virtual void UpdateText()
    {
        if (this.index < 0 || GameManager.championshipCosts.Length <= this.index)
        {
            return;
        }
        if (this.text == null)
        {
            this.text = (TextMeshProUGUI)this.GetComponent(typeof(TextMeshProUGUI));
        }
        if (this.text == null)
        {
            return;
        }
        // The en-US N0 format adds comma thousands separators and no decimals, so 25000 shows as
        // $25,000.
        this.text.text = "$" + GameManager.championshipCosts[this.index].ToString("N0", CultureInfo.CreateSpecificCulture("en-US"));
    }
}
