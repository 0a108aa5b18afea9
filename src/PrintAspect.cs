/*
 * Keeps its object across scene loads and logs the aspect ratio and resolution as an error every
 * frame.
 */
using System;
using UnityEngine;

[Serializable]
public class PrintAspect : MonoBehaviour
{
    public virtual void Start()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    public virtual void Update()
    {
        Debug.LogError((Screen.width * 1f / Screen.height) + " | " + Screen.width + "x" + Screen.height);
    }
}
