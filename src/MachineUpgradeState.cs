/// <summary>
/// States a machine upgrade can show: available, unaffordable, completed or blocked.
/// </summary>
public enum MachineUpgradeState
{
    Available,
    NotEnoughCurrency,
    Completed,
    UpgradeBlocked
}
