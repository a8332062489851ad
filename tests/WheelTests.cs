/*
 * Drives the reward wheel scene through its two entry states. With CanSpin set, a spin ticks and
 * stops on one of eight 45-degree segments, a rewarded ad allows a re-spin, and Claim pays once.
 * Without CanSpin, an ad unlocks the spin, and Pass returns to the game without spinning.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WheelTests : GameTest
{
	[Fact]
	public void FreeSpinLandsOnASegmentReSpinsAfterAnAdAndClaimPaysOnce()
	{
		Load("Wheel", ("CanSpin", 1));
		var wheel = Find<WheelOfFortune>("Wheel");
		var segments = Enumerable.Range(0, 8).Select(i => Find<Image>("Reward " + i)).ToArray();
		Assert.Equal("SPIN", Text("Label Spin"));
		Run("wait 0.2");
		Assert.Equal("Spin", Selected);
		// The log gives the winning segment and the final angle. The angle mod 360 must equal
		// segment × 45: for example, segment 3 at 855 gives 855 % 360 = 135.
		var printed = Run("click Spin", "wait 15");
		Assert.True(Regex.Matches(printed, @"\[sound\] tick").Count >= 20);
		var win = Regex.Match(printed, @"YOU WIN (\d) \((\d+)\)");
		Assert.Equal(int.Parse(win.Groups[1].Value) * 45, int.Parse(win.Groups[2].Value) % 360);
		Assert.True(Shown("Panel Reward"));
		Assert.Equal("Claim", Selected);
		Assert.Equal(segments[int.Parse(win.Groups[1].Value)].sprite, Find<Image>("Image Reward").sprite);
		Assert.Equal("reward_" + wheel.WonReward.ToString().ToLower(), Find<Image>("Image Reward").sprite.name);
		// Spinning uses up the saved free spin.
		Assert.Equal(0, PlayerPrefs.GetInt("CanSpin"));

		// ReSpin plays a rewarded ad, clears the win and returns to the wheel panel, which shows
		// SPIN 5 s later.
		Assert.Contains("[ad] rewardedVideo", Run("click ReSpin"));
		Assert.Equal(Reward.NONE, wheel.WonReward);
		Assert.True(Shown("Panel Wheel"));
		Run("wait 5");
		Assert.Equal("SPIN", Text("Label Spin"));
		Run("click Spin", "wait 15");
		var reward = wheel.WonReward.ToString();

		// Claim is clicked twice but pays once: a GEM reward sets Gems to its trailing number, and
		// any other reward unlocks the Hat named after a four-character prefix.
		Run("click Claim", "click Claim");
		if (reward.StartsWith("GEM")) Assert.Equal(int.Parse(reward[3..]), PlayerPrefs.GetInt("Gems"));
		else Assert.Equal(1, PlayerPrefs.GetInt("HatUnlocked" + (int)Enum.Parse<Hat>(reward[4..])));
		Assert.Contains("[scene] Game Scene", Run("wait 1"));
	}

	[Fact]
	public void WithoutAFreeSpinAnAdMakesItFreeAndPassLocksTheWheel()
	{
		Load("Wheel");
		Assert.Equal("FREE SPIN", Text("Label Spin"));
		// Without a free spin, Spin plays an ad instead of spinning and shows the wait label and
		// Pass; 5 s later CanSpin is 1.
		var printed = Run("click Spin");
		Assert.Contains("[ad] rewardedVideo", printed);
		Assert.DoesNotContain("[sound] tick", printed);
		Assert.True(Shown("Label Wait"));
		Assert.True(Shown("Pass"));
		Assert.False(Shown("Spin"));

		Run("wait 5");
		Assert.Equal("SPIN", Text("Label Spin"));
		Assert.False(Shown("Label Wait"));
		Assert.Equal(1, PlayerPrefs.GetInt("CanSpin"));

		// Pass returns to the game scene before the following Spin click can start a spin.
		printed = Run("click Pass", "click Spin", "wait 1");
		Assert.DoesNotContain("[sound] tick", printed);
		Assert.Contains("[scene] Game Scene", printed);
	}
}
