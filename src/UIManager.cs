/*
 * Drives the in-game HUD and the menu and game-over screens by showing one of three panels at a
 * time and filling time, score and place labels. Start looks up the Game Manager and Sound Manager
 * by object name, so SetTimeLeft and UpdatePlace must not run before it. ShowGameOver records the
 * finishing place, and Again turns that place into the CanSpin preference before fading to the
 * Wheel scene. Menu and game-over screens give controller focus to a button after a short delay,
 * and game over can request an advert.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Collections.Generic;


public class UIManager : MonoBehaviour {

	[SerializeField] private TextMeshProUGUI labelTime;	
	[SerializeField] private TextMeshProUGUI labelScore;
	[SerializeField] private TextMeshProUGUI labelPlace;

	[SerializeField] private GameObject panelGameUI;
	[SerializeField] private GameObject panelMenu;
	[SerializeField] private GameObject panelGameOver;

	[SerializeField] private TextMeshProUGUI labelScoreTotal;
	[SerializeField] private TextMeshProUGUI labelScoreBest;
	[SerializeField] private TextMeshProUGUI labelScoreAverage;
	[SerializeField] private TextMeshProUGUI labelPlaceFinal;

	[SerializeField] private TextMeshProUGUI labelNextScene;

	[SerializeField] private GameObject firstButtonMenu;
	[SerializeField] private GameObject firstButtonGameOver;

	private GameManager gameManager;
	private SoundManager soundManager;

	/// <summary>
	/// Until ShowGameOver records a real place, Again treats the player as not first and writes
	/// CanSpin 0.
	/// </summary>
	private int finishPlace = 999;

	[SerializeField] private GameObject canvas;



	private void Start() {
		ShowGameUI();

		// GameObject.Find returns null when no object has this exact name, and the chained
		// GetComponent call then throws.
		gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
		soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();
	}

	private void Update() {
		// F1 hides or shows the whole canvas, not just the active panel.
		if (Input.GetKeyDown(KeyCode.F1)) {
			ToggleUI();
		}
	}

	private void ToggleUI() {
		canvas.SetActive(!canvas.activeSelf);
	}

	/// <summary>
	/// At 10 seconds or less, every call plays a tick and turns the label red; this class never
	/// sets the colour back. For example, 5 shows "5 SECS".
	/// </summary>
	public void SetTimeLeft(int secondsLeft) {
		if (secondsLeft <= 10) {
			soundManager.PlayCountdownTick();
			labelTime.color = Color.red;
		}

		string displayText = string.Format("{0} SECS", secondsLeft);
		labelTime.text = displayText;
	}

	public void UpdateScore(float score) {
		labelScore.text = score.ToString();
	}

	private void HideAllPanels() {
		panelGameUI.SetActive(false);
		panelMenu.SetActive(false);
		panelGameOver.SetActive(false);
	}

	public void ShowMenu() {
		HideAllPanels();
		panelMenu.SetActive(true);
		// Focus is set from a coroutine so the newly activated panel exists before its button is
		// selected.
		StartCoroutine(ActivateButton(firstButtonMenu));
	}	

	public void ShowGameUI() {
		HideAllPanels();
		panelGameUI.SetActive(true);	
	}

	public void ShowGameOver(float score, float best, float average, int place) {
		// Kept so Again can tell whether the player came first.
		finishPlace = place;

		HideAllPanels();
		panelGameOver.SetActive(true);
		
		labelScoreTotal.text = string.Format("SCORE: {0}", score);
		labelScoreBest.text = string.Format("BEST: {0}", best);
		labelScoreAverage.text = string.Format("AVERAGE: {0}", average);		
		// For place 1, Ordinal returns "1ST!", so the label reads "YOU CAME 1ST!".
		labelPlaceFinal.text = string.Format("YOU CAME {0}", Ordinal(place));

		// The ad is invoked by method name, so renaming ShowAd silently stops it.
		StartCoroutine(ActivateButton(firstButtonGameOver));

		// IF MORE THAN TWO GAMES AND RANDOMIN RANGE 0-2 == 0 (points in next random is 33%) THEN
		if (PlayerPrefs.GetInt("TotalGames") > 2 && UnityEngine.Random.Range(0,3) == 0) {
			// AND SHOW ADVERT
			Invoke("ShowAd", 0.1f);
		}
	}	

	public void UpdatePlace() {
		// The '!' that Ordinal adds for first place is replaced by a space, so the HUD shows "1ST
		// ".
		labelPlace.text = string.Format("{0}", Ordinal(gameManager.CalculatePlace()).Replace('!',' '));


	}

	public void Again() {
		// CanSpin is read in the Wheel scene: 1 lets the wheel spin at once, and 0 sends the spin
		// through a rewarded ad.
		if (finishPlace == 1) {
			// IF PLAYER CAME 1ST THEN ALLOW A FREE SPIN OF THE WHEEL
			PlayerPrefs.SetInt("CanSpin", 1);
		} else {
			// IF NOT 1ST THEN SPINNING THE WHEEL NEEDS AN ADVERT
			PlayerPrefs.SetInt("CanSpin", 0);
		}

		GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
	}

	/// <summary>
	/// Waits one frame and then 0.25 s before selecting. Clearing the selection first makes
	/// re-selecting the same button still count as a change.
	/// </summary>
	private IEnumerator ActivateButton(GameObject button) {
		yield return null;

		float wait = 0.25f;
		yield return new WaitForSeconds(wait);

		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(button);

		button.GetComponent<Button>().Select();
	}

	public static string Ordinal(int number) {
		// DISPLAY NUMBERS AS FIRST, SECOND, ETC...
		string suffix = String.Empty;
    
		int ones = number % 10;
		// Decimal division and Floor give the tens digit. For example, 112 gives ones 2 and tens
		// 1, so the result is "112TH", not "112ND".
		int tens = (int)Math.Floor(number / 10M) % 10;
    
		if (tens == 1) {
			suffix = "th";
		} else {
			// Worked examples: 1 gives "1ST!", 22 gives "22ND", 13 gives "13TH" and 111 gives
			// "111TH".
			switch (ones) {
				case 1:
					suffix = "st!"; //YOU WIN!
					break;
				case 2:
					suffix = "nd";
					break;
				case 3:
					suffix = "rd";
					break;
				default:
					suffix = "th";
					break;
			}
		}
		return string.Format ("{0}{1}", number, suffix.ToUpper());
	}

	public void ShowAd() {
		// Does nothing when no ad manager object exists in the scene.
		if (GameObject.Find("Unity Ad Manager") != null) {
			GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowAd();
		}
	}


}
