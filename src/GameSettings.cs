using UnityEngine;

public class GameSettings : MonoBehaviour {
	public static GameSettings instance;

	public SettingsData data;

	void Awake() {
		if (instance == null) { instance = this; } else { Destroy(this); }
	}
}
