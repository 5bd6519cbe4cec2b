/*
 * Every frame, shows meshToDisable only while this object's y is within ±5 and its x is at most 0.
 */
using UnityEngine;

public class UIMesh : MonoBehaviour {

	public GameObject meshToDisable;

	void Update () {
		if (transform.position.y > 5.0f || transform.position.y < -5.0f || transform.position.x > 0.0f) {
			meshToDisable.SetActive(false);
		} else {
			meshToDisable.SetActive(true);
		}
	}
}
