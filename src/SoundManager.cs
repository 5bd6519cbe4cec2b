using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the SoundEffect whose AudioSource holds the clip of the given name, at the settings' sfx
/// volume.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager instance;

	public SoundEffect[] soundEffects;

	void Awake() {
		if (instance == null) { instance = this; } else { Destroy(this); }
	}

	public void PlayClip(string clipName, bool oneShot) {
		PlayClip(clipName, oneShot, false);
	}

	/// <summary>
	/// A one-shot play overlaps the ones still sounding; varyPitch picks a pitch between 0.9 and 1.1.
	/// </summary>
	public void PlayClip(string clipName, bool oneShot, bool varyPitch) {
		Play(clipName, oneShot, varyPitch ? Random.Range(0.9f, 1.1f) : 1f);
	}

	public void PlayClipWithRandomPitch(string clipName, float minPitch, float maxPitch) {
		Play(clipName, true, Random.Range(minPitch, maxPitch));
	}

	public void PlayClipLoop(string clipName, float seconds) {
		AudioSource source = Play(clipName, false, 1f);
		source.loop = true;
		StartCoroutine(StopLoop(source, seconds));
	}

	IEnumerator StopLoop(AudioSource source, float seconds) {
		yield return new WaitForSeconds(seconds);
		source.loop = false;
		source.Stop();
	}

	AudioSource Play(string clipName, bool oneShot, float pitch) {
		AudioSource source = System.Array.Find(soundEffects, x => x.source.clip.name == clipName).source;
		source.volume = GameSettings.instance.data.SfxVolume / 100f;
		source.pitch = pitch;
		if (oneShot) { source.PlayOneShot(source.clip); } else { source.Play(); }
		return source;
	}
}
