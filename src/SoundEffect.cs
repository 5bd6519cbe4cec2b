/*
 * Caches the required AudioSource in the internal source field on Awake.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffect : MonoBehaviour {
  internal AudioSource source;

  private void Awake() {
    source = GetComponent<AudioSource>();
  }
}
