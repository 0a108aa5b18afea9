/*
 * Scrolls the water texture each frame along animDirection by Time.time times animSpeed; at 0.01
 * after 50 seconds the offset is 0.5 on each axis.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Collections;

[System.Serializable]
public class TropicalTrack_WaterAnimator : MonoBehaviour {

private float offset;
private Material waterMat;
private bool on = true;

public float animSpeed = 0.01f;
public bool flip = false;
public Vector2 animDirection = new Vector2(1,1);


public void Start() {
	
	waterMat = GetComponent<Renderer>().material;
	StartCoroutine(animWater());
	// flip mirrors the texture on both axes.
	if (flip) waterMat.mainTextureScale = new Vector2 (-1, -1);
}

public IEnumerator animWater() {
	while (on) {

		offset = Time.time * animSpeed;
		waterMat.mainTextureOffset = animDirection * offset;

		if (offset > 1) offset -= 1;

		yield return null;
	}
}
}
