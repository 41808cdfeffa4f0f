/// <summary>
/// Splits machines into two kinds, Soft and Hard, with Soft as the default.
/// </summary>
public enum MachineType
{
    Soft,
    Hard
}
