/*
 * Market button for one product. Init binds it to an IdleProductDetails, works out any level
 * block, and fills its texts, image and progression bar. DetermineState turns the level, currency
 * and player level into a ProductMarketState, which drives the animator, button interactivity and
 * price text. ReInit and Appear swap or show content with a flip (scale to 1.1 and turn 90° on Y,
 * then back) or apply it at once; with null details the card is left turned away and marked
 * inactive. A hold tap flashes the background and raises OnUpgrade or OnPurchase for the handler.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Economy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProductItem : MarketItem
{
    [SerializeField] private Image productImage;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI valueText;

    [SerializeField] private ButtonHoldController buttonHold;
    [SerializeField] private ProductProgressionController progressionController;

    [ReadOnly][SerializeField] IdleProductDetails details;
    public IdleProductDetails Details { get { return details; } set { details = value; } }

    [ReadOnly] [SerializeField] private ProductMarketState state;
    /// <summary>
    /// Set false by RemoveSelf. MarketHandler reads it to choose between ReInit and Appear.
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// Set by DetermineLockState when the next level has a block. currentLimit is the player level
    /// needed to pass that block.
    /// </summary>
    bool isLocked = false;
    int currentBlocker;
    int currentLimit;

    /// <summary>
    /// Prevents UpdateUI from being subscribed to LevelManager.OnLevelUp more than once between
    /// CleanUp calls.
    /// </summary>
    bool isListeningLevelUp;

    #region API

    public void ReInit(float delay, bool isInstant, IdleProductDetails detailsParam = null)
    {
        // Coroutines only run on an active object, so an inactive item or an instant request
        // applies the change at once.
        if (gameObject.activeInHierarchy && !isInstant)
        {
            StartCoroutine(ReInitRoutine(delay, detailsParam));
        }
        else
        {
            if (detailsParam == null)
            {
                // No product for this slot, so the card is hidden.
                RemoveSelf();
            }
            else
            {
                progressionController.Clear();
                transform.localScale = Vector3.one;
                transform.rotation = Quaternion.identity;
                Init(detailsParam);
            }
        }
    }

    IEnumerator ReInitRoutine(float delay, IdleProductDetails detailsParam)
    {
        var timer = 0.0f;
        var animTime = 0.5f;

        // The delay staggers the cards. In the first half, over 0.25 s, the card grows to 1.1 and
        // turns to 90° on Y with EaseInBack, ending edge-on so the content swap is not seen.
        // Example: delay 0.2 starts the turn at 0.2 s, swaps at about 0.45 s and finishes near 0.7
        // s.
        yield return new WaitForSeconds(delay);
        while (timer < animTime / 2.0f)
        {
            timer += TimeManager.DeltaTime;
            var t = timer / (animTime / 2.0f);
            var easeT = Ease.EaseInBack(0.0f, 1.0f, t);
            transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * 1.1f, easeT);
            transform.rotation = Quaternion.SlerpUnclamped(
                Quaternion.identity, Quaternion.Euler(0.0f, 90.0f, 0.0f), easeT);
            yield return null;
        }

        progressionController.Clear();
        timer = 0.0f;

        if (detailsParam != null)
        {
            Init(detailsParam);

            while (timer < animTime / 2.0f)
            {
                timer += TimeManager.DeltaTime;
                var t = timer / (animTime / 2.0f);
                var easeT = Ease.EaseOutBack(0.0f, 1.0f, t);
                transform.localScale = Vector3.LerpUnclamped(
                    Vector3.one * 1.1f, Vector3.one, easeT);
                transform.rotation = Quaternion.SlerpUnclamped(
                    Quaternion.Euler(0.0f, 90.0f, 0.0f), Quaternion.identity, easeT);
                yield return null;
            }

            // The last frame can push t past 1, so the pose is snapped to its exact end values.
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.identity;
        }
        else
        {
            // No new product: the card holds the turned-away pose, waits 0.5 s, then is marked
            // inactive.
            transform.localScale = Vector3.one * 1.1f;
            transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);

            yield return new WaitForSeconds(0.5f);
            RemoveSelf();
        }
    }

    #endregion

    public void Appear(float delay, bool isInstant, IdleProductDetails detailsParam)
    {
        if (gameObject.activeInHierarchy && !isInstant)
        {
            StartCoroutine(AppearRoutine(delay, detailsParam));
        }
        else
        {
            if (detailsParam == null)
            {
                RemoveSelf();
            }
            else
            {
                transform.localScale = Vector3.one;
                transform.rotation = Quaternion.identity;
                Init(detailsParam);
            }
        }
    }

    #region Internal implementations
    void RemoveSelf()
    {
        // The object stays active and parented. The card is only parked edge-on with IsActive
        // cleared, so a later floor change can bring it back through Appear.
        transform.localScale = Vector3.one * 1.1f;
        transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        IsActive = false;
    }

    IEnumerator AppearRoutine(float delay, IdleProductDetails detailsParam)
    {
        var timer = 0.0f;
        var animTime = 0.5f;

        // The card goes hidden at once, waits half the animation time plus the stagger (0.25 +
        // delay), binds the details, then turns into view.
        transform.localScale = Vector3.one * 1.1f;
        transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        yield return new WaitForSeconds(animTime / 2.0f + delay);

        if (detailsParam != null)
        {
            Init(detailsParam);
        }

        while (timer < animTime / 2.0f)
        {
            timer += TimeManager.DeltaTime;
            var t = timer / (animTime / 2.0f);
            var easeT = Ease.EaseOutBack(0.0f, 1.0f, t);
            transform.localScale = Vector3.LerpUnclamped(
                Vector3.one * 1.1f, Vector3.one, easeT);
            transform.rotation = Quaternion.SlerpUnclamped(
                Quaternion.Euler(0.0f, 90.0f, 0.0f), Quaternion.identity, easeT);
            yield return null;
        }

        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
    }

    public void Init(IdleProductDetails detailsParam)
    {
        // Init runs again on every ReInit or Appear, so the subscription is made only on the first
        // Init after spawn or CleanUp.
        if (!isListeningLevelUp)
        {
            isListeningLevelUp = true;
            LevelManager.Instance.OnLevelUp += UpdateUI;
        }

        IsActive = true;
        Details = detailsParam;

        // if we don't have enough upgrade levels turn off progression bar
        if (Details.Setup.PowerMultiplierLevels.Count == 0)
        {
            progressionController.TurnOff();
        }
        progressionController.Setup(detailsParam);

        // DetermineState reads the lock fields, so the lock state must be set before UpdateUI.
        DetermineLockState();
        UpdateUI();

        // This uses assignment, not +=, so repeated Init calls leave a single tap handler.
        buttonHold.OnHoldTap = OnHoldTap;
    }

    private void DetermineLockState()
    {
        // Looks for a block on the next level, CurrentLevel + 1. Example: at level 4, a block with
        // BlockObjectLevel 5 and RequiredUserLevel 12 locks upgrades until the player reaches
        // level 12. An unbought product (-1) checks level 0.
        var blockUpgradeItem = Details.Setup.BlockUpgradeDetails.FirstOrDefault(
            o => o.BlockObjectLevel == Details.CurrentLevel + 1);

        if (blockUpgradeItem != null)
        {
            isLocked = true;
            currentBlocker = blockUpgradeItem.BlockObjectLevel;
            currentLimit = blockUpgradeItem.RequiredUserLevel;
        }
        else
        {
            isLocked = false;
            currentBlocker = currentLimit = 0;
        }
    }

    public override void UpdateUI()
    {
        // Price text is written before UpdateState, because DetermineState may overwrite it with
        // COMPLETED or the required level.
        valueText.text = $"+{Details.GetCurrentPower().AbbrivateNum()} $";
        priceText.text = Details.GetCurrentPrice().AbbrivateNum();

        if (Details.CurrentLevel == -1)
        {
            levelText.text = "-";
        }
        else
        {
            // CurrentLevel is zero-based but shown from 1, so level 0 displays Lvl 1.
            levelText.text = "Lvl " + (Details.CurrentLevel + 1);
        }
        UpdateState();
        progressionController.UpdateUI(Details);

        var index = 0;
        // With a single sprite, index 0 is used. Otherwise the target multiplier index picks the
        // sprite, and that index must lie within SpriteDetails.
        if (Details.Setup.ObjectDetail.SpriteDetails.Count > 1)
        {
            index = Details.GetTargetPowerMultiplierIndex();
        }

        var targetSpriteDetail = Details.Setup.ObjectDetail.SpriteDetails.ElementAt(index);
        productImage.sprite = targetSpriteDetail.MarketItemImage;
    }

    public override void UpdateState()
    {
        state = DetermineState();
        animator.SetInteger("State", (int)state);
        // Only Available and Unlocked, the two affordable states, leave the button usable.
        buttonHold.GetComponent<Button>().interactable = state == ProductMarketState.Available || state == ProductMarketState.Unlocked;
    }

    public ProductMarketState DetermineState()
    {
        // Without user data there is no currency to compare against, so the item reports Locked.
        if (IDUserDataManager.Instance == null)
        {
            return ProductMarketState.Locked;
        }

        ProductMarketState localState;
        var canAfford = IDUserDataManager.Instance.Currency >= Details.GetCurrentPrice();

        // completed before checking is locked or enough money
        if (Details.CurrentLevel >= Details.Setup.MaxLevel - 1)
        {
            // Example: with MaxLevel 10 the levels run 0 to 9, so CurrentLevel 9 lands here
            // whatever the currency.
            localState = ProductMarketState.Completed;
            priceText.text = "COMPLETED";
        }
        else if (Details.CurrentLevel == -1)
        {
            // -1 means not bought yet. The item is Unlocked if the purchase is affordable, else
            // Locked.
            if (canAfford)
            {
                localState = ProductMarketState.Unlocked;
            }
            else
            {
                localState = ProductMarketState.Locked;
            }
        }
        else if (canAfford)
        {
            localState = ProductMarketState.Available;
        }
        else
        {
            localState = ProductMarketState.NotEnoughCurrency;
        }

        // A level block overrides every state above, Completed included. Once the player's level
        // reaches currentLimit the block is cleared, and it stays cleared until DetermineLockState
        // sets it again after the next tap.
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
                localState = ProductMarketState.UpgradeBlocked;
                priceText.text = $"REQUIRED LEVEL {currentLimit}";
            }
        }

        // MarketHandler also calls this while the panel is hidden, so these bar and price-text
        // changes happen there too, not only through UpdateState.
        if (localState == ProductMarketState.Locked
            || localState == ProductMarketState.UpgradeBlocked
            || localState == ProductMarketState.Unlocked)
        {
            progressionController.gameObject.SetActive(false);
        }
        else
        {
            if (!progressionController.gameObject.activeInHierarchy)
            {
                progressionController.gameObject.SetActive(true);
            }
        }

        return localState;
    }

    void OnHoldTap(bool isFirstTap)
    {
        FlashBackground();
        // Uses the state from the last UpdateState. Any state other than Available, Unlocked
        // included, is sent as a purchase.
        if (state == ProductMarketState.Available)
        {
            if(OnUpgrade != null)
            {
                OnUpgrade.Invoke(this);
            }
        }
        else
        {
            if(OnPurchase != null)
            {
                OnPurchase.Invoke(this);
            }
        }
        // The handler has changed the level, so the block and the display are recomputed for the
        // new level.
        DetermineLockState();
        UpdateUI();
    }
    #endregion

    #region PoolableObject
    public override void Init() { }

    /// <summary>
    /// The isListeningLevelUp flag is cleared, so a later Init subscribes again.
    /// </summary>
    public override void CleanUp()
    {
        // Skipped when Init never subscribed, so CleanUp on an unused item leaves LevelManager
        // untouched.
        if (isListeningLevelUp)
        {
            isListeningLevelUp = false;
            LevelManager.Instance.OnLevelUp -= UpdateUI;
        }
    }
    #endregion
}
