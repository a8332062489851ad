using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using Xunit;

// The engine is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from nothing: no objects, no saved prefs, a fixed seed, unpaid products and
/// finished ads; it plays the host's scenes through the host's commands and reads what they print.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new();

	protected GameTest()
	{
		Console.SetOut(output);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		AudioListener.pause = false;
		Input.mouseHeld = false;
		Input.SetTouch(null);
		Monetization.result = ShowResult.Finished;
		UnityPurchasing.paid.Clear();
		Scenes.Register();
	}

	/// <summary>
	/// Loads the scene after saving the given prefs, and returns what the load printed.
	/// </summary>
	protected string Load(string scene, params (string key, int value)[] prefs)
	{
		foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
		return Printed(() => Engine.Load(scene));
	}

	/// <summary>
	/// Runs the commands and returns what they printed, which must hold no error.
	/// </summary>
	protected string Run(params string[] commands) => Printed(() => Array.ForEach(commands, Commands.Run));

	string Printed(Action act)
	{
		var start = output.GetStringBuilder().Length;
		act();
		var text = output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
		Assert.DoesNotContain("[error]", text);
		return text;
	}

	protected static GameObject Find(string name) => GameObject.Find(name);

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static bool Shown(string name) => GameObject.Find(name) != null;

	protected static string Text(string label) => Find<TMP_Text>(label).text;

	protected static string Selected => EventSystem.current.currentSelectedGameObject?.name;

	public void Dispose() => Console.SetOut(console);
}
