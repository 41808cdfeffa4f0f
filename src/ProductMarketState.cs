/// <summary>
/// Market states for a product, including locked, locked-and-hidden, unaffordable, completed and
/// blocked variants.
/// </summary>
public enum ProductMarketState
{
    Available,
    Locked,
    Unlocked,
    NotEnoughCurrency,
    Completed,
    UpgradeBlocked,
    LockedHidden,
}
