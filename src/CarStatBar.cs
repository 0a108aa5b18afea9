/*
 * Draws a segmented bar for one car stat. A base segment is sized to the car's base value, then
 * one pip follows per available upgrade, coloured by how many are applied or tentatively selected.
 * Display rebuilds the pips on each call, cloning basePip into the container after ClearPips
 * removes the previous set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CarStatBar : MonoBehaviour
{
    public RectTransform basePip;

    public RectTransform container;

    public Color emptyColor;

    public Color selectedColor;

    public Color appliedColor;

    /// <summary>
    /// Clones made by the last Display call; null when none exist.
    /// </summary>
    private RectTransform[] pips;

    public virtual void Display(int car, int stat)
    {
        this.Display(car, stat, 0, 0);
    }

    public virtual void Display(int car, int stat, int currentLevel)
    {
        this.Display(car, stat, currentLevel, 0);
    }

    /// <summary>
    /// Each stat has a lower bound and a maximum; values are shifted by the bound and divided by
    /// the span so the bar runs from 0 to 1. Unknown stat numbers use the tyres bounds.
    /// </summary>
    public virtual void Display(int car, int stat, int currentLevel, int tempAdd)
    {
        float minValue;
        float range;
        if (stat == 0)
        {
            minValue = 0f;
            range = GameManager.MaxPossibleTyres;
        }
        else if (stat == 1)
        {
            minValue = 0f;
            range = GameManager.MaxPossibleNitro;
        }
        else if (stat == 2)
        {
            minValue = 0.5f;
            range = GameManager.MaxPossibleAccel;
        }
        else if (stat == 3)
        {
            minValue = 6f;
            range = GameManager.MaxPossibleSpeed;
        }
        else
        {
            minValue = 0f;
            range = GameManager.MaxPossibleTyres;
        }
        range -= minValue;
        float baseValue = GameManager.carBaseStats[car][stat] - minValue;
        float upgradedValue = GameManager.carFullyUpgradedStats[car][stat] - minValue;
        float baseFraction = baseValue / range;
        int upgradeCount = GameManager.carNumUpgrades[car][stat];
        // Example: a span of 10, a base of 4, a fully upgraded value of 8 and 4 upgrades give a
        // base fraction of 0.4 and pips of 0.1 each, covering 0.4 to 0.8.
        float pipWidth = (upgradedValue - baseValue) / range / upgradeCount;
        float pipEdge = baseFraction;
        this.ClearPips();
        Vector2 baseMin = this.basePip.anchorMin;
        baseMin.x = 0f;
        this.basePip.anchorMin = baseMin;
        Vector2 baseMax = this.basePip.anchorMax;
        baseMax.x = baseFraction;
        this.basePip.anchorMax = baseMax;
        ((Image)this.basePip.GetComponent(typeof(Image))).color = this.appliedColor;
        // basePip has just been styled as applied, so each clone starts that way and is then
        // recoloured below.
        this.pips = new RectTransform[upgradeCount];
        for (int i = 0; i < upgradeCount; i++)
        {
            this.pips[i] = UnityEngine.Object.Instantiate<RectTransform>(this.basePip, this.container, false);
            Vector2 anchorMin = this.pips[i].anchorMin;
            anchorMin.x = pipEdge;
            this.pips[i].anchorMin = anchorMin;
            pipEdge += pipWidth;
            Vector2 anchorMax = this.pips[i].anchorMax;
            anchorMax.x = pipEdge;
            this.pips[i].anchorMax = anchorMax;
            // With currentLevel 1 and tempAdd 2, pip 0 is applied, pips 1 and 2 are selected and
            // the rest are empty.
            if (i < currentLevel)
            {
                ((Image)this.pips[i].GetComponent(typeof(Image))).color = this.appliedColor;
            }
            else if (i < currentLevel + tempAdd)
            {
                ((Image)this.pips[i].GetComponent(typeof(Image))).color = this.selectedColor;
            }
            else
            {
                ((Image)this.pips[i].GetComponent(typeof(Image))).color = this.emptyColor;
            }
        }
    }

    public virtual void ClearPips()
    {
        if (this.pips == null || this.pips.Length == 0)
        {
            return;
        }
        for (int i = 0; i < this.pips.Length; i++)
        {
            // Destroy takes effect at the end of the frame, so old pips can stay visible until
            // then.
            UnityEngine.Object.Destroy(this.pips[i].gameObject);
        }
        this.pips = null;
    }
}
