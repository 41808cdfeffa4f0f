/*
 * Settings popup that mirrors haptic, ad-removal and social-link state on its buttons and forwards
 * other taps through public callbacks. Init sets the button states and subscribes to purchase
 * completions; OnSettingsClosed removes that subscription before closing, so the two must be
 * paired. Haptic taps flip the setting and redraw the button. Each social-link button opens its
 * link once, stores that it was tapped and pays 200 currency after a short delay.
 */
using UnityEngine;
using GarnoNo;
using GarnoNo.Popup;
using GarnoNo.Haptic;
using UnityEngine.UI;
using System.Collections;

public class PopupSettings : PopupBase
{
    /// <summary>
    /// Each callback is null-checked before being raised, so leaving one unassigned is allowed.
    /// </summary>
    public UnityEngine.Events.UnityAction OnLeaderboardStateChange;
    public UnityEngine.Events.UnityAction OnSoundStateChange;
    public UnityEngine.Events.UnityAction OnNoAdsStateChange;
    public UnityEngine.Events.UnityAction OnHapticStateChange;
    public UnityEngine.Events.UnityAction OnRestoreStateChange;

    [SerializeField] private Button leaderboardButton = default;
    [SerializeField] private Button restoreButton = default;
    [SerializeField] private Button noAdsButton = default;
    [SerializeField] private GameObject hapticButton = default;
    [SerializeField] private GameObject RubyInstagram = default;
    [SerializeField] private GameObject ZENTETRAInstagram = default;

    private Animator rubyInstagram = default;
    private Animator zentetraInstagram = default;

    public void Init(bool isSoundOn)
    {
        // IsActive shows the enabled state, hence the negated IsDisabled flag.
        hapticButton.GetComponent<Animator>().SetBool("IsActive", !GarnoNo.Haptic.iOSHapticFeedback.Instance.IsDisabled);
        // The no-ads button stays usable only while ads are still active.
        noAdsButton.interactable = MonoSingleton<PurchaseManager>.Instance.HasAds;
        MonoSingleton<PurchaseManager>.Instance.OnPurchaseCompleted += OnPurchase;
        rubyInstagram = RubyInstagram.GetComponent<Animator>();
        zentetraInstagram = ZENTETRAInstagram.GetComponent<Animator>();
        rubyInstagram.SetBool("IsActive", !IDUserDataManager.Instance.IsRubyInstagramTapped);
        zentetraInstagram.SetBool("IsActive", !IDUserDataManager.Instance.IsZENTETRAInstagramTapped);

    }

    public void DisableNoAdsButton()
    {
        noAdsButton.interactable = false;
    }

    public void OnLeaderboardButtonTap()
    {
        if (OnLeaderboardStateChange != null)
            OnLeaderboardStateChange();
    }

    public void OnRestoreButtonTap()
    {
        // Restore is requested before listeners are notified.
        PurchaseManager.Instance.RestorePurchases();
        if (OnRestoreStateChange != null)
            OnRestoreStateChange();
    }

    public void OnSoundButtonTap()
    {
        if (OnSoundStateChange != null)
            OnSoundStateChange();
    }

    public void OnNoAdsButtonTap()
    {
        PurchaseManager.Instance.RemoveAds();

        if (OnNoAdsStateChange != null)
            OnNoAdsStateChange();
    }

    public void OnHapticTouchTap()
    {
        // Flips the stored setting, then reads it back so the animator shows the new state.
        GarnoNo.Haptic.iOSHapticFeedback.Instance.IsDisabled = !GarnoNo.Haptic.iOSHapticFeedback.Instance.IsDisabled;
        hapticButton.GetComponent<Animator>().SetBool("IsActive", !GarnoNo.Haptic.iOSHapticFeedback.Instance.IsDisabled);
    }

    public void OnSettingsClosed()
    {
        MonoSingleton<PurchaseManager>.Instance.OnPurchaseCompleted -= OnPurchase;
        Close(0);
    }
    void OnPurchase(string id)
    {
        // Only the remove-ads product disables the button; other purchases are ignored.
        if (id == "removeads")
        {
            DisableNoAdsButton();
        }
    }

    public void OnRubyInstagramButtonTap()
    {
        if (IDUserDataManager.Instance.IsRubyInstagramTapped) return;

        // Stored before opening the link, so a second tap returns at the top and the reward is
        // paid once.
        IDUserDataManager.Instance.IsRubyInstagramTapped = true;

        Application.OpenURL("instagram://user?username=examplestudio");

        // 1 selects this button's animator in the reward coroutine; the other link button passes
        // 2.
        StartCoroutine(GiveInstagramRewardCoroutine(1));
    }

    public void OnZENTETRAInstagramButtonTap()
    {
        if (IDUserDataManager.Instance.IsZENTETRAInstagramTapped) return;

        IDUserDataManager.Instance.IsZENTETRAInstagramTapped = true;

        Application.OpenURL("instagram://user?username=examplepublisher");

        StartCoroutine(GiveInstagramRewardCoroutine(2));
    }

    IEnumerator GiveInstagramRewardCoroutine(int type)
    {
        // Waits 0.2 seconds before switching the button off and granting the reward.
        yield return new WaitForSeconds(0.2f);

        switch (type)
        {
            case 1:
                rubyInstagram.SetBool("IsActive", false);
                break;

            case 2:
                zentetraInstagram.SetBool("IsActive", false);
                break;
        }
        // Every call grants 200, whatever the type.
        IDUserDataManager.Instance.Currency += 200;
    }
}
