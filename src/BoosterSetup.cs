/*
 * Asset describing one booster: its icon, save key, added time value, description and BoosterType.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class BoosterSetup : ScriptableObject
{
    [Header("Booster Details")]
    public Sprite Image;
    public string SaveKey;
    public int TimeAdd;
    public string Description;
    public BoosterType Type;
}
