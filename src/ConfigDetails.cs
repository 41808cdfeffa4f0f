/// <summary>
/// Plain data holder of keys and flags, with two preset defaults.
/// </summary>
public class ConfigDetails
{
    public string ProductKey;
    public string MachineKey;
    public bool IsFactoriesUnlocked;
    public string FactoryKey = "factory_2a";
    public bool IsGather = true;
}
