/*
 * Moves a press machine on each physics step. The body slides down toward minPositionBody and back
 * up, and the head follows within its own limits while it is near the top crusher. Going down
 * needs a tap from TapOnMachine or, without one, a speed upgrade or an active MachineFrenzy
 * booster. Going up uses the floor's speed from MarketManager times multiplier. Machine size, also
 * from MarketManager, scales both crushers and sets the body's lowest point. Subclasses override
 * Init, MachineMovement, GetSpeedOfMachine, UpdateMachineSize and GetMachineType.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;

public class MachineMoving : RGMonoBehaviour
{
    [SerializeField] protected GameObject bodyPart;
    [SerializeField] protected GameObject headPart;

    [SerializeField] protected Transform bottomCrasher;
    [SerializeField] protected Transform topCrasher;

    [SerializeField] private GameObject tapTutorial;

    [SerializeField] protected Factory factory;

    public GameObject MachineSplashArea;
    public Transform MachineSplashTransform;

    /// <summary>
    /// Set by TapOnMachine and when the head passes maxPositionHead. Cleared when the body reaches
    /// its lowest point.
    /// </summary>
    public bool IsGoingDown { get; protected set; }

    protected float minPositionBody = -4.5f;
    protected float minPositionHead = -2.21f;
    protected float maxPositionHead = -0.7f;

    private bool willUpdate = true;

    private bool didUpdate = false;

    /// <summary>
    /// Divides the downward speed only, so values above 1 slow the stroke and 1 leaves it
    /// unchanged.
    /// </summary>
    public int MinusFactor = 1;

    private float timer = 0;
    protected float multiplier = 1;
    protected bool pressTap = false;

    // Start is called before the first frame update
    void Start()
    {
        UpdateMachineSize();

        willUpdate = true;
        didUpdate = false;

        Init();
    }

    protected virtual void Init() { }

    private void FixedUpdate()
    {
        MachineMovement();
    }

    protected virtual void MachineMovement()
    {
        float maximumDesctivateDistance = 1.65f;

        float moveValueY = 0;

        if (IsGoingDown)
        {
            if (pressTap)
            {
                // A tapped press goes down at a fixed 17 divided by MinusFactor, doubled, whatever
                // the upgrades.
                moveValueY = -(Time.fixedDeltaTime * ((17f) / MinusFactor) * 2);
            }
            else if (MarketManager.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSpeed, factory.FloorNumber).CurrentLevel > 0 || MarketManager.Instance.IsBoosterActive(BoosterType.MachineFrenzy))
            {
                // Without a tap, only a speed upgrade above level 0 or the MachineFrenzy booster
                // makes the press fall by itself. Otherwise moveValueY stays 0 and the machine
                // holds still.
                moveValueY = -(Time.fixedDeltaTime * ((GetSpeedOfMachine() * multiplier) / MinusFactor) * 2);
            }
        }
        else
        {
            moveValueY = Time.fixedDeltaTime * GetSpeedOfMachine() * multiplier;
        }

        // The head moves only while it is within 1.65 units of the top crusher vertically and
        // already inside its local range.
        if (Mathf.Abs((headPart.transform.position.y - topCrasher.position.y)) < maximumDesctivateDistance)
        {
            if (headPart.transform.localPosition.y >= minPositionHead &&
                    headPart.transform.localPosition.y <= maxPositionHead)
            {
                float temp = (headPart.transform.localPosition.y + moveValueY);

                // Clamping 0.01 inside each end keeps the range check above true on the next step.
                // Reaching the top turns the press downward.
                if (temp < minPositionHead)
                {
                    temp = minPositionHead + 0.01f;
                }
                else if (temp > maxPositionHead)
                {
                    IsGoingDown = true;
                    temp = maxPositionHead - 0.01f;
                }

                headPart.transform.localPosition = new Vector3(0, temp, 0);
            }
        }

        // The body moves by the full amount every step, whether or not the head moved.
        bodyPart.transform.localPosition = new Vector3(0, bodyPart.transform.localPosition.y + moveValueY, 0);

        // Hitting the bottom ends the tap and sends the press back up. The haptic fires only for
        // the active factory.
        if (bodyPart.transform.localPosition.y < (minPositionBody))
        {
            bodyPart.transform.localPosition = new Vector3(0, minPositionBody, 0);

            pressTap = false;
            IsGoingDown = false;

            if (FactoryManager.Instance.ActiveFactory == factory)
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
    }

    protected virtual float GetSpeedOfMachine()
    {
        return MarketManager.Instance.GetMachineSpeed(factory.FloorNumber);
    }

    public virtual void TriggerStay(Collider2D collision)
    {
    }

    public virtual void UpdateMachineSize()
    {
        float machineSize = MarketManager.Instance.GetMachineSize(factory.FloorNumber);

        CalculateSize(machineSize);
    }

    protected void CalculateSize(float machineSize)
    {
        float temp = Mathf.Sqrt(machineSize);

        topCrasher.localScale = Vector3.one * temp;
        bottomCrasher.localScale = Vector3.one * temp;

        AdjustMinPositionBody(machineSize);
    }

    /// <summary>
    /// Larger machines stop higher. Example: size 1 gives -4.5, and size 10 gives -4.5 + (9 / 45) ×
    /// 50 = 5.5.
    /// </summary>
    private void AdjustMinPositionBody(float machineSize)
    {
        float temp = machineSize - 1;

        temp /= 45;

        float tempMinPositionBody = temp * 50f;

        minPositionBody = -4.5f + tempMinPositionBody;
    }

    public virtual MachineType GetMachineType()
    {
        return MachineType.Hard;
    }

    /// <summary>
    /// Starts a tapped downward stroke at once, even if the press was rising.
    /// </summary>
    public void TapOnMachine()
    {
        HideTapTutorial();

        IsGoingDown = true;

        pressTap = true;
    }

    private void OnMultiplierComplete()
    {
        willUpdate = true;
        didUpdate = false;
    }

    public void ShowTutorials()
    {
        // Invoke finds ShowTapTutorial by its name, so that method must keep this name.
        Invoke("ShowTapTutorial", 1.5f);
    }

    public void ShowTapTutorial()
    {
        tapTutorial.SetActive(true);
    }

    public void HideTapTutorial()
    {
        tapTutorial.SetActive(false);
    }
}
