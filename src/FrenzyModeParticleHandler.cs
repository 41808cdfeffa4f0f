/*
 * Starts or stops every particle system under this object together; calls made before Start has
 * collected them wait until it has.
 */
using GarnoNo;
using System.Collections;
using UnityEngine;

public class FrenzyModeParticleHandler : RGMonoBehaviour
{
    ParticleSystem[] allParticles;

    private void Start()
    {
        allParticles = GetComponentsInChildren<ParticleSystem>();
    }

    public void StartParticles()
    {
        StartCoroutine(StartStopRoutine(true));
    }

    IEnumerator StartStopRoutine(bool willStart)
    {
        yield return new WaitUntil(() => allParticles != null);

        // Stopping only halts emission, child systems included, so particles already alive play
        // out.
        foreach (var item in allParticles)
        {
            if (willStart)
                item.Play();
            else
                item.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }

    public void StopParticles()
    {
        StartCoroutine(StartStopRoutine(false));
    }
}
