/*
 * Shows a race result as lit stars and a trophy image. Display turns a finishing position into an
 * amount: 1 becomes 3, 2 becomes 2, 3 becomes 1 and anything else becomes 0. SetAll then applies
 * that amount to both the stars and the trophy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CupTrophy : MonoBehaviour
{
    public Sprite starOffSprite;

    public Sprite starOnSprite;

    public Sprite[] trophySprites;

    public Image[] stars;

    public Image trophy;

    public virtual void SetStars(int amount)
    {
        for (int i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].sprite = amount <= i ? this.starOffSprite : this.starOnSprite;
        }
    }

    /// <summary>
    /// amount picks trophySprites[amount - 1], and 0, negatives or amounts past the array hide the
    /// image; position 2 therefore shows the second sprite with two stars.
    /// </summary>
    public virtual void SetTrophy(int amount)
    {
        if (amount <= 0 || this.trophySprites.Length < amount)
        {
            this.trophy.enabled = false;
            return;
        }
        this.trophy.enabled = true;
        this.trophy.sprite = this.trophySprites[amount - 1];
    }

    public virtual void SetAll(int amount)
    {
        this.SetStars(amount);
        this.SetTrophy(amount);
    }

    public virtual void Display(int position)
    {
        if (position == 1)
        {
            this.SetAll(3);
        }
        else if (position == 2)
        {
            this.SetAll(2);
        }
        else if (position == 3)
        {
            this.SetAll(1);
        }
        else
        {
            this.SetAll(0);
        }
    }

    /// <summary>
    /// Editor context-menu helpers for previewing each result.
    /// </summary>
    [ContextMenu("Display Gold")]
    private void DisplayGold()
    {
        this.Display(1);
    }

    [ContextMenu("Display Silver")]
    private void DisplaySilver()
    {
        this.Display(2);
    }

    [ContextMenu("Display Bronze")]
    private void DisplayBronze()
    {
        this.Display(3);
    }

    [ContextMenu("Display None")]
    private void DisplayNone()
    {
        this.Display(0);
    }
}
