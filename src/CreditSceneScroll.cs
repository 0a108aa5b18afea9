/*
 * Scrolls a credits view from top to bottom over scrollTime seconds, then shows the loader and
 * loads the first level file.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CreditSceneScroll : MonoBehaviour
{
    public float scrollTime;

    public ScrollRect scrollRect;

    private float ticker;

    private bool ended;

    public CreditSceneScroll()
    {
        this.scrollTime = 60f;
    }

    public virtual void Update()
    {
        this.ticker += Time.deltaTime;
        if (this.ticker >= this.scrollTime)
        {
            this.scrollRect.normalizedPosition = new Vector2(0.5f, (float)0);
            if (!this.ended)
            {
                this.EndScroll();
            }
            return;
        }
        // y runs from 1 at the top to 0 at the bottom; 30 seconds into 60 gives 0.5.
        this.scrollRect.normalizedPosition = new Vector2(0.5f, 1f - this.ticker / this.scrollTime);
    }

    /// <summary>
    /// ended makes the load routine start once, even though Update keeps calling after the end.
    /// </summary>
    public virtual void EndScroll()
    {
        if (this.ended)
        {
            return;
        }
        this.ended = true;
        this.StartCoroutine(this.EndRoutine());
    }

    public virtual IEnumerator EndRoutine()
    {
        Loader.SetDisplay(true, true);
        yield return new WaitForSeconds(1.2f);
        Application.LoadLevel(GameManager.levelFileName[0]);
    }
}
