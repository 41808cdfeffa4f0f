/// <summary>
/// Names the colour channels RGBA plus the hue, saturation and value components for selecting one.
/// </summary>
public enum ColorValues
{
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
}
