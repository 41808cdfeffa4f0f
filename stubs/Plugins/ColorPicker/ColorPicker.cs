// Stand-in for the ColorPicker UI plugin used by the developer panel: it keeps the picked colour
// and raises onValueChanged; the host and tests pick a colour through the engine stand-in's
// ISettable (a hex colour, with or without '#').
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}

public class ColorPicker : MonoBehaviour, ISettable
{
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    [SerializeField]
    private Color currentColor = Color.white;

    public Color CurrentColor
    {
        get => currentColor;
        set
        {
            currentColor = value;
            onValueChanged.Invoke(value);
        }
    }

    public void SetValue(string value)
    {
        string hex = value == null ? string.Empty : value.Trim();
        if (!hex.StartsWith("#")) hex = "#" + hex;
        if (ColorUtility.TryParseHtmlString(hex, out Color color))
        {
            CurrentColor = color;
        }
        else
        {
            Debug.LogWarning("ColorPicker: '" + value + "' is not a hex colour");
        }
    }
}
