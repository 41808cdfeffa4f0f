/*
 * Extra effect that clears and re-enables a trail, then turns this transform from 0 to 180 degrees
 * around Z over 0.4 seconds, so the trail draws a half-circle arc before emission stops.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainbowParticleExtraEffect : ParticleSystemExtraEffect {

    [SerializeField]
    private TrailRenderer trail;

    public override void Play() {
        StartCoroutine(EffectRoutine());
    }

    private IEnumerator EffectRoutine() {

        var timer = 0f;
        var animTime = 0.4f;

        // The trail is cleared and the rotation reset before emission starts, so no segment joins
        // the end of the last arc to the new one.
        trail.Clear();
        transform.localRotation = Quaternion.identity;
        trail.emitting = true;
        
        // The routine waits one frame at the reset rotation before turning starts.
        yield return null;

        while (timer < animTime) {
            timer += TimeManager.DeltaTime;
            var t = timer / animTime;
            // Lerp clamps t, so the last frame stops at exactly 180 degrees even if the timer goes
            // past 0.4.
            var angle = Mathf.Lerp(0f, 180f, t);
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            yield return null;
        }

        trail.emitting = false;
    }
}
