/*
 * Keeps one tab of the assigned list selected. Each tab's tap reaches OnTabSelected, which
 * deselects the previous tab and selects the new one, and Start selects the first tab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TabsHandler : MonoBehaviour
{
    [SerializeField] private List<MarketTabItem> marketTabs;
    MarketTabItem lastSelectedTab;

    void Start()
    {
        foreach (var marketTabItem in marketTabs)
        {
            marketTabItem.OnTabSelected += OnTabSelected;
        }

        // First throws if marketTabs is empty.
        OnTabSelected(marketTabs.First());
    }

    private void OnTabSelected(MarketTabItem item)
    {
        if (lastSelectedTab)
        {
            lastSelectedTab.Deselect();
        }

        item.Select();
        lastSelectedTab = item;
    }

    void Update()
    {

    }
}
