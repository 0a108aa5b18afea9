/*
 * Shows a full-screen loading image through a GUITexture on a dedicated loading camera and fades
 * it by stepping its alpha in a coroutine. fadeIn shows the camera and texture, loads the named
 * image through PackedManager and starts the coroutine at full alpha. fadeOut starts the same
 * coroutine just below full alpha with a negative speed, so alpha falls to zero; the coroutine
 * then hides the camera and texture and loads the "Black" image. fadeOut also sets
 * GUITextureLoaded, which the OnGUI drawer reads to stop painting screenTexture.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LoadingScreenController : MonoBehaviour
{
    public Texture2D screenTexture;
    public GameObject loadingCanvas;
    public GameObject loadingCamera;
    public bool GUITextureLoaded;
    bool fade;
    float alpha;
    /// <summary>
    /// Sign sets the direction: negative fades out, positive fades in, and zero leaves alpha where
    /// it is.
    /// </summary>
    public float fadeSpeed;
    public Color defaultColor;

    public LoadingScreenController()
    {
        alpha = 1f;
        fadeSpeed = -1f;
    }

    public virtual void Awake()
    {
        Color color = loadingCanvas.GetComponent<GUITexture>().color;
        color.a = alpha;
        loadingCanvas.GetComponent<GUITexture>().color = color;
        defaultColor = GUI.color;
    }

    public virtual IEnumerator FadeLoadingImage()
    {
        Debug.Log("FadeLoadingImage");
        fade = true;
        while (fade)
        {
            if (fadeSpeed != 0)
            {
                // Alpha moves 0.02 per frame times fadeSpeed, so a fade from 0.99 at speed -1
                // takes about 50 frames, whatever the frame rate.
                alpha = alpha + fadeSpeed * 0.02f;
                if (alpha >= 1f)
                {
                    alpha = 1f;
                    fadeSpeed = 0;
                    fade = false;
                }
                else if (alpha <= 0)
                {
                    alpha = 0;
                    fadeSpeed = 0;
                    loadingCamera.active = false;
                    loadingCanvas.GetComponent<GUITexture>().enabled = false;
                    setTexture("Black");
                    fade = false;
                }
            }
            // Once alpha hits zero the texture is already disabled, so the color write is skipped.
            if (alpha > 0)
            {
                Color color = loadingCanvas.GetComponent<GUITexture>().color;
                color.a = alpha;
                loadingCanvas.GetComponent<GUITexture>().color = color;
            }
            yield return null;
        }
    }

    public virtual void changeMainCameraDepth(int depth)
    {
        // The camera is looked up by name on every call, and the result replaces the loadingCamera
        // reference the fade code uses.
        loadingCamera = GameObject.Find("LoadingCamera");
        loadingCamera.GetComponent<Camera>().depth = depth;
    }

    public virtual void setTexture(string textureName)
    {
        screenTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.LOADING, textureName);
        loadingCanvas.GetComponent<GUITexture>().texture = screenTexture;
    }

    public virtual void fadeIn(string screenName)
    {
        loadingCamera.active = true;
        loadingCanvas.GetComponent<GUITexture>().enabled = true;
        setTexture(screenName);
        alpha = 1f;
        StartCoroutine(FadeLoadingImage());
    }

    public virtual void fadeOut()
    {
        GUITextureLoaded = true;
        alpha = 0.99f;
        fadeSpeed = -1f;
        StartCoroutine(FadeLoadingImage());
    }
}
