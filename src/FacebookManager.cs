/*
 * Initialises the Facebook SDK on Awake, or only reports app activation if the SDK is already
 * initialised, and sets time scale to 0 while the SDK hides the game and back to 1 when it
 * returns.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour {
	private void Awake() {
		if (!FB.IsInitialized) {
			FB.Init(InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp();
		}
	}

	private void InitCallback() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}
}
