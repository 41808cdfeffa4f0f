/*
 * Shows one machine's upgrade card: its image, header, next level and price. Its state is
 * Completed at the last level, UpgradeBlocked below a required player level, Available when
 * affordable and NotEnoughCurrency otherwise. Only Available leaves the button interactable, and a
 * hold tap raises OnUpgrade. ReInit swaps in new details, behind a flip animation when the card is
 * visible.
 */
using System.Collections;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MachineUpgradeItem : MarketItem
{
    [SerializeField] private Image productImage;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI headerText;
    [ReadOnly, SerializeField] private IdleMachineDetails details;
    [ReadOnly, SerializeField] private MachineUpgradeState state;
    [SerializeField] private ButtonHoldController buttonHold;
    private bool isLocked;
    private int currentBlocker;
    private int currentLimit;

    public IdleMachineDetails Details
    {
        get => details;
        set => details = value;
    }

    public void ReInit(float delay, IdleMachineDetails detailsParam = null)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ReInitRoutine(delay, detailsParam));
        }
        else if (detailsParam != null)
        {
            Init(detailsParam);
        }
    }

    private IEnumerator ReInitRoutine(float delay, IdleMachineDetails detailsParam)
    {
        float timer = 0;
        float animTime = 0.5f;

        yield return new WaitForSeconds(delay);

        // First half (0.25 seconds): scales up to 1.1 and turns to 90 degrees on Y, so the card is
        // edge-on when the data is swapped below.
        while (timer < animTime / 2)
        {
            timer += TimeManager.DeltaTime;

            float t = timer / (animTime / 2);
            var easeT = Ease.EaseInBack(0, 1, t);

            transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * 1.1f, easeT);
            transform.rotation = Quaternion.SlerpUnclamped(Quaternion.identity, Quaternion.Euler(0, 90, 0), easeT);
            yield return null;
        }

        timer = 0;

        if (detailsParam != null)
        {
            Init(detailsParam);
        }

        while (timer < animTime / 2)
        {
            timer += TimeManager.DeltaTime;

            float t = timer / (animTime / 2);
            var easeT = Ease.EaseOutBack(0, 1, t);

            transform.localScale = Vector3.LerpUnclamped(Vector3.one * 1.1f, Vector3.one, easeT);
            transform.rotation = Quaternion.SlerpUnclamped(Quaternion.Euler(0, 90, 0), Quaternion.identity, easeT);
            yield return null;
        }
    }

    /// <summary>
    /// Clearing isLocked makes DetermineState rescan the blockers for the new details; the hold
    /// callback is assigned, not added, so repeated calls don't stack.
    /// </summary>
    public void Init(IdleMachineDetails detailsParam)
    {
        Details = detailsParam;
        isLocked = false;
        UpdateUI();
        buttonHold.OnHoldTap = OnHoldTap;
    }

    public override void UpdateUI()
    {
        priceText.text = Details.GetCurrentPrice().AbbrivateNum();
        productImage.sprite = Details.Setup.Image;
        // Displays CurrentLevel plus one, e.g. CurrentLevel 0 shows "L 1".
        levelText.text = "L " + (Details.CurrentLevel + 1);
        headerText.text = Details.Setup.Header;
        // DetermineState may overwrite the price text with "COMPLETED" or the required level, so
        // it must run after the price is set.
        UpdateState();
    }

    public override void UpdateState()
    {
        state = DetermineState();
        animator.SetInteger("State", (int)state);
        buttonHold.GetComponent<Button>().interactable = state == MachineUpgradeState.Available;
    }

    public MachineUpgradeState DetermineState()
    {
        // Blocker scan: an entry whose BlockObjectLevel equals the next level locks the card. For
        // example, CurrentLevel 4 and an entry with BlockObjectLevel 5 and RequiredUserLevel 8
        // lock the card until the player reaches level 8.
        if (Details.Setup.BlockUpgradeDetails != null && Details.Setup.BlockUpgradeDetails.Count > 0 && !isLocked)
        {
            for (int i = 0; i < Details.Setup.BlockUpgradeDetails.Count; i++)
            {
                if (Details.CurrentLevel + 1 == Details.Setup.BlockUpgradeDetails[i].BlockObjectLevel)
                {
                    isLocked = true;
                    currentBlocker = Details.Setup.BlockUpgradeDetails[i].BlockObjectLevel;
                    currentLimit = Details.Setup.BlockUpgradeDetails[i].RequiredUserLevel;
                    break;
                }
            }
        }

        // Without user data, affordability can't be checked, so the card reports
        // NotEnoughCurrency.
        if (IDUserDataManager.Instance == null)
            return MachineUpgradeState.NotEnoughCurrency;

        var state = MachineUpgradeState.NotEnoughCurrency;
        var canAfford = IDUserDataManager.Instance.Currency >= Details.GetCurrentPrice();

        // Example: MaxLevel 10 completes at CurrentLevel 9.
        if (Details.CurrentLevel >= (Details.Setup.MaxLevel - 1))
        {
            state = MachineUpgradeState.Completed;
            priceText.text = "COMPLETED";
        }
        else if (canAfford)
        {
            state = MachineUpgradeState.Available;
        }
        else
        {
            state = MachineUpgradeState.NotEnoughCurrency;
        }

        // A lock overrides every other state, including Completed, and clears itself once
        // LevelManager reaches the required level.
        if (isLocked)
        {
            if (LevelManager.Instance.CurrentLevel >= currentLimit)
            {
                isLocked = false;
                currentBlocker = 0;
                currentLimit = 0;
            }
            else
            {
                state = MachineUpgradeState.UpgradeBlocked;
                priceText.text = string.Format("REQUIRED LEVEL " + currentLimit);
            }
        }

        return state;
    }

    private void OnHoldTap(bool isFirstTap)
    {
        FlashBackground();
        OnUpgrade?.Invoke(this);
    }

    public override void Init()
    {
        
    }
    public override void CleanUp()
    {
        
    }
}
