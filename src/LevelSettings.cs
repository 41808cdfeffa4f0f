/*
 * Asset with the level cap and the base and multiplier values for level experience.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelSettings : ScriptableObject
{
    public int MaximumLevel = 500;
    [Header("Level Exp Value Settings")]
    public double LevelExpMultiplier = 1.2f;
    public ulong LevelBaseExp = 100;
}
