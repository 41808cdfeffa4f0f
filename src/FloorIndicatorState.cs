/// <summary>
/// Lists the floor indicator states: inactive, active, or notifying the player.
/// </summary>
public enum FloorIndicatorState
{
    Inactive,
    Active,
    Notify
}
