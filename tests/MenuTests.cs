/*
 * Plays the menu scenes through the host's commands and checks what they print, the prefs they
 * save and which panels are shown or selected. Each test loads Splash or Main Menu with chosen
 * prefs, runs clicks, hovers, keys and waits, then asserts on printed tags such as [scene],
 * [sound], [ad] and [log]. Purchases stay declined until a test adds a product id to
 * UnityPurchasing.paid, so each purchase test checks the refusal first and the delivery after.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SplashGoesOnAfterSixSecondsOrThroughItsButtons()
	{
		Load("Splash");
		// The scene must still stand after 5.9 seconds and change after 0.1 more, which pins the
		// switch to six seconds.
		Assert.DoesNotContain("[scene]", Run("wait 5.9"));
		Assert.Contains("[scene] Main Menu", Run("wait 0.1"));

		Load("Splash");
		// Because the two lines are matched as one string, this also proves the link is opened
		// before the scene changes.
		Assert.Contains("[url] https://apps.apple.com/app/id0000000000\n[scene] Main Menu", Run("click Button Open Ad"));
		Load("Splash");
		Assert.Contains("[scene] Main Menu", Run("click Button Skip"));
	}

	[Fact]
	public void MainMenuShowsGemsAndBannerAndSelectsPlay()
	{
		var printed = Load("Main Menu", ("Gems", 42)) + Run("wait 0.2", "screen");
		// The saved 42 gems are shown padded to four digits.
		Assert.Contains("Label Gems: 0042", printed);
		Assert.Contains("[ad] banner shown", printed);
		Assert.Contains("selected: Play", printed);
		Assert.False(AudioListener.pause);
		Assert.True(Shown("Panel Main"));
		Assert.False(Shown("Panel Colour"));
	}

	[Fact]
	public void BoughtNoAdsAndSavedMuteAreApplied()
	{
		var printed = Load("Main Menu", ("NoAds", 1), ("MuteAudio", 1)) + Run("wait 1");
		Assert.DoesNotContain("[ad] banner", printed);
		Assert.False(Shown("Button No Ads"));
		Assert.True(AudioListener.pause);
	}

	[Theory]
	[InlineData("Colours", "Panel Colour", "Button Colour 0")]
	[InlineData("Hats", "Panel Hat", "Hat Next")]
	public void PanelsSwitchAndSelectTheirFirstButton(string button, string panel, string first)
	{
		Load("Main Menu");
		Run("click " + button, "wait 0.2");
		Assert.True(Shown(panel));
		Assert.False(Shown("Panel Main"));
		Assert.Equal(first, Selected);

		Run("click Back", "wait 0.2");
		Assert.True(Shown("Panel Main"));
		Assert.Equal("Play", Selected);

		// Escape closes Options and brings back the main panel, without going through the Back
		// button.
		Run("click Options", "key Escape");
		Assert.True(Shown("Panel Main"));
		Assert.False(Shown("Panel Options"));
	}

	[Fact]
	public void ColourShopChoosesBuysOrRefuses()
	{
		Load("Main Menu", ("Gems", 10));
		// The 10 saved gems buy colour 1 and leave 0, so its price is 10.
		var printed = Run("click Colours", "click Button Colour 1");
		Assert.Contains("[sound] unlock", printed);
		Assert.Equal(0, PlayerPrefs.GetInt("Gems"));
		Assert.False(Shown("Lock 1"));
		Assert.True(Shown("Lock 2"));

		// A second click on colour 1, now unlocked, chooses it instead of buying it, and the menu
		// returns to the main panel.
		Run("click Button Colour 1", "wait 0.1");
		Assert.Equal("0000", Text("Label Gems"));
		Assert.Equal(1, PlayerPrefs.GetInt("Model Colour"));
		Assert.True(Scenes.Colours[1] == Find<Renderer>("Body").material.color);
		Assert.True(Shown("Panel Main"));

		// With 0 gems left, colour 2 is refused with the error sound, and the chosen colour stays
		// 1.
		Assert.Contains("[sound] error", Run("click Colours", "click Button Colour 2"));
		Assert.Equal(0, PlayerPrefs.GetInt("ColourUnlocked2"));
		Assert.Equal(1, PlayerPrefs.GetInt("Model Colour"));
	}

	[Fact]
	public void HatShopCyclesPreviewsAndBuys()
	{
		Load("Main Menu", ("Gems", 15), ("HatUnlocked3", 1));
		// Hat 1, the bowler, is previewed locked at a price of 15.
		Run("click Hats", "click Hat Next");
		Assert.True(Shown("Hat Lock"));
		Assert.Equal("15", Text("Label Hat Cost"));
		Assert.Equal("UNLOCK", Text("Label Choose"));
		Assert.Equal("hat_bowler(Clone)", Find("Head").transform.GetChild(0).gameObject.name);

		Run("click Hat Previous");
		Assert.Equal("CHOOSE", Text("Label Choose"));
		Assert.False(Shown("Hat Lock"));
		Assert.Equal(0, Find("Head").transform.childCount);
		// Previous from hat 0 reaches the blue cap, and Next from the cap comes back to hat 0,
		// which shows no model.
		Run("click Hat Previous");
		Assert.Equal("hat_cap_blue(Clone)", Find("Head").transform.GetChild(0).gameObject.name);
		Run("click Hat Next");
		Assert.Equal(0, Find("Head").transform.childCount);

		// Three steps from hat 0 reach hat 3, unlocked by the saved pref, so choosing it costs
		// nothing and plays no sound.
		Run("click Hat Next", "click Hat Next", "click Hat Next");
		Assert.DoesNotContain("[sound]", Run("click Hat Choose"));
		Assert.Equal(3, PlayerPrefs.GetInt("Hat"));
		Assert.Equal(15, PlayerPrefs.GetInt("Gems"));

		// The shop reopens on the worn hat 3, so one Previous shows hat 2, and buying it takes all
		// 15 gems.
		Run("click Hats", "click Hat Previous");
		Assert.Contains("[sound] unlock", Run("click Hat Choose"));
		Assert.Equal(2, PlayerPrefs.GetInt("Hat"));
		Assert.Equal(1, PlayerPrefs.GetInt("HatUnlocked2"));
		Assert.Equal("0000", Text("Label Gems"));
		Assert.True(Shown("Panel Main"));
		Assert.Equal("hat_top(Clone)", Find("Head").transform.GetChild(0).gameObject.name);

		// Hat 1 also costs 15 but only 0 gems remain, so the purchase is refused and hat 2 stays
		// worn.
		Run("click Hats", "click Hat Previous");
		Assert.Contains("[sound] error", Run("click Hat Choose"));
		Assert.Equal(2, PlayerPrefs.GetInt("Hat"));
	}

	[Fact]
	public void OptionsToggleAudioAndControls()
	{
		Load("Main Menu");
		// The first Audio click mutes and saves MuteAudio as 1, and the second unmutes.
		Run("click Options", "click Audio");
		Assert.Equal("OFF", Text("Label Audio"));
		Assert.True(AudioListener.pause);
		Assert.Equal(1, PlayerPrefs.GetInt("MuteAudio"));
		Run("click Audio");
		Assert.Equal("ON", Text("Label Audio"));
		Assert.False(AudioListener.pause);

		Assert.Equal("TOUCH", Text("Label Controls"));
		Run("click Controls");
		Assert.Equal("FOLLOW", Text("Label Controls"));
		// The FOLLOW choice made in the menu must reach the Player's Runner after the game scene
		// loads.
		Load("Game Scene");
		Assert.Equal(ControlMethod.FOLLOW, Find<Runner>("Player").Controls);
	}

	[Fact]
	public void NoAdsIsRefusedUnpaidAndDeliveredOncePaid()
	{
		Load("Main Menu");
		// The unpaid product is declined by the store and the listener logs the failure, so the
		// pref stays 0 and the button stays shown.
		Assert.Contains("[log] UnityIAP.OnPurchaseFailed(UnityEngine.Purchasing.Product, PaymentDeclined)", Run("click Button No Ads"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
		Assert.True(Shown("Button No Ads"));

		UnityPurchasing.paid.Add(UnityIAP.PRODUCT_NOADS);
		Assert.Contains("[ad] banner hidden", Run("click Button No Ads"));
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.False(Shown("Button No Ads"));
	}

	[Fact]
	public void RestoreBringsBackOnlyWhatWasPaid()
	{
		Load("Main Menu");
		// With nothing paid, Restore delivers nothing.
		Assert.DoesNotContain("NoAds Purchased", Run("click Restore"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));

		UnityPurchasing.paid.Add(UnityIAP.PRODUCT_NOADS);
		Assert.Contains("[log] IAPLog: NoAds Purchased successfully", Run("click Restore"));
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.False(Shown("Button No Ads"));
	}

	[Fact]
	public void HoveringSelectsAndDeselectingClearsTheHighlight()
	{
		Load("Main Menu");
		// Hovering a button selects it; hovering Hats then deselects Colours and clears Colours'
		// highlight.
		Run("wait 0.2", "hover Colours");
		Assert.Equal("Colours", Selected);
		Assert.True(Find<Button>("Colours").isPointerInside);
		Run("hover Hats");
		Assert.Equal("Hats", Selected);
		Assert.False(Find<Button>("Colours").isPointerInside);
	}
}
