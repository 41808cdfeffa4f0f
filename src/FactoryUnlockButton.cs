/*
 * Shows, for one factory floor, either a level-requirement message or a priced unlock button, and
 * refreshes when currency changes or the player levels up. The UI is rebuilt only on the first
 * check or when the level or price requirement flips, and the button can be clicked only when both
 * requirements are met. A click deducts the price and starts the factory's animated unlock.
 */
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FactoryUnlockButton : RGMonoBehaviour {
	[SerializeField]
	private Button unlockButton;

	[SerializeField]
	private Factory factory;

	[SerializeField]
	private TextMeshProUGUI unlockButtonText;

	[SerializeField]
	private TextMeshProUGUI reachLevelText;

	/// <summary>
	/// These hold the results of the last check and are compared against so that nothing is redrawn
	/// when neither requirement has changed.
	/// </summary>
	private bool previousLevelReq;

	private bool previousPriceReq;

	private bool isFirstCheck = true;

	private string secondMachineName = "Hammer Machine";

	private string thirdMachineName = "Twin Press";

	private void Start() {
		IDUserDataManager.Instance.OnCurrencyUpdate += this.CheckUnlockAvailable;
		MonoSingleton<LevelManager>.Instance.OnLevelUp += this.CheckUnlockAvailable;
		this.CheckUnlockAvailable();
	}

	private void Update() {
	}

	private void CheckUnlockAvailable() {
		this.CheckUnlockAvailable(IDUserDataManager.Instance.Currency);
	}

	private void CheckUnlockAvailable(double currentCurrency) {
		int currentLevel = MonoSingleton<LevelManager>.Instance.CurrentLevel;
		int requiredLevel = this.factory.RequiredLevel;
		double unlockPrice = this.factory.UnlockPrice;
		bool levelReq = currentLevel >= requiredLevel;
		bool priceReq = currentCurrency >= unlockPrice;
		if (this.isFirstCheck || (levelReq != this.previousLevelReq || priceReq != this.previousPriceReq)) {
			this.isFirstCheck = false;
			if (!levelReq) {
				this.unlockButton.gameObject.SetActive(false);
				this.reachLevelText.gameObject.SetActive(true);
				string nextFloorMachineName = "Machine";
				// Floors 1 and 2 get named machines, and every other floor shows the generic name.
				switch (this.factory.FloorNumber) {
					case 1:
						nextFloorMachineName = this.secondMachineName;
						break;
					case 2:
						nextFloorMachineName = this.thirdMachineName;
						break;
				}

				this.reachLevelText.text = string.Format("Reach Level {0} to unlock \n {1}", requiredLevel, nextFloorMachineName);
			} else {
				this.unlockButton.gameObject.SetActive(true);
				this.reachLevelText.gameObject.SetActive(false);
				// The price is shown abbreviated after a dollar sign.
				this.unlockButtonText.text = string.Format("${0}", unlockPrice.AbbrivateNum());
			}

			// This is set only inside the change branch, which runs whenever either requirement
			// flips.
			this.unlockButton.interactable = (levelReq && priceReq);
		}
	}

	public void OnUnlockButtonClick() {
		// The price is deducted before the factory's unlock animation starts.
		IDUserDataManager.Instance.Currency -= this.factory.UnlockPrice;
		this.factory.OnUnlockButtonClick();
	}
}
