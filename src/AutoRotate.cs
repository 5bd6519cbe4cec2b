using UnityEngine;

public class AutoRotate : MonoBehaviour {

    public Vector3 rotation;

    public Space space = Space.Self;

	// Update is called once per frame
	void Update () {
        // The rotation field is in degrees per second; scaling by deltaTime keeps the spin speed
        // independent of frame rate.
        transform.Rotate(this.rotation * Time.deltaTime, space);
	}
}
