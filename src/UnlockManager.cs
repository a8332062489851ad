using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// HANDLES BUYING AND EQUIPPING COLOURS AND HATS. THE GEM BALANCE AND UNLOCK FLAGS ARE KEPT IN
/// PLAYERPREFS.
/// </summary>
public class UnlockManager : MonoBehaviour {

	[SerializeField] private Color[] colourList;

	[SerializeField] private GameObject imageLock;

	[SerializeField] private TextMeshProUGUI labelGemCostHat;
	
	[SerializeField] private TextMeshProUGUI labelChooseHat;

	private MainMenuManager mainMenuManager;

	private AvatarCustomiser avatar;

	private int currentSelectedHat;

	private Quaternion startRot;

	/// <summary>
	/// 14 IS CAP_BLUE, THE LAST REAL HAT. LAST_HAT (15) IS NEVER REACHED BY CYCLING.
	/// </summary>
	private int maxHatNumber = (int)Hat.CAP_BLUE;

	void Start () {
		mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
		avatar = GameObject.Find("Avatar").GetComponent<AvatarCustomiser>();

		// THE SAVED INDEX MUST BE INSIDE COLOURLIST. A FIRST RUN READS 0, THE DEFAULT COLOUR.
		Color currentColour = colourList[PlayerPrefs.GetInt("Model Colour")];
		avatar.SetBodyColour(currentColour);

		// THE PARENT'S ROTATION IS KEPT SO EACH HAT CHANGE CAN RESET THE PREVIEW TO FACE FORWARD.
		startRot = avatar.transform.parent.rotation;

		currentSelectedHat = PlayerPrefs.GetInt("Hat");
	}

	void Update () {
		
	}

	public void SelectColourClicked(int desiredColour) {
		
		// IF CAN PLAYER EQUIP THIS COLOUR NOW?
		if (IsColourUnlocked(desiredColour)) {
			// SET NEW COLOUR PREFERENCE NOW		
			PlayerPrefs.SetInt("Model Colour", desiredColour);
			avatar.SetBodyColour(colourList[desiredColour]);

			mainMenuManager.ShowPanelMain();

		} else if (CanAffordColour(desiredColour)) {
			// UNLOCK THE NEW COLOUR
			UnlockColour(desiredColour);
			// UPDATE GEM COUNT ON SCREEN
			mainMenuManager.UpdateTotalGems();
			// PLAY UNLOCK AUDIO
			mainMenuManager.PlayAudioUnlock();	

			// SET UP ALL COLOUR BUTTONS AT ONCE TO GET A LOT OF JELLY!
			foreach (ColourButton colourButton in FindObjectsOfType<ColourButton>()) {
				// BUYING ONE COLOUR CHANGES THE GEM BALANCE, SO EVERY BUTTON REFRESHES ITS OWN
				// STATE.
				colourButton.SetUp();
			}	
		} else {
			// PLAY ERROR AUDIO
			mainMenuManager.PlayAudioError();
		}
	}

	public void NextHat() {
		currentSelectedHat ++;
		// CYCLING WRAPS BOTH WAYS: PAST 14 GOES TO 0 (NONE), AND BELOW 0 GOES TO 14.
		if (currentSelectedHat > maxHatNumber) {
			currentSelectedHat = 0;
		}
		UpdateHat();
	}

	public void PreviousHat() {
		currentSelectedHat --;
		if (currentSelectedHat < 0) {
			currentSelectedHat = maxHatNumber;
		}
		UpdateHat();
	}

	public void ResetHat() {
		// THIS ONLY RESETS THE INDEX. CALL UPDATEHAT() TO REDRAW THE PREVIEW.
		currentSelectedHat = PlayerPrefs.GetInt("Hat");
	}

	public void UpdateHat() {
		avatar.SetHat((Hat)currentSelectedHat);
		avatar.transform.parent.rotation = startRot;

		bool isUnlocked = IsHatUnlocked(currentSelectedHat);
		imageLock.SetActive(!isUnlocked);
		labelGemCostHat.gameObject.SetActive(!isUnlocked);
		if (!isUnlocked) {
			labelGemCostHat.text = GetHatCost(currentSelectedHat).ToString();
			labelChooseHat.text = "UNLOCK";
		} else {
			labelChooseHat.text = "CHOOSE";
		}
	}

