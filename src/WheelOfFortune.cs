/*
 * Spins an eight-segment prize wheel one notch at a time, ticking on each notch and slowing down
 * before it stops. At Start it draws eight rewards at random from a pool and shows their sprites.
 * After a spin the angle is rounded to a multiple of 45 degrees and mapped to a segment, and one
 * second later the reward is handed to WheelManager. Spin uses up the CanSpin preference, and
 * coroutineAllowed keeps a spin from starting while one is running or after LockWheel, until
 * ReSpin sets it again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class WheelOfFortune : MonoBehaviour {

	[SerializeField] private Transform wheelTransform;

	/// <summary>
	/// Seconds between notches; the delay eases from the start value toward the end value as the
	/// wheel slows.
	/// </summary>
	[SerializeField] private float notchDurationStart = 0.1f;
	[SerializeField] private float notchDurationEnd = 0.4f;

	/// <summary>
	/// Integer Random.Range excludes the maximum, so the defaults give 20 to 29 notches.
	/// </summary>
	[SerializeField] private int spinLengthMin = 20;
	[SerializeField] private int spinLengthMax = 30;

	/// <summary>
	/// Degrees turned per notch.
	/// </summary>
	[SerializeField] private float rotateAmount = 6.125f;

	[SerializeField] private AudioClip audioTick;

	[SerializeField] private Reward[] possibleRewards;
	/// <summary>
	/// Eight rewards drawn from possibleRewards, with repeats allowed; index i is segment i.
	/// </summary>
	private Reward[] rewards;

	/// <summary>
	/// Must hold no more than eight images, because each one reads rewards at the same index.
	/// </summary>
	[SerializeField] private Image[] rewardImages;

	private int randomValue;
	private float timeInterval;
	private int finalAngle;
	private bool coroutineAllowed = true;
	/// <summary>
	/// Every completed spin replaces this value, since the rounded angle always matches one of the
	/// switch cases.
	/// </summary>
	private int winSegment = -99;
	private AudioSource audioSource;

	private WheelManager wheelManager;

	/// <summary>
	/// Read by WheelManager.ClaimReward.
	/// </summary>
	public Reward WonReward;

	void Start() {
		if (wheelTransform == null) wheelTransform = transform;

		wheelManager = GameObject.Find("Wheel Manager").GetComponent<WheelManager>();

		audioSource = GetComponent<AudioSource>();
		
		AssignRewards();
		SetRewardImages();
	}

	private void AssignRewards() {
		// ASSIGN 8 RANDOM REWARDS
		rewards = new Reward[8];
		for (int i=0; i<rewards.Length; i++) {
			// possibleRewards must not be empty: Range(0,0) returns 0 and the index would be out
			// of bounds.
			rewards[i] = possibleRewards[Random.Range(0,possibleRewards.Length)];
		}
	}

	private void SetRewardImages() {
		for (int i=0; i<rewardImages.Length; i++) {
			Sprite sprite = wheelManager.GetRewardSprite(rewards[i]);
			rewardImages[i].sprite = sprite;
		}
	}

	void Update() {
		
	}

	public void Spin() {
		// Ignored while a spin is running or after LockWheel.
		if (!coroutineAllowed) return;

		if (PlayerPrefs.GetInt("CanSpin") == 1) {
			StartCoroutine(Spinning());
		} else {
			// NOT ALLOWED TO SPIN FREE, SHOW A VIDEO AD INSTEAD
			wheelManager.ShowWait();
			GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd();
		}

		// Cleared on both paths, so a free spin can be used only once.
		PlayerPrefs.SetInt("CanSpin", 0);
	}

	public void LockWheel() {
		coroutineAllowed = false;
	}

	/// <summary>
	/// Re-enables spinning and clears the previous prize, then requests a rewarded ad; it does not
	/// start Spinning itself.
	/// </summary>
	public void ReSpin() {
		WonReward = Reward.NONE;
		coroutineAllowed = true;
		GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd();
	}

	private IEnumerator Spinning() {
		coroutineAllowed = false;

		// For example, the defaults can give 24, which means 24 notches of 6.125 degrees each.
		randomValue = Random.Range(spinLengthMin, spinLengthMax);
		timeInterval = notchDurationStart;

		for (int i=0; i<randomValue; i++) {
			wheelTransform.Rotate(0f, 0f, rotateAmount);
			// t is i/n/4, which stays below 0.25. Each step moves the current delay a little
			// toward notchDurationEnd; for n = 20 and i = 10, t is 0.125.
			timeInterval = Mathf.SmoothStep(timeInterval, notchDurationEnd, (float)i / randomValue / 4);
			audioSource.PlayOneShot(audioTick);
			yield return new WaitForSeconds(timeInterval);
		}


		// INCASE YOU SPIN IT SO IT LANDS BETWEEN SEGMENTS, DO THIS TO ALIGN TO LAST TICK
		if (Mathf.RoundToInt(wheelTransform.eulerAngles.z) % (rotateAmount/2) != 0) {
			// With the default 6.125, a whole-degree angle is a multiple of 3.0625 only at
			// multiples of 49. So this extra notch is added on most spins.
			wheelTransform.Rotate(0f, 0f, rotateAmount);
			audioSource.PlayOneShot(audioTick);
		}

		// CALCULATE WIN SPOT
		finalAngle = (Mathf.RoundToInt(wheelTransform.eulerAngles.z / 45) * 45);
		// Rounds to the nearest 45 degrees. For example, 100 gives 2.22, then 2, then 90, which is
		// segment 2. 350 gives 7.78, then 8, then 360, so 360 also maps to segment 0.
		switch (finalAngle) {
			case 0: {
				winSegment = 0; 
				break;
			} case 360: {
				winSegment = 0; 
				break;
			} case 45: {
				winSegment = 1; 
				break;
			} case 90: {
				winSegment = 2; 
				break;
			} case 135: {
				winSegment = 3; 
				break;
			} case 180: {
				winSegment = 4; 
				break;
			} case 225: {
				winSegment = 5; 
				break;
			} case 270: {
				winSegment = 6; 
				break;
			} case 315: {
				winSegment = 7; 
				break;
			}
		}

		print("YOU WIN " + winSegment + " (" + finalAngle + ")");

		// GiveReward is called by name after one second. coroutineAllowed stays false, so Spin
		// does nothing until ReSpin.
		Invoke("GiveReward", 1f);
	}

	private void GiveReward() {
		// Turns the segment index into the prize that WheelManager will pay out on ClaimReward.
		WonReward = rewards[winSegment];
		wheelManager.ShowPanelReward(WonReward);
	}	

}
