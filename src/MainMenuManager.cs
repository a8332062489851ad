/*
 * Drives the main menu, where only one of four panels is visible at a time and Escape returns to
 * the main one. The main, colour and hat panels also select a starting button. Start reads saved
 * mute, gem and no-ads values from PlayerPrefs and shows the banner when an ad manager exists.
 * Purchases and restores go to the UnityIAP component on the Store Manager object.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
	[SerializeField]
	private GameObject panelMain;

	[SerializeField]
	private GameObject panelColour;

	[SerializeField]
	private GameObject panelHat;

	[SerializeField]
	private GameObject panelOptions;

	[SerializeField]
	private GameObject firstButtonMain;

	[SerializeField]
	private GameObject firstButtonColour;

	[SerializeField]
	private GameObject firstButtonHat;

	[SerializeField]
	private AudioClip audioError;

	[SerializeField]
	private AudioClip audioUnlock;

	[SerializeField]
	private TextMeshProUGUI labelTotalGems;

	private UnlockManager unlockManager;

	void Start()
	{
		// This must be found before ShowPanelMain below, which calls ResetHat and UpdateHat on it.
		unlockManager = GameObject.Find("Unlock Manager").GetComponent<UnlockManager>();
		ShowPanelMain();
		UpdateTotalGems();
		if (GameObject.Find("Unity Ad Manager") != null)
			GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().ShowBanner();
		// GetInt returns 0 for a key that was never saved, so audio plays by default.
		if (PlayerPrefs.GetInt("MuteAudio") == 1)
			AudioListener.pause = true;
		else
			AudioListener.pause = false;
		if (PlayerPrefs.GetInt("NoAds") == 1)
			GameObject.Find("Button No Ads").SetActive(false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ShowPanelMain();
		}
	}

	private void HideAllPanels()
	{
		panelMain.SetActive(false);
		panelColour.SetActive(false);
		panelHat.SetActive(false);
		panelOptions.SetActive(false);
	}

	public void ShowPanelMain()
	{
		HideAllPanels();
		panelMain.SetActive(true);
		unlockManager.ResetHat();
		unlockManager.UpdateHat();
		StartCoroutine(ActivateButton(firstButtonMain));
	}

	public void ShowPanelColours()
	{
		HideAllPanels();
		panelColour.SetActive(true);
		StartCoroutine(ActivateButton(firstButtonColour));
	}

	public void ShowPanelHat()
	{
		HideAllPanels();
		panelHat.SetActive(true);
		unlockManager.UpdateHat();
		StartCoroutine(ActivateButton(firstButtonHat));
	}

	public void ShowPanelOptions()
	{
		HideAllPanels();
		panelOptions.SetActive(true);
	}

	IEnumerator ActivateButton(GameObject button)
	{
		// Waits one frame plus 0.1 seconds after the panel is activated. Clearing the selection
		// first means the button is selected afresh even when it was already the selected object.
		yield return null;
		var time = 0.1f;
		yield return new WaitForSeconds(time);
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(button);
		button.GetComponent<Button>().Select();
	}

	public void UpdateTotalGems()
	{
		// Pads the saved gem count to four digits, so 42 shows as 0042 and a missing key shows
		// 0000.
		labelTotalGems.text = string.Format("{0:0000}", PlayerPrefs.GetInt("Gems"));
	}

	public void PlayAudioUnlock()
	{
		GetComponent<AudioSource>().PlayOneShot(audioUnlock);
	}

	public void PlayAudioError()
	{
		GetComponent<AudioSource>().PlayOneShot(audioError);
	}

	public void RemoveAds()
	{
		// This needs a Store Manager object with a UnityIAP component, which keeps itself across
		// scene loads.
		GameObject.Find("Store Manager").GetComponent<UnityIAP>().Buy(UnityIAP.PRODUCT_NOADS);
	}
	
	public void RestorePurchase()
	{
		GameObject.Find("Store Manager").GetComponent<UnityIAP>().RestorePurchases();
	}
}
