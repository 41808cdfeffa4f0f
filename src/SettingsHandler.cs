/*
 * Keeps the sound and no-ads toggles in PlayerPrefs as 1 or 0 and opens the settings popup wired
 * to them. Each getter reads PlayerPrefs once and then caches the value, while each setter writes
 * through immediately.
 */
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.UI;

public class SettingsHandler : RGMonoBehaviour
{
    [SerializeField] private Button settingsButton;
    [SerializeField] private PopupSettings settingsPopupTemplate;

    private static readonly string SoundSettingsKey = "SoundSettings";
    private static readonly string NoAdsSettingsKey = "NoAdsSettings";

    private bool isInitialLoadDoneSound;
    private bool isInitialLoadDoneNoAds;

    private bool isSoundOn;
    private bool isNoAdsOn;

    public bool IsSoundOn
    {
        get
        {
            if (!isInitialLoadDoneSound)
            {
                // A missing key defaults to 0, so sound starts off on a fresh install.
                int data = PlayerPrefs.GetInt(SoundSettingsKey, 0);
                isSoundOn = data == 1;
                isInitialLoadDoneSound = true;
            }

            return isSoundOn;
        }

        set
        {
            // The setter leaves the load flag untouched. A later first read still returns this
            // value, because PlayerPrefs was just written with it.
            isSoundOn = value;
            PlayerPrefs.SetInt(SoundSettingsKey, isSoundOn ? 1 : 0);
        }
    }

    public bool IsNoAdsOn
    {
        get
        {
            if (!isInitialLoadDoneNoAds)
            {
                int data = PlayerPrefs.GetInt(NoAdsSettingsKey, 0);
                isNoAdsOn = data == 1;
                isInitialLoadDoneNoAds = true;
            }

            return isNoAdsOn;
        }

        set
        {
            isNoAdsOn = value;
            PlayerPrefs.SetInt(NoAdsSettingsKey, isNoAdsOn ? 1 : 0);
        }
    }

    public void OnSettingsTap()
    {
        // A new popup instance is created on every tap and receives the current sound state; its
        // events are then wired to this handler's button methods.
        PopupSettings popupSettings = Instantiate(settingsPopupTemplate);
        MonoSingleton<PopupManager>.Instance.Show(popupSettings, 0f);
        popupSettings.Init(IsSoundOn);

        popupSettings.OnLeaderboardStateChange += OnLeaderboardButtonTap;
        popupSettings.OnSoundStateChange += OnSoundButtonTap;
        popupSettings.OnNoAdsStateChange += OnNoAdsButtonTap;
    }

    public void OnLeaderboardButtonTap()
    {
        MonoSingleton<GameCenterManager>.Instance.ShowLeaderboard();
    }

    public void OnSoundButtonTap()
    {
        if (IsSoundOn)
        {
            IsSoundOn = false;
        }
        else
        {
            IsSoundOn = true;
        }
    }

    public void OnNoAdsButtonTap()
    {
    }
}
