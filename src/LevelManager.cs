/*
 * Holds the player's level, the experience within that level and the experience banked by finished
 * levels. Each is written to PlayerPrefs when set and loaded in Init. Experience values are saved
 * as strings, and Init reads a float under the same key when no string entry exists. Level
 * requirements come from FormulaHelper and LevelSettings, while the bar state and OnLevelUp are
 * forwarded to TopMenuHandler.
 */
using GarnoNo;
using System;
using UnityEngine;
using UnityEngine.Events;

public class LevelManager : MonoSingleton<LevelManager>
{
    [SerializeField] private TopMenuHandler topMenuHandler;

    public UnityAction OnLevelUp
    {
        get { return topMenuHandler.OnLevelUp; }
        set { topMenuHandler.OnLevelUp = value; }
    }

    protected static readonly string LevelKey = "UserLevel";
    protected static readonly string CurrExpKey = "CurrExp";
    protected static readonly string TotalLevelExpKey = "TotalLevelExp";

    public LevelSettings Settings;

    private double levelupMoney = 0;

    private int currentLevel = 0;

    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            currentLevel = value;
            PlayerPrefs.SetInt(LevelKey, currentLevel);
        }
    }

    private double currExp = 0;

    public double CurrExp
    {
        get
        {
            return currExp;
        }
        set
        {
            currExp = value;
            PlayerPrefs.SetString(CurrExpKey, currExp.ToString());
        }
    }

    private double totalLevelExp = 0;

    public double TotalLevelExp
    {
        get
        {
            return totalLevelExp;
        }
        set
        {
            totalLevelExp = value;
            PlayerPrefs.SetString(TotalLevelExpKey, totalLevelExp.ToString());
        }
    }

    /// <summary>
    /// These feed GetLevelUpBonus as base × multiplier^(level − 1).
    /// </summary>
    private float levelBonusMultipliter = 1.4f;
    private float levelBonusBase = 850;

    private void Awake()
    {

    }

    public override void Init()
    {
        base.Init();

        // A missing key starts the player at level 1.
        currentLevel = PlayerPrefs.GetInt(LevelKey, 1);

        // The "NA" default tells a missing string entry apart from a stored "0", so the float
        // fallback runs only in the first case.
        string temp = PlayerPrefs.GetString(CurrExpKey, "NA");
        if (temp == "NA")
        {
            currExp = Convert.ToDouble(PlayerPrefs.GetFloat(CurrExpKey, 0));
        }
        else
        {
            currExp = Convert.ToDouble(PlayerPrefs.GetString(CurrExpKey, "0"));
        }

        temp = PlayerPrefs.GetString(TotalLevelExpKey, "NA");
        if (temp == "NA")
        {
            totalLevelExp = Convert.ToDouble(PlayerPrefs.GetFloat(TotalLevelExpKey, 0));
        }
        else
        {
            totalLevelExp = Convert.ToDouble(PlayerPrefs.GetString(TotalLevelExpKey, "0"));
        }
    }

    public double GetRequiredLevelExp(int level)
    {
        // Reads Settings through the singleton, not through this instance.
        double result = FormulaHelper.CalculateValue(LevelManager.Instance.Settings.LevelBaseExp, LevelManager.Instance.Settings.LevelExpMultiplier, level);
        return result;
    }

    public bool GetLevelBarStatus()
    {
        return topMenuHandler.GetLevelBarStatus();
    }

    /// <summary>
    /// Example: level 1 gives 850, and level 3 gives 850 × 1.4² = 1666.
    /// </summary>
    public double GetLevelUpBonus()
    {
        levelupMoney = levelBonusBase * Math.Pow(levelBonusMultipliter, CurrentLevel - 1);
        return levelupMoney;
    }
}
