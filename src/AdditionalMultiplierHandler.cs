/*
 * Component whose Init takes an amount and has an empty body.
 */
using UnityEngine;
using UnityEngine.Events;
using GarnoNo;

public class AdditionalMultiplierHandler : RGMonoBehaviour
{
    public void Init(double amount)
    {
    }
}
