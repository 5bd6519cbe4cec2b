/*
 * Keeps one named particle system from a list as current and plays, stops or bursts it, announcing
 * each burst through a static event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemController : MonoBehaviour {

    public List<ParticleSystem> systems;
    private ParticleSystem currentParticleSystem;

    public static event System.EventHandler EmittedParticles = (a, b) => { };

    public void SetCurrentSystem(string name)
    {
        for (int i = 0; i < systems.Count; i++)
        {
            // There is no break, so with duplicate names the last match wins; an unknown name
            // keeps the previous choice.
            if (systems[i].name == name)
            {
                currentParticleSystem = systems[i];
            }
        }
    }

    public void Emit(int count)
    {
        // Raised before emitting, with the system as sender and null args.
        EmittedParticles(currentParticleSystem, null);
        currentParticleSystem.Emit(count);
    }

    public void StartPlayingCurrentSystem()
    {
        currentParticleSystem.Play();
    }

    public void StopPlayingCurrentSystem()
    {
        currentParticleSystem.Stop();
        currentParticleSystem.Clear();
    }
}
