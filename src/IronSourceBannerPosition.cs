/// <summary>
/// Banner placement values with explicit codes: TOP is 1, BOTTOM is 2.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
