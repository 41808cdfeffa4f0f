/*
 * Stores player progress values in PlayerPrefs behind properties. Most getters read their key
 * once, cache it in a field and return the cached value after that, and every setter writes the
 * key back straight away. Experience and collected currency are saved as strings, and their
 * setters raise OnUserExpUpdate and OnCollectCurrencyUpdate with the new value. AddUserExp links
 * this store to LevelManager by capping experience at the threshold for the current level.
 * Instance is cast with `as` from the RGUserDataManager singleton, so it is null if that singleton
 * is some other subclass.
 */
using System;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;

public class IDUserDataManager : RGUserDataManager
{
    private static readonly string UserExpKey = "UserExp";
    private static readonly string FirstTapKey = "FirstTap";
    private static readonly string CollectCurrencyKey = "CollectCurrency";
    private static readonly string FirstOfflinePopupShownKey = "FirstOfflinePopupShown";
    /// <summary>
    /// This key is public, so code outside this class can reach the same PlayerPrefs entry
    /// directly.
    /// </summary>
    public static readonly string FirstDayKey = "FirstDay";
    private static readonly string UnlockedFactoriesKey = "UnlockedFactories";
    private static readonly string FloorTutorialShownKey = "FloorTutorialShown";

    /// <summary>
    /// Raised by the UserExp setter after the value is saved. Listeners get the new total, not the
    /// amount added.
    /// </summary>
    public UnityAction<double> OnUserExpUpdate;
    public UnityAction<double> OnCollectCurrencyUpdate;

    #region NoAds

    /// <summary>
    /// Each loaded flag goes with the cached value declared beside it. The property getter checks
    /// the flag before it falls back to PlayerPrefs.
    /// </summary>
    private bool isRubyInstagramLoaded = false;
    private bool isRubyInstagramTapped = false;

    private bool isZENTETRAInstagramLoaded = false;
    private bool isZENTETRAInstagramTapped = false;

    #endregion

    #region FirstDay

    private bool isFirstDayLoaded = false;
    private int firstDay = 0;

    #endregion

    #region UserExp

    private bool isUserExpLoaded = false;
    private double userExp = 0;

    #endregion

    #region CollectCurrency

    private bool isCollectCurrencyLoaded = false;
    private double collectCurrency = 0;

    #endregion

    #region UnlockedFactories

    private bool isUnlockedFactoriesLoaded = false;
    private int unlockedFactories = 0;

    #endregion

    #region FloorTutorialShown

    private bool isFloorTutorialShownLoaded = false;
    private bool isFloorTutorialShown = false;

    #endregion

    #region NoAds

    private static readonly string RubyInstagramKey = "RubyInstagram";

    public bool IsRubyInstagramTapped
    {
        get
        {
            if (!isRubyInstagramLoaded)
            {
                // Booleans are stored as ints. Only 1 reads as true, so a missing key (default 0)
                // reads as false.
                isRubyInstagramTapped = PlayerPrefs.GetInt(RubyInstagramKey, 0) == 1;
                isRubyInstagramLoaded = true;
            }

            return isRubyInstagramTapped;
        }
        set
        {
            isRubyInstagramTapped = value;
            PlayerPrefs.SetInt(RubyInstagramKey, value ? 1 : 0);
        }
    }

    private static readonly string ZENTETRAInstagramKey = "ZENTETRAInstagram";

    public bool IsZENTETRAInstagramTapped
    {
        get
        {
            if (!isZENTETRAInstagramLoaded)
            {
                isZENTETRAInstagramTapped = PlayerPrefs.GetInt(ZENTETRAInstagramKey, 0) == 1;
                isZENTETRAInstagramLoaded = true;
            }

            return isZENTETRAInstagramTapped;
        }
        set
        {
            isZENTETRAInstagramTapped = value;
            PlayerPrefs.SetInt(ZENTETRAInstagramKey, value ? 1 : 0);
        }
    }

    #endregion

    #region FirstDay