	public void SelectHat() {
		// IF CAN PLAYER EQUIP THIS HAT NOW?
		if (IsHatUnlocked(currentSelectedHat)) {
			// SET NEW HAT PREFERENCE NOW		
			PlayerPrefs.SetInt("Hat", currentSelectedHat);
			mainMenuManager.ShowPanelMain();

		} else if (CanAffordHat(currentSelectedHat)) {
			// UNLOCK THE NEW HAT
			UnlockHat(currentSelectedHat);
			// SET THIS AS NEW HAT
			PlayerPrefs.SetInt("Hat", currentSelectedHat);
			// UPDATE GEM COUNT ON SCREEN
			mainMenuManager.UpdateTotalGems();
			// PLAY UNLOCK AUDIO
			mainMenuManager.PlayAudioUnlock();	
			// BACK TO MAIN
			mainMenuManager.ShowPanelMain();
			
		} else {
			// PLAY ERROR AUDIO
			mainMenuManager.PlayAudioError();
		}
	}

	// COSTS

	public static int GetColourCost(int number) {
		// EVERY COLOUR COSTS THE SAME. THE INDEX IS ACCEPTED ONLY SO COSTS COULD DIFFER LATER
		// WITHOUT CHANGING CALLERS.
		return (10);
	}

	public static int GetHatCost(int number) {
		return (15);
	}

	// COST CHECKERS

    public static bool CanAffordColour(int number) {
        return (PlayerPrefs.GetInt("Gems") >= GetColourCost(number));
	}

	public static bool CanAffordHat(int number) {
        return (PlayerPrefs.GetInt("Gems") >= GetHatCost(number));
	}

	// STANDARD CHECKERS

	public static bool IsColourUnlocked(int number) {
		// INDEX 0 NEEDS NO SAVED FLAG. OTHER INDEXES ARE UNLOCKED ONLY WHEN "COLOURUNLOCKEDN" IS
		// 1.
		if (number == 0) {
			// FOR THE FIRST "DEFAULT" COLOUR OPTION THESE ARE ALWAYS UNLOCKED BY DEFAULT
			return true;
		}
		return (PlayerPrefs.GetInt("ColourUnlocked" + number) == 1);
	}

	public static bool IsHatUnlocked(int number) {
		if (number == 0) {
			// FOR THE FIRST "NONE" HAT OPTION THEY ARE ALWAYS UNLOCKED BY DEFAULT
			return true;
		}
		// THE WHEEL WRITES THE SAME "HATUNLOCKEDN" KEY USING THE HAT ENUM VALUE, SO BOTH PATHS
		// MUST USE MATCHING NUMBERS.
		return (PlayerPrefs.GetInt("HatUnlocked" + number) == 1);
	}

	// STANDARD UNLOCKERS
	
	public static void UnlockColour(int number) {
		// REMOVE GEMS FROM TOTAL FOR COST OF ITEM
		int totalGems = PlayerPrefs.GetInt("Gems");
		// THE BALANCE IS CLAMPED AT 0. WITH 7 GEMS, A 10-GEM COLOUR LEAVES 0, NOT -3. CALLERS
		// CHECK CANAFFORDCOLOUR FIRST.
		totalGems -= GetColourCost(number);
		if (totalGems < 0) totalGems = 0;
		PlayerPrefs.SetInt("Gems", totalGems);		

		// PUT COLOUR AS UNLOCKED
		// SET COLOUR UNLOCKED
		PlayerPrefs.SetInt("ColourUnlocked" + number, 1);
	}

	public static void UnlockHat(int number) {
		// REMOVE GEMS FROM TOTAL FOR COST OF ITEM
		int totalGems = PlayerPrefs.GetInt("Gems");
		totalGems -= GetHatCost(number);
		if (totalGems < 0) totalGems = 0;
		PlayerPrefs.SetInt("Gems", totalGems);		

		// PUT AS UNLOCKED
		PlayerPrefs.SetInt("HatUnlocked" + number, 1);
	}
}
