using UnityEngine;

// The race start sound, played with the countdown.
[System.Serializable]
public class StartSoundHandler : MonoBehaviour
{
	public AudioSource startAudio;

	public virtual void SoundTrigger()
	{
		startAudio.volume = GameManager.user_settings_SoundVolume;
		startAudio.Play();
	}

	public virtual void pauseAudio()
	{
		if (startAudio.isPlaying)
			startAudio.Stop();
	}
}
