/*
 * Drives the top HUD bar: level label, level-up button, currency and collectable-currency labels.
 * Start shows the stored values at once, then subscribes to IDUserDataManager change events and to
 * the level bar's events. A currency increase is animated by a named iTween ValueTo that runs from
 * the cached on-screen value to the new one over one second and calls the display method on each
 * step, while a decrease or an equal value is shown at once. A full level bar enables the level-up
 * button, and the popup it opens calls levelBar.LevelUp. The level bar's own OnLevelUp event then
 * advances LevelManager's level and reports it.
 */
using GarnoNo;
using GarnoNo.Haptic;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TopMenuHandler : MonoBehaviour
{
    /// <summary>
    /// Raised after the level has been incremented, the label refreshed, the bar re-initialized and
    /// the analytics event reported, but before the leaderboard post.
    /// </summary>
    public UnityAction OnLevelUp;
    
    [SerializeField] private Button collectButton;
    [SerializeField] private TextMeshProUGUI collectButtonText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private Button levelUpButton;
    [SerializeField] private TextMeshProUGUI currencyValue;

    [SerializeField] private LevelBar levelBar;
    [SerializeField] private PopupLevelUp levelUpPopupTemplate;
    [SerializeField] private PopupCollect collectPopupTemplate;

    private RubyFlowHandler rubyFlow;
    /// <summary>
    /// Value currently on screen; it is also the start point of the next tween. Only
    /// OnCurrencyUpdate writes it.
    /// </summary>
    private double currencyLocalValue;
    /// <summary>
    /// On-screen collectable amount and tween start point, written only by OnCollectCurrencyUpdate.
    /// </summary>
    private double collectCurrencyLocalValue;
    
    private void Start()
    {
        Init();
        // Shows the stored currency without animation, so currencyLocalValue starts there and the
        // first update does not tween up from 0.
        OnCurrencyUpdate(IDUserDataManager.Instance.Currency);
        // Without IsGather, the collect label and button keep their scene state and
        // collectCurrencyLocalValue stays 0 until an event arrives.
        if (MonoSingleton<ABManager>.Instance.FirebaseConfigDetails.IsGather)
            OnCollectCurrencyUpdate(IDUserDataManager.Instance.CollectCurrency);

        // Each of these three handlers is removed again in OnDestroy.
        IDUserDataManager.Instance.OnCollectCurrencyUpdate += CollectCurrencyUpdate;
        IDUserDataManager.Instance.OnCurrencyUpdate += CurrencyUpdate;
        IDUserDataManager.Instance.OnUserExpUpdate += UserExpUpdate;

        levelBar.OnLevelUp += LevelBarOnLevelUp;
        levelBar.OnLevelBarFull += LevelBarOnLevelBarFull;

        rubyFlow = MonoSingleton<GameManager>.Instance.GetRubyFlowHandler();

        // Sets the initial button state from the bar, because LevelBarOnLevelBarFull changes it
        // only when that event fires.
        levelUpButton.interactable = levelBar.IsLevelBarFull;
    }

    void UserExpUpdate(double value)
    {
        IncreaseLevelValue(value);
    }

    void CurrencyUpdate(double value)
    {
        // A spend or an unchanged value skips animation; e.g. 500 → 300 is shown at once. The
        // running tween is stopped first so its next step cannot overwrite the new value.
        if (value <= currencyLocalValue)
        {
            iTween.StopByName(gameObject, "CurrencyUpdate");
            OnCurrencyUpdate(value);
            return;
        }

        // Restarts from the displayed value: if the label shows 120 on its way to 200 and 300
        // arrives, it tweens 120 → 300 over 1s. iTween calls OnCurrencyUpdate by name with each
        // interpolated value.
        iTween.StopByName(gameObject, "CurrencyUpdate");
        iTween.ValueTo(gameObject,
            iTween.Hash(
                "name", "CurrencyUpdate",
                "from", currencyLocalValue,
                "to", value,
                "onupdatetarget", gameObject,
                "onupdate", nameof(OnCurrencyUpdate),
                "time", 1f,
                "easetype", iTween.EaseType.easeOutSine));
    }

    void OnCurrencyUpdate(double value)
    {
        // Caching the value here keeps the next tween's "from" equal to what the player sees.
        currencyValue.text = value.AbbrivateNum();
        currencyLocalValue = value;
    }

    void LevelBarOnLevelUp()
    {
        // The level is incremented before the label refresh and the report, so both use the new
        // level.
        LevelManager.Instance.CurrentLevel++;
        UpdateCurrentLevelText();
        levelBar.Init(false);

        MonoSingleton<EventManager>.Instance.ReportEvent("Levels", LevelManager.Instance.CurrentLevel);

        OnLevelUp?.Invoke();

        // The new level number is posted as the leaderboard score.
        GameCenterManager.Instance.PostScoreOnLeaderBoard(LevelManager.Instance.CurrentLevel);
    }

    public void UpdateCurrentLevelText()
    {
        levelText.text = string.Format("LEVEL {0}", LevelManager.Instance.CurrentLevel);
    }

    public void IncreaseLevelValue(double currentExp)
    {
        levelBar.IncreaseValue(currentExp);
    }

    public void OnLevelUpButtonTap()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        var popupLevelUp = Instantiate(levelUpPopupTemplate);
        // Subscribed before Show and Init, so the handler is attached by the time the popup can
        // raise OnLevelUp.
        popupLevelUp.OnLevelUp += (PopupBase sender, bool canRequestReviewNag) =>
        {
            levelBar.LevelUp();
            if (canRequestReviewNag)
            {
                MonoSingleton<ReviewNagManager>.Instance.CheckReviewRequest();
            }
        };
        MonoSingleton<PopupManager>.Instance.Show(popupLevelUp);
        popupLevelUp.Init();
    }

    public void OnCollectButtonTap()
    {
        // Returns without haptics or a popup when nothing is collectable. The button's threshold
        // is < 1 instead, so 0.5 passes this check while the button is disabled.
        if (IDUserDataManager.Instance.CollectCurrency <= 0)
            return;
        
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        var popupCollect = Instantiate(collectPopupTemplate);
        MonoSingleton<PopupManager>.Instance.Show(popupCollect);
        popupCollect.Init();
    }

    private void LevelBarOnLevelBarFull(bool value)
    {
        if (value)
        {
            levelUpButton.interactable = true;
        }
        else
        {
            levelUpButton.interactable = false;
        }
    }

    public void Init()
    {
        levelText.text = string.Format("LEVEL {0}", LevelManager.Instance.CurrentLevel.ToString());
    }

    void OnDestroy()
    {
        // When Instance evaluates false there is no manager to detach from, so the method returns
        // early.
        if (!IDUserDataManager.Instance)
            return;
        
        IDUserDataManager.Instance.OnCollectCurrencyUpdate -= CollectCurrencyUpdate;
        IDUserDataManager.Instance.OnUserExpUpdate -= UserExpUpdate;
        IDUserDataManager.Instance.OnCurrencyUpdate -= CurrencyUpdate;
    }
    
    void CollectCurrencyUpdate(double value)
    {
        // Same logic as CurrencyUpdate, but under its own tween name, so the two animations on
        // this GameObject stop and restart independently.
        if (value <= collectCurrencyLocalValue)
        {
            iTween.StopByName(gameObject, "CollectCurrencyUpdate");
            OnCollectCurrencyUpdate(value);
            return;
        }

        iTween.StopByName(gameObject, "CollectCurrencyUpdate");
        iTween.ValueTo(gameObject,
            iTween.Hash(
                "name", "CollectCurrencyUpdate",
                "from", collectCurrencyLocalValue,
                "to", value,
                "onupdatetarget", gameObject,
                "onupdate", nameof(OnCollectCurrencyUpdate),
                "time", 1f,
                "easetype", iTween.EaseType.easeOutSine));
    }

    void OnCollectCurrencyUpdate(double value)
    {
        collectButtonText.text = value.AbbrivateNum();
        collectCurrencyLocalValue = value;

        // Fractional amounts below one disable the button: 0.4 is displayed but not tappable,
        // while 1 enables it.
        if (value < 1)
        {
            collectButton.interactable = false;
        }
        else
        {
            collectButton.interactable = true;
        }
    }

    public bool GetLevelBarStatus()
    {
        // Lets other code read whether the bar is full, the same state that gates the level-up
        // button.
        return levelBar.IsLevelBarFull;
    }
}
