/*
 * Keeps one persistent loading overlay that static callers show or hide. The first call spawns it
 * from the Loader resource prefab, relying on Awake running during Instantiate to set Instance and
 * keep the object across scene loads. Every static overload funnels into _SetDisplay, which either
 * switches the panel at once or fades it over about one real-time second, then runs the optional
 * callback.
 */
using System;

using System.Collections;

using UnityEngine;

using UnityEngine.UI;

[Serializable]
public class Loader : MonoBehaviour
{
	[NonSerialized]
	private static Loader Instance;
	public Image loadingImage;
	public Sprite generalLoadingImg;
	public CanvasGroup loadingPanel;
	private static void SpawnLoader()
	{
		UnityEngine.Object.Instantiate( (GameObject)(Resources.Load("Loader", typeof(GameObject))) );
	}

	public static bool IsSpawned()
	{
		return Instance != null;
	}

	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		Instance = this;
	}

	public static void SetDisplay( bool show ,  bool fade )
	{
		if ( Instance == null )
		{
			SpawnLoader();
		}
		Instance._SetDisplay( show , fade , null , null );
	}

	public static void SetDisplayFade( bool show ,  Action callback )
	{
		if ( Instance == null )
		{
			SpawnLoader();
		}
		Instance._SetDisplay( show , true , null , callback );
	}

	public static void SetDisplay( bool show ,  bool fade ,  Sprite img ,  Action callback )
	{
		if ( Instance == null )
		{
			SpawnLoader();
		}
		Instance._SetDisplay( show , fade , img , callback );
	}

	public static void SetDisplay( bool show ,  bool fade ,  string imgName ,  Action callback )
	{
		if ( Instance == null )
		{
			SpawnLoader();
		}
		// Loads the sprite by name from Resources/TrackArt; if none is found the result is null
		// and the general loading image is used.
		Instance._SetDisplay( show , fade , (Sprite)(Resources.Load( "TrackArt/" + imgName , typeof( Sprite ) )) , callback );
	}

	private void _SetDisplay( bool show ,  bool fade ,  Sprite img ,  Action callback )
	{
		if ( show )
		{
			// Only showing changes the sprite, so a hide keeps the current image while it fades
			// out.
			if ( img != null )
			{
				loadingImage.sprite = img;
			}
			else
			{
				loadingImage.sprite = generalLoadingImg;
			}
		}
		if ( !( fade ) )
		{
			// Without a fade, alpha and active state snap and the callback runs immediately.
			loadingPanel.alpha = (float)((!( show )) ? ( 0 ) : ( 1 ));
			loadingPanel.gameObject.SetActive( show );
			if ( callback != null )
			{
				callback();
			}
		}
		else
		{
			StartCoroutine( FadeLoadingScreen( show , callback ) );
		}
	}

	/// <summary>
	/// Uses real time, so the fade still progresses when the game's time scale is zero. Alpha
	/// tracks elapsed seconds, so the loop ends after about one second.
	/// </summary>
	private IEnumerator FadeLoadingScreen( bool show ,  Action callback )
	{
		var startTime = Time.realtimeSinceStartup;
		var lerp = 0f;
		if ( show )
		{
			loadingPanel.gameObject.SetActive( true );
		}
		while ( lerp < 1 )
		{
			lerp = Time.realtimeSinceStartup - startTime;
			loadingPanel.alpha = (float)((!( show )) ? ( 1 - lerp ) : ( lerp ));
			yield return null;
		}
		if ( !( show ) )
		{
			loadingPanel.gameObject.SetActive( false );
		}
		if ( callback != null )
		{
			callback();
		}
		yield break;
	}
}
