/*
 * Initializes each listed booster icon once in Start, then refreshes all of them every frame, so
 * Initialize always precedes UpdateIcon.
 */
using GarnoNo;
using System.Collections.Generic;
using UnityEngine;

public class BoosterIcons : RGMonoBehaviour
{
    [SerializeField] private List<BoosterIconHandler> icons;

    private void Start()
    {
        foreach (var icon in icons)
        {
            icon.Initialize();
        }
    }

    private void Update()
    {
        foreach (var icon in icons)
        {
           icon.UpdateIcon(); 
        }
    }
}
