using UnityEngine;


[System.Serializable]
public class PlaySoundOnTriggerEntry : MonoBehaviour {
	
	public AudioClip soundToPlay;
	public AudioSource sourceToPlayFrom;
	
	public bool varyPitch = false;
	private float pitchDeviation = 0.2f;
	
	public void Awake() {
		
		// With no source assigned, the component's own AudioSource is used and given the clip;
		// with neither, the clip is played at this point on entry.
		if (sourceToPlayFrom == null)
			sourceToPlayFrom = GetComponent<AudioSource>();
		
		if (sourceToPlayFrom != null)
			sourceToPlayFrom.clip = soundToPlay;
	}
	
	public void OnTriggerEnter(Collider other){
		
		
		if (sourceToPlayFrom != null)
			sourceToPlayFrom.volume = GameManager.user_settings_SoundVolume;
		
		// Pitch is drawn between 0.8 and 1.2.
		if (varyPitch && sourceToPlayFrom != null)
			sourceToPlayFrom.pitch = Random.Range(1-pitchDeviation,1+pitchDeviation);
		
		if (sourceToPlayFrom != null)
			sourceToPlayFrom.Play();
		else
			AudioSource.PlayClipAtPoint(soundToPlay,transform.position);
		
		
		
	}
	
}
