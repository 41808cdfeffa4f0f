/*
 * Tracks a timed booster through one persisted start timestamp. Time left is Setup.TimeAdd seconds
 * minus the time since that stamp, never below zero, and IsActive means any time is left. The
 * stamp is read lazily from PlayerPrefs on first access and written back on each set, under a key
 * combining "BoosterStamp" with Setup.SaveKey.
 */
using System;
using UnityEngine;

[Serializable]
public class Booster<T> where T : BoosterSetup 
{
    public T Setup;

    private static readonly string SaveKey = "BoosterStamp"; // Save key for this class
  
    private bool isTimestampLoaded;

    private string TimestampKey
    {
        get { return string.Format("{0}{1}", SaveKey, Setup.SaveKey); }
    }

    private DateTime InitialTimestamp
    {
        // Default for a never-saved stamp: 60 seconds older than one full duration, so a new
        // booster starts with zero time left.
        get { return DateTime.UtcNow.AddSeconds(-(Setup.TimeAdd + 60)); }
    }

    private DateTime _timestamp;
    public DateTime timestamp
    {
        get
        {
            if (!isTimestampLoaded)
            {                 
                var previousTimeStampInFileTime = PlayerPrefs.GetString(TimestampKey, InitialTimestamp.ToFileTimeUtc().ToString());
                var fileTime = Convert.ToInt64(previousTimeStampInFileTime);
                
                isTimestampLoaded = true;
                _timestamp = DateTime.FromFileTimeUtc(fileTime);
            }
            
            return _timestamp;
        }
        set
        {
            string fileTimeInStr = value.ToFileTimeUtc().ToString();
            PlayerPrefs.SetString(TimestampKey, fileTimeInStr);

            _timestamp = value;
        }
    }
    
    /// <summary>
    /// In timeSpan format , please use DateTime.UtcNow
    /// </summary>
    /// <returns></returns>
    public TimeSpan TimeLeftFrom(DateTime time)
    {
        // Example: TimeAdd 300 and a stamp 100 seconds old give 200 seconds; a stamp 400 seconds
        // old clamps to zero.
        var timeLeft = new TimeSpan(0, 0, Setup.TimeAdd) - (time - timestamp);
        timeLeft = timeLeft.CompareTo(TimeSpan.Zero) < 0 
            ? TimeSpan.Zero 
            : timeLeft;

        return timeLeft;
    }
    
    public bool IsActive
    {
        get { return (TimeLeft.TotalSeconds > 0);}
    }

    public TimeSpan TimeLeft 
    {
        get {
            return TimeLeftFrom(DateTime.UtcNow);
        }
    }
}
