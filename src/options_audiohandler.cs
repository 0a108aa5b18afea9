/*
 * Sets up one AudioSource by role: music, menu ambience or other sound. Awake fills a missing clip
 * from PackedManager and adds a separate crash player for cars; Start scales volume from
 * PlayerPrefs, starts playback and enables or disables the main camera's audio per the saved
 * setting. Later volume changes arrive through changeVolume and changeMusicVolume, crash sounds
 * need wakeUpPlayer first, and playWinMusic fades out then swaps to the win clip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class options_audiohandler : MonoBehaviour {
	public bool isMusic = false;
	public bool isCar = false;
	public bool isMenuAmbience = false;
	
	public AudioClip[] crashSound;
	private bool isPlayerCar = false;
	public float collisionThreshold = 2f;
	
	private AudioSource audioSource;
	
	public AudioClip winMusic;
	
	private float originalVolume;
	private AudioSource crashAudioPlayer;
	
	public bool randomlyTriggers = false;
	public Vector2 randomTime = new Vector2( 1 , 5 );
	
	public void Awake (){
		// Runs in Awake so the clip is in place before Start plays it.
		AssignMusicFromCache();
		
		Camera.main.GetComponent<AudioSource>().enabled = true;
		Camera.main.GetComponent<AudioSource>().playOnAwake = true;
		
		if( isCar ){
			// A separate source lets crash sounds play without replacing the main clip.
			crashAudioPlayer = (AudioSource)this.gameObject.AddComponent( typeof( AudioSource ) );
			crashAudioPlayer.loop = false;
		}
	}
	
	public virtual void  AssignMusicFromCache (){
		if( isMusic ){
			// Music is keyed by the loaded scene name; ambience only by children of
			// Audio_Ambience, keyed by object name; a clip already set is kept.
			if( this.GetComponent<AudioSource>().clip == null )
				((AudioSource)this.gameObject.GetComponent(typeof(AudioSource))).clip = PackedManager.LoadAudio( PackedManager.bundleGroups.music, Application.loadedLevelName );
		}
		else if( !isMusic && this.transform.parent != null && this.transform.parent.name == "Audio_Ambience" && this.GetComponent<AudioSource>().clip == null){
			((AudioSource)this.gameObject.GetComponent(typeof(AudioSource))).clip = PackedManager.LoadAudio( PackedManager.bundleGroups.ambience, this.gameObject.name );
		}
	}
	
	public void  Start (){
		// The authored volume is the base that settings scale: 0.8 with soundVolume 0.5 gives 0.4.
		originalVolume = this.GetComponent<AudioSource>().volume;
		audioSource = this.GetComponent<AudioSource>();
		
		if( isMenuAmbience ) 
			this.GetComponent<AudioSource>().volume = originalVolume * PlayerPrefs.GetFloat( "soundVolume" );	
		else if( isMusic ){
			print( "The saved volume is " + PlayerPrefs.GetFloat( "musicVolume" ) );
			// Music takes musicVolume directly; a missing key reads as 0, which leaves the music
			// stopped.
			this.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat( "musicVolume" );
			
			if( this.GetComponent<AudioSource>().volume != 0 )
				this.GetComponent<AudioSource>().Play();
		}		
		else{
			this.GetComponent<AudioSource>().volume = originalVolume * PlayerPrefs.GetFloat( "soundVolume" );
			
			if( !randomlyTriggers )
				this.GetComponent<AudioSource>().Play();
		}
		
		// Defaults to 1, so camera audio stays on until the setting is saved as 0.
		if( PlayerPrefs.GetInt( "user_settings_AudioOnNew" , 1 ) == 0 ){
			Camera.main.GetComponent<AudioSource>().playOnAwake = false;
			Camera.main.GetComponent<AudioSource>().enabled = false;
		}
		else
			Camera.main.GetComponent<AudioSource>().enabled = true;
		
		if( randomlyTriggers ) StartCoroutine( TriggerRandomly() );
	}
	
	public virtual IEnumerator TriggerRandomly (){
		while (true) {
			this.GetComponent<AudioSource>().Play();
			
			// Waits a random span between randomTime.x and randomTime.y seconds, 1 to 5 by
			// default, repeating until the coroutine stops.
			yield return new WaitForSeconds( Random.Range( randomTime.x , randomTime.y ) );
		}
	}
	
	public virtual void  changeVolume (){
		if( !isMusic )
			this.GetComponent<AudioSource>().volume = originalVolume * GameManager.user_settings_SoundVolume;
		
		print( string.Empty + this.gameObject.name + " recieved Change Volume Command! Volume set to " + this.GetComponent<AudioSource>().volume );
	}
	
	public virtual void  changeMusicVolume ( float vol  ){
		if( isMusic )
			this.GetComponent<AudioSource>().volume = vol;
		if( isMusic && vol != 0 && !this.GetComponent<AudioSource>().isPlaying )
			this.GetComponent<AudioSource>().Play();
	}
	
	public virtual void  wakeUpPlayer (){
		isPlayerCar = true;
		print( "I have been identified as the player car from teh Gamelogic script." );
	}
	
	public void  OnCollisionEnter ( Collision collision  ){
		if( isPlayerCar )
			if( collision.relativeVelocity.magnitude > collisionThreshold ){
				// Needs isCar for crashAudioPlayer and at least one clip; the integer Range
				// excludes its upper bound, so every index is valid.
				crashAudioPlayer.clip = crashSound[ Random.Range( 0 , crashSound.Length ) ];
				crashAudioPlayer.time = 0;
				crashAudioPlayer.volume = GameManager.user_settings_SoundVolume;
				crashAudioPlayer.Play();
			}
	}
	
	public virtual IEnumerator playWinMusic (){
		// Lowers volume by 0.01 per frame until below 0.02, about 99 frames from 1.0.
		while (this.GetComponent<AudioSource>().volume >= 0.02f) {
			this.GetComponent<AudioSource>().volume -= 0.01f;
			yield return null;
		}
		
		this.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat( "musicVolume" );
		this.GetComponent<AudioSource>().clip = winMusic;
		
		if( this.GetComponent<AudioSource>().volume != 0 )
			this.GetComponent<AudioSource>().Play();
	}
}
