/// <summary>
/// Lists the three states a booster can be in: ready, active or inactive.
/// </summary>
public enum BoosterState
{
    Ready,
    Active,
    Inactive,
}
