/*
 * One tab of a tab bar. A tap reports the tab through OnTabSelected, and Select and Deselect
 * toggle its optional content object and its button, so the active tab cannot be tapped again.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarketTabItem : RGMonoBehaviour
{
    public int Index { get; set; }
    public bool IsActiveTab { get; set; }

    private Button _button;
    protected Button button
    {
        // The Button is looked up on first use and then cached.
        get { return _button ?? (_button = GetComponent<Button>()); }
    }

    [SerializeField] private GameObject content;
    public UnityAction<MarketTabItem> OnTabSelected;

    public void OnButtonTap()
    {
        if (OnTabSelected != null)
        {
            OnTabSelected.Invoke(this);
        }
    }

    public void Select()
    {
        if(content)
        {
            content.SetActive(true);
        }
        IsActiveTab = true;

        button.interactable = false;
    }

    public void Deselect()
    {
        if (content)
        {
            content.SetActive(false);
        }
        IsActiveTab = false;

        button.interactable = true;
    }
}
