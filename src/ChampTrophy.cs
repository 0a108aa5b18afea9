/*
 * Lights the first amount stars and shows the trophy object only at three or more; amount 2 lights
 * stars 0 and 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ChampTrophy : MonoBehaviour
{
    public Sprite starOffSprite;

    public Sprite starOnSprite;

    public Image[] stars;

    public GameObject trophy;

    public virtual void SetStars(int amount)
    {
        for (int i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].sprite = amount <= i ? this.starOffSprite : this.starOnSprite;
        }
        this.trophy.SetActive(amount >= 3);
    }
}
