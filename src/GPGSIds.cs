/// <summary>
/// Holds a leaderboard identifier as a compile-time string constant that other code can reference
/// by name.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_press_inc_leaders = "YOUR_LEADERBOARD_ID";
}
