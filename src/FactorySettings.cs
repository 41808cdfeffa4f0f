/// <summary>
/// Serializable pair holding a factory's required player level and its unlock price as a double.
/// </summary>
[System.Serializable]
public struct FactorySettings
{
    public int RequiredLevel;
    public double UnlockPrice;
}
