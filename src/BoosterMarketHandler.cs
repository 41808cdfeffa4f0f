/*
 * Builds the booster market at Start by instantiating one BoosterItem under the content transform
 * for each entry in MarketManager's booster list. While enabled, it listens for the rewarded video
 * close event and then refreshes every card that is active in the hierarchy, so the Ready and
 * Inactive states follow video availability.
 */
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using UnityEngine;

public class  BoosterMarketHandler : MonoSingleton<BoosterMarketHandler>
{
    [SerializeField] private Transform contentTransform;
    [SerializeField] private BoosterItem boosterTemplate;
    private List<BoosterItem> boosterButtons;

    private void Awake()
    {
    }

    private void Start()
    {
        boosterButtons = new List<BoosterItem>();
        var boosterList = MarketManager.Instance.BoosterList;
        for (int i = 0; i < boosterList.List.Count; i++)
        {
            var boosterDetail = boosterList.List.ElementAt(i);
            var boosterButton = Instantiate(boosterTemplate, contentTransform);
            boosterButton.Init(boosterDetail, this);
            boosterButtons.Add(boosterButton);
        }
    }

    private void OnEnable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent += RefreshButtons;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RefreshButtons;
    }

    private void RefreshButtons()
    {
        foreach (var button in boosterButtons)
        {
            // Inactive cards are skipped; each one refreshes itself in its own OnEnable.
            if (button.gameObject.activeInHierarchy)
            {
                button.RefreshUI();
            }
        }
    }
}
