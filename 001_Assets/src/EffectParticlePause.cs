/*
 * Turns off emission on each particle system under the created effect object, if that object is
 * available, and removes itself in the same start call. Particles already emitted keep playing.
 */
using UnityEngine;

public class EffectParticlePause : EffectControlObject
{
    protected override bool OnStart()
    {
        if ((CreatedObject != null) && (CreatedObject.EffectObjectAvailable))
        {
            ParticleSystem[] systems = CreatedObject.EffectObject.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem system in systems)
            {
                ParticleSystem.EmissionModule emission = system.emission;
                emission.enabled = false;
            }
        }
        Destroy(this);

        return true;
    }

    protected override void OnUpdate(float time)
    {
    }
}
