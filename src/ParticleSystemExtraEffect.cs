/*
 * Base for extra visual pieces that ParticleSystemHandler finds among its children and starts
 * whenever its particle system plays.
 */
using GarnoNo;
using UnityEngine;

public abstract class ParticleSystemExtraEffect : RGMonoBehaviour {

    public abstract void Play();

}
