/*
 * Developer settings panel: UI callbacks collect a group choice, starting money, a no-ads flag and
 * an optional background colour into fields, and OnApplySettings writes them to PlayerPrefs and
 * reloads MainScene. The colour picker updates tempColor live, but only the save tap copies it
 * into bgColor. Both apply and reset wipe every stored preference and destroy the user-data
 * manager's object before reloading.
 */
using System;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeveloperPanelHandler : RGMonoBehaviour {
	[SerializeField]
	public TextMeshProUGUI versionText;

	[SerializeField]
	private ColorPicker ColorPicker;

	private int groupKey;

	private double customMoney;

	private bool noAds;

	private bool changeBG;

	private Color bgColor;

	private Color tempColor;

	private void Start() {
		this.ColorPicker.onValueChanged.AddListener(delegate(Color color) {
			this.tempColor = color;
		});

		// These are the values saved if the dropdown or the money field is never touched: group 0
		// and money 200.
		this.groupKey = 0;
		this.customMoney = 200.0;
		this.versionText.text = string.Format(this.versionText.text, Application.version);
	}

	public void OnProductChange(int option) {
		// Dropdown option 0 stores 57, and option 3 stores 60.
		this.groupKey = option + 57;
		Debug.Log("Product: " + option);
	}

	public void OnMoneyChange(string option) {
		if (!string.IsNullOrEmpty(option)) {
			this.customMoney = Convert.ToDouble(option);
		} else {
			this.customMoney = 0.0;
		}

		// The amount is floored at 200: empty input and "50" both become 200, while "500" stays
		// 500.
		this.customMoney = Math.Max(this.customMoney, 200.0);
		Debug.Log("Money: " + option);
	}

	public void OnAdsChange(bool option) {
		this.noAds = option;
	}

	public void OnColorPickerChange(bool option) {
		this.changeBG = option;
		// Switching the toggle off hides nothing; the picker is hidden only by the save tap.
		if (option) {
			this.ColorPicker.gameObject.SetActive(true);
		}
	}

	public void OnColorPickerSaveTap() {
		this.bgColor = this.tempColor;
		this.ColorPicker.gameObject.SetActive(false);
	}

	public void OnApplySettings() {
		// Everything stored is wiped first, so only the values written below survive, and
		// BgColorKey is written only if changeBG is on.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		PlayerPrefs.SetInt("DevModeGroupKey", this.groupKey);
		PlayerPrefs.SetString("CurrencyKey", this.customMoney.ToString());
		PlayerPrefs.SetInt("DevModeNoAdsKey", this.noAds ? 1 : 0);
		if (this.changeBG) {
			string value = ColorUtility.ToHtmlStringRGBA(this.bgColor);
			PlayerPrefs.SetString("BgColorKey", value);
		}

		// DestroyImmediate removes the user-data manager's object at once, before MainScene loads.
		UnityEngine.Object.DestroyImmediate(IDUserDataManager.Instance.gameObject);
		SceneManager.LoadScene("MainScene");
	}

	public void OnResetSaveData() {
		PlayerPrefs.DeleteAll();
		UnityEngine.Object.DestroyImmediate(IDUserDataManager.Instance.gameObject);
		SceneManager.LoadScene("MainScene");
	}
}
