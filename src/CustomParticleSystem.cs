/*
 * Drives every ParticleSystem on this object and its children as one unit; the list is collected
 * once in Awake. It offers play, timed play, stop, and burst emission with an optional
 * particle-count cap and delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomParticleSystem : MonoBehaviour {

    private ParticleSystem[] particleSystems;

    //A limit for emitting coming from a single emitter
    public int limitParticles;

    private void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    public void Play()
    {
        // Stopping first restarts systems that are already playing.
        Stop();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    public void PlayForSeconds(float seconds)
    {
        StartCoroutine(PlayForSecondsRoutine(seconds));
    }

    IEnumerator PlayForSecondsRoutine(float seconds)
    {
        // Each call runs its own coroutine, so an earlier coroutine's Stop can end a play that
        // started later.
        Play();
        yield return new WaitForSeconds(seconds);
        Stop();
    }

    public void Stop()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }

    public void Emit(int amount)
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            // A limit of 0 or less turns the check off. The break ends the whole loop: with a
            // limit of 50 and a first system holding 60 particles, no system emits.
            if(limitParticles>0)
            {
                if(particleSystems[i].particleCount > limitParticles)
                {
                    break;
                }
            }
            particleSystems[i].Emit(amount);
        }
    }

    public void EmitWithDelay(int amount, float delay)
    {
        StartCoroutine(EmitWithDelayRoutine(amount, delay));
    }

    IEnumerator EmitWithDelayRoutine(int amount, float delay)
    {
        yield return new WaitForSeconds(delay);
        Emit(amount);
    }
}
