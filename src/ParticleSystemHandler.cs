/*
 * Poolable wrapper around a ParticleSystem that activates itself, plays, starts any child extra
 * effects and deactivates once the particles finish. ParticleManager gets it from the pool or uses
 * a shared instance.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemHandler : PoolableObject {

    private ParticleSystem ps;
    private ParticleSystemExtraEffect[] extraEffects;

    private void Awake() {
        ps = GetComponent<ParticleSystem>();
        // The child effects are found once here, so effects added as children after Awake are not
        // played.
        extraEffects = GetComponentsInChildren<ParticleSystemExtraEffect>();
    }

    /// <summary>
    /// Activation comes before the coroutine starts, because a coroutine cannot be started on an
    /// inactive object.
    /// </summary>
    public void Play() {
        gameObject.SetActive(true);
        // StopCoroutine with the name ends an earlier PlayRoutine, so a replay does not deactivate
        // the object when the earlier run ends.
        StopCoroutine("PlayRoutine");
        StartCoroutine("PlayRoutine");

        if (extraEffects != null) {
            foreach (var item in extraEffects) {
                item.Play();
            }
        }
    }

    public void SetColor(Color color) {
        var main = ps.main;
        main.startColor = color;
    }

    private IEnumerator PlayRoutine() {
        ps.Play();
        // The wait begins only after ps.Play, so isPlaying is already true and the wait lasts
        // until all particles are gone.
        yield return new WaitUntil(() => { return !ps.isPlaying; } );
        Deactivate();
    }

    public override void Init() {
        
    }

    public override void CleanUp() {
        
    }
}
