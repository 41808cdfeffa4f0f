/*
 * Loading popup that spins its icon about the z axis by 180 times TimeManager.DeltaTime each
 * frame.
 */
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.UI;

public class PopupLoading : PopupBase
{
    [SerializeField] private Image icon = default;

    private void Start()
    {
        
    }
    private void Update()
    {
        icon.transform.Rotate(0, 0, 180 * GarnoNo.TimeManager.DeltaTime);
    }

}
