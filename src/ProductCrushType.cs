/// <summary>
/// Tells whether a product crush is regular or timed; Regular is the default zero value.
/// </summary>
public enum ProductCrushType
{
    Regular,
    Timed,
}
