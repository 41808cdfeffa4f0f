/*
 * Shared settings asset holding the locked-product material and a final offline-earnings
 * multiplier.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameSettings : ScriptableObject
{
    public Material ProductMatLocked;
    public double OfflineEarningsFinalMultiplier = 0.88f;
}
