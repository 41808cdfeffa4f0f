/*
 * Machine-upgrade data. Per-factory lists are grouped in versioned assets that ABManager selects
 * by VersionKey, and a setup type adds an image, header and upgrade type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GarnoNo.Economy;

[Serializable]
public class FactoryMachineUpgrades
{
    public List<IdleMachineDetails> Details;
}

public class MachineUpgradeABSetup : ScriptableObject
{
    public string VersionKey;
    public List<FactoryMachineUpgrades> MachineUpgradeList;
}

public class MachineUpgradeSetup : UpgradeableItemSetup
{
    [Header("Machine Details")]
    public Sprite Image;
    public string Header;
    public MachineUpgradeTypes Type;
}
