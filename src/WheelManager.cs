/*
 * Runs the Wheel scene UI by switching between the wheel and reward panels, labelling the spin
 * button from the CanSpin preference, and forwarding spin, respin and pass to the WheelOfFortune.
 * WheelOfFortune calls back into ShowPanelReward, ShowWait and GetRewardSprite. ClaimReward
 * applies the won reward to PlayerPrefs, either adding gems or unlocking a hat, and then fades to
 * the game scene. A claimed flag makes the payout and any later respin happen at most once per
 * scene instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class WheelManager : MonoBehaviour {
	
	[SerializeField] private GameObject panelWheel;
	[SerializeField] private GameObject panelReward;

	[SerializeField] private GameObject firstButtonWheel;
	[SerializeField] private GameObject firstButtonReward;

	[SerializeField] private Image imageReward;

	[SerializeField] private AudioClip audioPrize;

	[SerializeField] private TextMeshProUGUI labelSpinButton;

	[SerializeField] private WheelOfFortune wheel;

	[SerializeField] private Image iconSpin;
	[SerializeField] private Sprite spriteWheel;
	[SerializeField] private Sprite spriteMovie;

	[SerializeField] private GameObject buttonSpin;
	[SerializeField] private GameObject buttonPass;
	[SerializeField] private GameObject labelWait;

	/// <summary>
	/// Set by the first ClaimReward call. After that, ClaimReward and ReSpin return immediately, so
	/// repeated clicks during the fade cannot pay out twice.
	/// </summary>
	private bool claimed;
	
	void Start() {
		ShowPanelWheel();
		UpdateSpinButton();
	}

	void Update() {
		
	}

	private void HideAllPanels() {
		panelWheel.SetActive(false);
		panelReward.SetActive(false);
	}	

	public void ShowPanelWheel() {
		HideAllPanels();

		panelWheel.SetActive(true);
		buttonSpin.SetActive(true);
		buttonPass.SetActive(true);		
		StartCoroutine(ActivateButton(firstButtonWheel));
	}

	/// <summary>
	/// Called by WheelOfFortune once the spin settles; it loads the prize sprite and plays the
	/// prize sound.
	/// </summary>
	public void ShowPanelReward(Reward reward) {
		HideAllPanels();

		panelReward.SetActive(true);

		Sprite rewardSprite = GetRewardSprite(reward);
		imageReward.sprite = rewardSprite;

		GetComponent<AudioSource>().PlayOneShot(audioPrize);
		StartCoroutine(ActivateButton(firstButtonReward));
	}

	public void Spin() {
		// Both buttons are hidden so the player cannot start a second spin or leave mid-spin.
		// WheelOfFortune decides whether to spin or request an ad.
		buttonSpin.SetActive(false);		
		buttonPass.SetActive(false);

		wheel.Spin();		
	}	

	public void ReSpin() {
		if (claimed) return;
		ShowPanelWheel();
		wheel.ReSpin();
	}	

	public void Pass() {
		// Locking the wheel makes any later Spin call return early while the scene fades out.
		wheel.LockWheel();
		FindObjectOfType<LevelChanger>().FadeToLevel("Game Scene");
	}

	public void ClaimReward() {
		if (claimed) return;
		claimed = true;

		// A reward not listed here, such as NONE, pays nothing but still leaves the scene.
		switch (wheel.WonReward) {
			case Reward.GEM5: AddGems(5); 					break;
			case Reward.GEM10: AddGems(10); 				break;
			case Reward.GEM25: AddGems(25); 				break;
			case Reward.HAT_PARTY_RED: 	UnlockHat(Hat.PARTY_RED); 	break;
			case Reward.HAT_PARTY_GREEN: UnlockHat(Hat.PARTY_GREEN);break;
			case Reward.HAT_PARTY_BLUE: UnlockHat(Hat.PARTY_BLUE); 	break;
			case Reward.HAT_CAP_RED: 	UnlockHat(Hat.CAP_RED); 	break;
			case Reward.HAT_CAP_GREEN: 	UnlockHat(Hat.CAP_GREEN); 	break;
			case Reward.HAT_CAP_BLUE: 	UnlockHat(Hat.CAP_BLUE);   	break;
		}		

		GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Game Scene");
	}

	/// <summary>
	/// Adds to the stored total with no upper limit.
	/// </summary>
	private void AddGems(int amount) {
		int totalGems = PlayerPrefs.GetInt("Gems");
		totalGems += amount;
		PlayerPrefs.SetInt("Gems", totalGems);
	}

	/// <summary>
	/// Writes the same "HatUnlocked" key that UnlockManager checks, but charges no gems.
	/// </summary>
	private void UnlockHat(Hat hat) {
		PlayerPrefs.SetInt("HatUnlocked" + (int)hat, 1);
	}

	/// <summary>
	/// Same selection routine as in UIManager, with a 0.1 s delay instead of 0.25 s.
	/// </summary>
	private IEnumerator ActivateButton(GameObject button) {
		yield return null;

		float wait = 0.1f;
		yield return new WaitForSeconds(wait);

		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(button);

		button.GetComponent<Button>().Select();
	}

	public void UpdateSpinButton() {
		// CanSpin 1 shows "SPIN" with the wheel sprite; any other value shows "FREE SPIN" with the
		// movie sprite.
		bool canSpin = PlayerPrefs.GetInt("CanSpin") == 1;

		string buttonText = canSpin ? "SPIN" : "FREE SPIN";
		labelSpinButton.text = buttonText;

		iconSpin.sprite = canSpin ? spriteWheel : spriteMovie;

	}

    public Sprite GetRewardSprite(Reward reward) {
		// Builds the path from the lower-cased enum name, so GEM5 loads "Rewards/reward_gem5". It
		// returns null when no sprite exists at that path.
		return Resources.Load("Rewards/reward_" + reward.ToString().ToLower(), typeof(Sprite)) as Sprite;
    }

	/// <summary>
	/// Used on the ad path; the pass button reappears so the player can leave while waiting.
	/// </summary>
	public void ShowWait() {
		labelWait.SetActive(true);
		buttonPass.SetActive(true);
	}	
    
	public void HideWait() {
		labelWait.SetActive(false);
	}
}
