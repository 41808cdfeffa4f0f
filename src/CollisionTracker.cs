/*
 * Passes every 2D trigger-stay contact on this object to the assigned MachineMoving.
 */
using GarnoNo;
using UnityEngine;

public class CollisionTracker : MonoBehaviour
{
    public MachineMoving MachineMoving;

    private void OnTriggerStay2D(Collider2D collision)
    {
        MachineMoving.TriggerStay(collision);
    }
}
