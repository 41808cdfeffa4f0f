/// <summary>
/// Lists the booster kinds: faster work, faster levelling and a machine frenzy.
/// </summary>
public enum BoosterType
{
    WorkFaster,
    LevelFaster,
    MachineFrenzy,
}
