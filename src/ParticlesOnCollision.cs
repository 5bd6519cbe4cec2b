/*
 * Spawns a pooled particle effect where something hits this object, at most one effect at a time
 * per colliding object. Contacts below the trigger limits are ignored. The colliding object stays
 * in a recent list while its effect runs. A coroutine either bursts or plays the effect, waits out
 * its duration, recycles it to the pool and then releases the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObjectPooling;

public class ParticlesOnCollision : MonoBehaviour {

    public CustomParticleSystem particles;
    public string soundEffectOnHit;
    public float yAdjustment;
    public bool lockToMesh;
    public bool emit;

    public Vector3 triggerLimit;

    private List<GameObject> recent;

    private void Awake()
    {
        recent = new List<GameObject>();
    }

    private void OnCollisionEnter(Collision hit)
    {
        // Only the first contact point is used, both for the checks and for placement.
        ContactPoint contact = hit.contacts[0];

        if (contact.point.y < triggerLimit.y)
        {
            return;
        }

        if(contact.point.z < triggerLimit.z)
        {
            return;
        }

        // Blocks repeat effects from the same object until its coroutine removes it.
        if(recent.Contains(hit.gameObject))
        {
            return;
        }

        recent.Add(hit.gameObject);

        // Turns the effect so its up axis points along the contact normal.
        CustomParticleSystem system = particles.Spawn(Vector3.zero, Quaternion.FromToRotation(Vector3.up, contact.normal));

        if (lockToMesh)
        {
            system.transform.position = contact.point;
        }
        else
        {
            system.transform.position = hit.collider.transform.position;
        }
        system.transform.localPosition += new Vector3(0, yAdjustment, 0);

        if (emit)
        {
            // Relative speed is rounded and clamped: 3.4 gives 5, 9.6 gives 10, 22 gives 15.
            StartCoroutine(EmitSystem(system, Mathf.Clamp(Mathf.RoundToInt(hit.relativeVelocity.magnitude), 5,15),hit.gameObject));
        }
        else
        {
            StartCoroutine(PlaySystem(system, hit.gameObject));
        }

        if (!string.IsNullOrEmpty(soundEffectOnHit))
        {
            SoundManager.instance.PlayClipWithRandomPitch(soundEffectOnHit, 0.5f, 1);
        }
    }

    private IEnumerator EmitSystem(CustomParticleSystem system, int emitAmount, GameObject other)
    {
        system.Emit(emitAmount);
        // The wait uses the duration of the ParticleSystem on the spawned root object, not its
        // children.
        yield return new WaitForSeconds(system.GetComponent<ParticleSystem>().duration);
        system.Recycle();
        recent.Remove(other);
    }

    private IEnumerator PlaySystem(CustomParticleSystem system)
    {
        system.Play();
        yield return new WaitForSeconds(system.GetComponent<ParticleSystem>().duration);
        system.Recycle();
    }

    private IEnumerator PlaySystem(CustomParticleSystem system, GameObject other)
    {
        system.Play();
        yield return new WaitForSeconds(system.GetComponent<ParticleSystem>().duration);
        system.Recycle();
        recent.Remove(other);
    }
}
