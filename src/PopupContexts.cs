/// <summary>
/// Serializable pair of top and bottom text strings for a popup.
/// </summary>
[System.Serializable]
public class PopupContexts
{
    public string topText;
    public string bottomText;
}
