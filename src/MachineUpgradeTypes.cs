/// <summary>
/// Lists what an upgrade can improve, from machine size and speed to levelling up.
/// </summary>
public enum MachineUpgradeTypes
{
    MachineSize,
    MachineSpeed,
    LineSpeed,
    Production,
    SpeedUpDuration,
    BonusFrequency,
    LevelUp,
    SoftMachineSpeed
}
