/*
 * Shakes a camera by moving it to random offsets around a rest position each frame for a set time,
 * then returns it there. ShakeCamera starts the coroutine, and the rest position is read from the
 * main camera in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour {
  public static CameraShake instance;
  Vector3 originalCamPos;

  void Awake() {
    if(instance == null) {
      instance = this;
    } else {
      Destroy(this);
    }

    originalCamPos = Camera.main.transform.position;
  }

  public void ShakeCamera(float cameraShakeDuration, float cameraShakeForce, Camera cameraToShake, bool verticalShakeOnly = false) {
    StartCoroutine(ShakeCameraRoutine(cameraShakeDuration, cameraShakeForce, cameraToShake, verticalShakeOnly));
  }

  IEnumerator ShakeCameraRoutine(float duration, float force, Camera cameraToShake, bool verticalShakeOnly) {
    float elapsed = 0.0f;
    // Force 50 gives offsets of up to 0.5 units on each shaken axis.
    float magnitude = force / 100.0f;

    while(elapsed < duration) {
      elapsed += Time.deltaTime;

      float percentComplete = elapsed / duration;
      // The shake stays at full strength for the first 75% of the duration, then fades linearly;
      // at 0.875 complete, 4*0.875-3 = 0.5, so damper is 0.5.
      float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

      float x = 0;

      if(!verticalShakeOnly) {
        x = Random.value * 2.0f - 1.0f;
        x *= magnitude * damper;
      }

      float y = 0;
      y = Random.value * 2.0f - 1.0f;
      y *= magnitude * damper;

      cameraToShake.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
      yield return null;
    }

    cameraToShake.transform.position = originalCamPos;
  }
}
