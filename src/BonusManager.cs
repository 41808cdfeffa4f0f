/*
 * Runs a timed bonus button that unlocks from level 2. Update waits a random 30 to 60 second
 * interval, then enables the button with a cash amount scaled from total product revenue and
 * drains a fill image over 15 seconds. Tapping opens a bonus popup with that amount. Tapping, the
 * end of the fill animation and the timeout each restart the wait from the current time. While ads
 * are on and no interstitial can be shown, the spawn is postponed in 5 second steps.
 */
using GarnoNo;
using GarnoNo.Haptic;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : RGMonoBehaviour
{
    [SerializeField] private TopMenuHandler topMenuHandler;
    [SerializeField] private Button bonusButton;
    [SerializeField] private PopupBonus bonusPopupTemplate;
    [SerializeField] private Image fillImage;
    
    private double moneyAmount;
    
    private float spawnInterval = 5f;
    private float duration = 15f;
    private float minSpawn = 30;
    private float maxSpawn = 60;
    
    private bool canSpawn = true;
    private float lastSpawnedTime;
    private float activatedTime;
    private bool isBonusAnimActive;

    private bool isFirstLevel = true;
    
    /// <summary>
    /// Cached from PurchaseManager in Start and refreshed on each completed purchase.
    /// </summary>
    bool hasAds = true;
    
    private void Start()
    {
        hasAds = PurchaseManager.Instance.HasAds;
        PurchaseManager.Instance.OnPurchaseCompleted += OnPurchaseCompleted;
        topMenuHandler.OnLevelUp += LevelCheck;
        LevelCheck();
        
        bonusButton.interactable = false;
        canSpawn = true;
        
        CalculateNewInterval();
    }

    private void Update()
    {
        if (isFirstLevel) return;
        
        // canSpawn true means waiting for the next bonus; false means the button is live.
        if (canSpawn && Time.time - lastSpawnedTime >= spawnInterval)
        {
            if(!AdsManager.Instance.CanShowInterstitial())
            {
                if(hasAds)
                {
                    // Moves the reference time forward so the check retries about 5 seconds later
                    // instead of every frame.
                    lastSpawnedTime += 5f;
                    return;
                }
            }
            
            CalculateNewInterval();
            bonusButton.interactable = true;
            var totalProductRevenue = MarketManager.Instance.GetTotalProductRevenue();
            // Example: with total revenue 200 the bonus is between 180 and 900.
            moneyAmount = UnityEngine.Random.Range(0.9f, 4.5f) * totalProductRevenue;
            canSpawn = false;
            
            activatedTime = Time.time;
        }

        if (!canSpawn)
        {
            // isBonusAnimActive is cleared only in OnBonusAnimEnd, so a running fill tween isn't
            // restarted.
            if (!isBonusAnimActive)
            {
                OnBonusButtonActive();
                isBonusAnimActive = true;
            }
           
            if (Time.time - activatedTime >= duration)
            {
                bonusButton.interactable = false;
                canSpawn = true;
                lastSpawnedTime = Time.time;
            }
        }
    }
    private void OnDestroy()
    {
        if (!PurchaseManager.Instance) return;
        PurchaseManager.Instance.OnPurchaseCompleted -= OnPurchaseCompleted;
    }
    private void CalculateNewInterval()
    {
        // Yields 30 to 60 seconds with the default limits.
        var minTime = minSpawn * 100;
        var maxTime = maxSpawn * 100;
        spawnInterval = UnityEngine.Random.Range(minTime, maxTime) / 100;
    }

    public void OnBonusTap()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        
        var popup = Instantiate(bonusPopupTemplate);
        PopupManager.Instance.Show(popup, 0);
        popup.Init(moneyAmount);
        popup.OnBonusPopupOpen += sender =>
        {
            ReviewNagManager.Instance.CheckReviewRequest();
        };

        lastSpawnedTime = Time.time;
        canSpawn = true;
        bonusButton.interactable = false;
    }

    public void OnBonusButtonActive()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", "OnBonusUpdate",
            "time", duration, "oncomplete", "OnBonusAnimEnd"));
    }

    private void OnBonusUpdate(float val)
    {
        fillImage.fillAmount = val;
    }

    public void OnBonusAnimEnd()
    {
        bonusButton.interactable = false;
        isBonusAnimActive = false;
        canSpawn = true;
        lastSpawnedTime = Time.time;
    }

    private void LevelCheck()
    {
        if (LevelManager.Instance.CurrentLevel >= 2)
        {
            // Starts the first spawn interval from the moment level 2 is reached, and the handler
            // unsubscribes itself so this runs once; Start calls it directly for players already
            // at level 2 or higher.
            lastSpawnedTime = Time.time;
            isFirstLevel = false;
            topMenuHandler.OnLevelUp -= LevelCheck;
        }
    }

    private void OnPurchaseCompleted(string arg)
    {
        hasAds = PurchaseManager.Instance.HasAds;
    }
}
