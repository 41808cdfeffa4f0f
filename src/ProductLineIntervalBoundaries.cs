/// <summary>
/// Serializable min/max float pair bounding an interval for a product line, editable in the Unity
/// inspector.
/// </summary>
[System.Serializable]
public struct ProductLineIntervalBoundaries
{
    public float min;
    public float max;
}
