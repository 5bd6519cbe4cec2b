/*
 * Holds the SettingsData that the setters update; SoundManager reads SfxVolume from it and divides
 * it by 100.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
	public static GameSettings instance;

	public SettingsData data;

	void Awake() {
		if (instance == null) { instance = this; } else { Destroy(this); }
	}

	public void SetSfxVolume(float volume) { data.SfxVolume = volume; }

	public void SetVibration(bool on) { data.Vibration = on; }
}
