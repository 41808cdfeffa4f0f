/*
 * Replaces the base machine's sliding press with a hammer that swings about the z axis. A
 * parameter t goes from 1 (raised, -35 degrees) to 0 (struck, 2 degrees). It falls on a tap, or on
 * its own with a speed upgrade or the MachineFrenzy booster, and rises otherwise. Each step is
 * scaled by fixedDeltaTime, machine speed and speedMultiplier.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;

public class MachineHammerMoving : MachineMoving
{
    [SerializeField] private Transform hammerRoot;

    private float minimumRotation = 2;
    private float maximumRotation = -35;
    private float t = 1;

    private float speedMultiplier = 0.26f;

    protected override void Init()
    {
        t = 1;

        IsGoingDown = true;

        hammerRoot.rotation = Quaternion.Euler(0, 0, maximumRotation);
    }

    protected override void MachineMovement()
    {
        if (IsGoingDown)
        {
            if (pressTap)
            {
                // A tap drives the swing at a fixed 15 divided by MinusFactor, doubled. Without a
                // tap, an upgrade or the booster, t does not change while going down.
                t += -(Time.fixedDeltaTime * ((15f) / MinusFactor) * 2) * speedMultiplier;
            }
            else if (MarketManager.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSpeed, factory.FloorNumber).CurrentLevel > 0 || MarketManager.Instance.IsBoosterActive(BoosterType.MachineFrenzy))
            {
                t += -(Time.fixedDeltaTime * ((GetSpeedOfMachine()) / MinusFactor) * 2) * speedMultiplier;
            }
        }
        else
        {
            t += Time.fixedDeltaTime * (GetSpeedOfMachine()) * speedMultiplier;
        }

        // Reaching the bottom ends the tap and reverses direction. The light haptic fires only for
        // the active factory's machine.
        if (t < 0)
        {
            pressTap = false;
            IsGoingDown = false;

            t = 0;

            if (FactoryManager.Instance.ActiveFactory == factory)
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
        else if (t > 1)
        {
            IsGoingDown = true;
            t = 1;
        }

        float rotationAmount = Mathf.Lerp(minimumRotation, maximumRotation, t);

        hammerRoot.rotation = Quaternion.Euler(0, 0, rotationAmount);
    }

    public override void UpdateMachineSize()
    {
        float machineSize = MarketManager.Instance.GetMachineSize(factory.FloorNumber);

        // Only bottomCrasher is scaled, by the square root of the size. minPositionBody is left
        // alone because this movement never reads it.
        float temp = Mathf.Sqrt(machineSize);

        bottomCrasher.localScale = Vector3.one * temp;
    }
}
