/*
 * Wraps player settings stored in PlayerPrefs; every property access reads or writes PlayerPrefs
 * directly rather than a field.
 */
using UnityEngine;

[System.Serializable]
public class SettingsData {
  public float MusicVolume {
    get {
      // Volumes default to 100 when nothing has been saved.
      return PlayerPrefs.GetFloat("musicVolume", 100);
    }

    set {
      PlayerPrefs.SetFloat("musicVolume", value);
    }
  }

  public float SfxVolume {
    get {
      return PlayerPrefs.GetFloat("sfxVolume", 100);
    }
    set {
      PlayerPrefs.SetFloat("sfxVolume", value);
    }
  }

  public bool Vibration {
    get {
      // Booleans are stored as 1 or 0 and default to on; any saved value other than 1 reads as
      // false.
      return PlayerPrefs.GetInt("vibration", 1) == 1;
    }

    set {
      if(value) {
        PlayerPrefs.SetInt("vibration", 1);
      } else {
        PlayerPrefs.SetInt("vibration", 0);
      }
    }
  }

  public bool Notifications {
    get {
      return PlayerPrefs.GetInt("notifications", 1) == 1;
    }

    set {
      if(value) {
        PlayerPrefs.SetInt("notifications", 1);
      } else {
        PlayerPrefs.SetInt("notifications", 0);
      }
    }
  }
}
