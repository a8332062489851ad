/*
 * Turns each typed line into one action on the running game: the first word picks the command and
 * the rest is its argument. Waits, keys, clicks and hovers drive Engine.Frame themselves, and
 * clicks and hovers run as that frame's input step, wrapped by Try. Mouse and touch only set Input
 * state for later frames. A line that no case accepts prints the usage text.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The typed commands that stand in for the player's hands and eyes. One it can't carry out
/// prints a line saying why, and the game goes on.
/// </summary>
public static class Commands
{
	const string Usage = "wait S | key Escape/Q/F1/Space | click NAME | hover NAME | mouse X Y | mouse up | touch X Y | touch up | screen";

	public static void Run(string line)
	{
		// Splitting into at most two parts keeps the argument whole, so "click Button Skip" looks
		// for a button named "Button Skip".
		var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		var arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			// Each frame counts as 0.02 s, so "wait 1" runs 50 frames and "wait 0.005" rounds 0.25
			// down to none; a negative or unparsable time falls through to the usage line.
			case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0:
				for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame();
				break;
			// Enum.TryParse also accepts a number such as "7" and matches names case-sensitively,
			// so IsDefined rejects numbers that name no key.
			case "key" when Enum.TryParse<KeyCode>(arg, out var key) && Enum.IsDefined(key):
				Input.PressKey(key);
				// Running one frame right after the press lets that frame's Update see the key
				// before EndFrame clears it.
				Engine.Frame();
				break;
			case "click":
				Engine.Frame(Try(() =>
				{
					var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == arg);
					if (button == null) Console.WriteLine("no active button named " + arg);
					else button.onClick.Invoke();
				}));
				break;
			case "hover":
				Engine.Frame(Try(() =>
				{
					var target = GameObject.Find(arg);
					if (target == null) Console.WriteLine("no active object named " + arg);
					else foreach (var handler in target.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(new PointerEventData());
				}));
				break;
			case "mouse" when arg == "up":
				Input.mouseHeld = false;
				break;
			case "mouse" when Point(arg) is Vector2 mouse:
				Input.mouseHeld = true;
				Input.mousePosition = new Vector3(mouse.x, mouse.y);
				break;
			case "touch" when arg == "up":
				Input.SetTouch(null);
				break;
			case "touch" when Point(arg) is Vector2 finger:
				Input.SetTouch(finger);
				break;
			case "screen":
				PrintScreen();
				break;
			default:
				Console.WriteLine($"can't do \"{line.Trim()}\"; the commands are: {Usage}");
				break;
		}
	}

	/// <summary>
	/// Needs exactly two numbers in invariant format, so "mouse 10" or "mouse 10,5 3" gives null
	/// and the line falls to the usage text.
	/// </summary>
	static Vector2? Point(string arg)
	{
		var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
			&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) ? new Vector2(x, y) : null;
	}

	static Action Try(Action act) => () =>
	{
		try
		{
			act();
		}
		catch (Exception e)
		{
			Console.WriteLine($"[error] {e.GetType().Name}: {e.Message}");
		}
	};

	/// <summary>
	/// Each active label with text and each active image with a sprite, in scene order, then the
	/// buttons, the selected and highlighted ones, and what GUI drew in the last frame.
	/// </summary>
	static void PrintScreen()
	{
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		// One pass over every component keeps labels and images in scene order; a colour is
		// appended only when it is not white.
		foreach (var c in Object.FindObjectsOfType<Component>())
		{
			if (c is TMP_Text label && label.text != "")
				Console.WriteLine($"{label.gameObject.name}: {label.text}" + (label.color == Color.white ? "" : " " + label.color));
			else if (c is Image image && image.sprite != null)
				Console.WriteLine($"{image.gameObject.name}: [{image.sprite.name}]" + (image.color == Color.white ? "" : " " + image.color));
		}
		Console.WriteLine("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)));
		var selected = EventSystem.current?.currentSelectedGameObject;
		if (selected) Console.WriteLine("selected: " + selected.name);
		var highlighted = Object.FindObjectsOfType<Selectable>().Where(s => s.isPointerInside).Select(s => s.gameObject.name).ToList();
		if (highlighted.Count > 0) Console.WriteLine("highlighted: " + string.Join(", ", highlighted));
		GUI.drawn.ForEach(d => Console.WriteLine("gui: " + d));
	}
}