    public int FirstDay
    {
        get
        {
            if (!isFirstDayLoaded)
            {
                firstDay = PlayerPrefs.GetInt(FirstDayKey, 0);
                isFirstDayLoaded = true;
            }

            return firstDay;
        }
        set
        {
            firstDay = value;
            PlayerPrefs.SetInt(FirstDayKey, firstDay);
        }
    }

    #endregion

    #region FirstTap

    /// <summary>
    /// Unlike the other properties, this one reads and writes PlayerPrefs on every access with no
    /// cached copy, and it exposes the raw int instead of a bool.
    /// </summary>
    public int IsFirstTapDone
    {
        get { return PlayerPrefs.GetInt(FirstTapKey, 0); }
        set { PlayerPrefs.SetInt(FirstTapKey, value); }
    }

    #endregion

    #region UserExp

    public double UserExp
    {
        get
        {
            if (!isUserExpLoaded)
            {
                userExp = Convert.ToDouble(PlayerPrefs.GetString(UserExpKey, "0"));
                isUserExpLoaded = true;
            }

            return userExp;
        }
        set
        {
            userExp = value;
            PlayerPrefs.SetString(UserExpKey, userExp.ToString());

            // The event fires after saving, so a listener that reads UserExp sees the value
            // already persisted.
            OnUserExpUpdate?.Invoke(userExp);
        }
    }

    #endregion

    #region CollectCurrency

    /// <summary>
    /// Uses the same string-backed, cached pattern as UserExp, but raises OnCollectCurrencyUpdate.
    /// </summary>
    public double CollectCurrency
    {
        get
        {
            if (!isCollectCurrencyLoaded)
            {
                collectCurrency = Convert.ToDouble(PlayerPrefs.GetString(CollectCurrencyKey, "0"));
                isCollectCurrencyLoaded = true;
            }

            return collectCurrency;
        }
        set
        {
            collectCurrency = value;
            PlayerPrefs.SetString(CollectCurrencyKey, collectCurrency.ToString());

            OnCollectCurrencyUpdate?.Invoke(collectCurrency);
        }
    }

    #endregion

    #region UnlockedFactories

    public int UnlockedFactories
    {
        get
        {
            if (!isUnlockedFactoriesLoaded)
            {
                isUnlockedFactoriesLoaded = true;
                unlockedFactories = PlayerPrefs.GetInt(UnlockedFactoriesKey, 0);
            }

            return unlockedFactories;
        }
        set
        {
            unlockedFactories = value;
            PlayerPrefs.SetInt(UnlockedFactoriesKey, value);
        }
    }

    #endregion

    #region FloorTutorialShown

    public bool IsFloorTutorialShown
    {
        get
        {
            if (!isFloorTutorialShownLoaded)
            {
                isFloorTutorialShown = true;
                isFloorTutorialShown = PlayerPrefs.GetInt(FloorTutorialShownKey, 0) == 1;
            }

            return isFloorTutorialShown;
        }
        set
        {
            isFloorTutorialShown = value;
            PlayerPrefs.SetInt(FloorTutorialShownKey, value ? 1 : 0);
        }
    }

    #endregion

    public static IDUserDataManager Instance => MonoSingleton<RGUserDataManager>.Instance as IDUserDataManager;

    public override void Init()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();

        base.Init();
    }

    /// <summary>
    /// Adds experience only while the level bar is not full, and clamps the total at the end of the
    /// current level. Example: TotalLevelExp 1000, requirement 500, UserExp 1400. Adding 200 would
    /// give 1600, which is above 1500, so UserExp becomes 1500. When the bar is full, the value is
    /// dropped.
    /// </summary>
    public void AddUserExp(double value)
    {
        bool isLevelBarFull = LevelManager.Instance.GetLevelBarStatus();
        if (!isLevelBarFull)
        {
            // The threshold is cumulative: experience banked by earlier levels plus the
            // requirement of the current level.
            double nextLevelExp = LevelManager.Instance.TotalLevelExp + LevelManager.Instance.GetRequiredLevelExp(LevelManager.Instance.CurrentLevel);

            if (UserExp + value > nextLevelExp) UserExp = nextLevelExp;
            else UserExp += value;
        }
    }
}
