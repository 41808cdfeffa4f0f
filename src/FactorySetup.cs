/*
 * Versioned list of factory settings; ABManager picks the asset whose VersionKey matches the
 * active group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FactorySetup : ScriptableObject
{
    public string VersionKey;
    public List<FactorySettings> Factories;
}
