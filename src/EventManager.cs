/*
 * Sends a GameAnalytics design event and a progression-start event, both tagged with the current
 * day, but only once the first-day key exists in PlayerPrefs.
 */
using GameAnalyticsSDK;
using GarnoNo;
using UnityEngine;

public class EventManager : MonoSingleton<EventManager> {
	public void ReportEvent(string description, int amount) {
		if (!PlayerPrefs.HasKey(IDUserDataManager.FirstDayKey)) {
			return;
		}

		string dayText = string.Format("Day{0}", MonoSingleton<GameManager>.Instance.DayCount);
		string amountText = string.Format("{0}", amount);
		// Day 3, "Upgrade" and 5 give the message "Day3:Upgrade:5".
		string message = string.Format("{0}:{1}:{2}", dayText, description, amount);
		GameAnalytics.NewDesignEvent(message, amount);
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, dayText, description, amountText, amount);
	}
}
