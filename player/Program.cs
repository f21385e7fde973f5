/*
 * Runs the game from a terminal instead of a screen. Main turns the flags into a save folder and
 * the two Scenes switches, Start builds a fresh world on that folder and loads Logo, and each line
 * of standard input then goes to Execute. Execute turns a line into one input (a click, typed
 * text, a tap, a wait, a pause or resume, a native message) and follows it with one frame so the
 * game reacts; show and quit skip that frame. Show lists what is on screen, naming each object by
 * its path from the root.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// The player: does the engine's part. It loads Logo, then reads commands from standard input, one
/// a line, and after each runs the game on; what the game does is printed as it happens.
/// </summary>
public static class Program
{
	private const string Usage = "commands: click PATH | type PATH TEXT | tap | wait SECONDS | pause | resume | send OBJECT METHOD [ARG] | show | quit";

	public static int Main(string[] args)
	{
		string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-save");
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--save":
				// --save consumes the next argument, so "--save dir --debug-mode" sets both the
				// folder and the switch.
				save = args[++i];
				break;
			case "--debug-mode":
				// Set before Start, so Common copies them onto the SaveData of every scene it
				// builds.
				Scenes.DebugMode = true;
				break;
			case "--delete-all-data":
				Scenes.DeleteAllData = true;
				break;
			default:
				Console.Error.WriteLine("usage: Player [--save FOLDER] [--debug-mode] [--delete-all-data]");
				return 2;
			}
		}
		Start(save);
		Console.WriteLine(Usage);
		string line;
		// Quitted is tested before each read, so a quit, whether typed or done by the game, ends
		// the loop without waiting for more input.
		while (!Engine.Quitted && (line = Console.ReadLine()) != null)
		{
			Execute(line);
		}
		if (!Engine.Quitted)
		{
			Application.Quit();
		}
		return 0;
	}

	/// <summary>A new world on that save folder, with Logo loaded and its first frame run.</summary>
	public static void Start(string saveFolder)
	{
		Engine.Reset(saveFolder);
		Scenes.Register();
		Engine.LoadScene(ConstNames.SCENE_LOGO);
		Engine.Frame();
	}

	public static void Execute(string line)
	{
		// At most three pieces, the last keeping its inner spaces: "type Name hello world" gives
		// type, Name and "hello world".
		var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		var command = words.Length == 0 ? "" : words[0];
		var path = words.Length > 1 ? words[1] : null;
		float seconds = 0;
		if (command == "click" && path != null)
		{
			var button = GameObject.Find(path)?.GetComponent<Button>();
			if (button == null || !button.interactable)
			{
				Console.WriteLine(button == null ? "no active button " + path : "button " + path + " is not interactable");
				return;
			}
			// Reached only for an active, interactable button; Safely logs a handler's exception
			// instead of ending the player.
			Engine.Safely(button.onClick.Invoke);
		}
		else if (command == "type" && path != null)
		{
			var field = GameObject.Find(path)?.GetComponent<InputField>();
			if (field == null)
			{
				Console.WriteLine("no active input field " + path);
				return;
			}
			field.text = words.Length > 2 ? words[2] : "";
			// The handler gets the new text, as when editing ends; with no text given the field is
			// emptied.
			Engine.Safely(() => field.onEndEdit.Invoke(field.text));
		}
		else if (command == "tap")
		{
			Engine.Tap();
		}
		else if (command == "wait" && float.TryParse(path, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
		{
			Engine.Run(seconds);
		}
		else if (command == "pause" || command == "resume")
		{
			Engine.Pause(command == "pause");
		}
		else if (command == "send" && words.Length > 2)
		{
			// The rest splits once more: "send Obj Cb a b" calls Cb on Obj with "a b", or with
			// null when nothing follows the method.
			var rest = words[2].Split(new[] { ' ' }, 2);
			Engine.Send(path, rest[0], rest.Length > 1 ? rest[1] : null);
		}
		else if (command == "show")
		{
			Show();
			return;
		}
		else if (command == "quit")
		{
			Application.Quit();
			return;
		}
		else
		{
			Console.WriteLine(Usage);
			return;
		}
		// This frame lets Update, coroutines and a requested scene change act on the input before
		// the next line is read.
		Engine.Frame();
	}

	/// <summary>The current scene and each active object that shows something (or is a leaf, as a gauge cell is), with what it shows.</summary>
	public static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		var objects = Engine.Objects.ToList();
		foreach (var o in objects.Where(o => o.activeInHierarchy))
		{
			var path = o.name;
			for (var p = o.Parent; p != null; p = p.Parent)
			{
				path = p.name + "/" + path;
			}
			var text = o.GetComponent<Text>();
			var image = o.GetComponent<Image>();
			var sprite = o.GetComponent<SpriteRenderer>();
			var button = o.GetComponent<Button>();
			var field = o.GetComponent<InputField>();
			// A leaf is a child holding no Behaviour and with no children of its own;
			// PlayerGauge/01 is printed for that alone, with nothing after its path.
			bool leaf = o.Parent != null && o.GetComponent<Behaviour>() == null && !objects.Any(c => c.Parent == o);
			if (text == null && image == null && sprite == null && button == null && field == null && !leaf)
			{
				continue;
			}
			Console.WriteLine("  " + path
				+ (button == null ? "" : button.interactable ? " [button]" : " [button, off]")
				+ (field == null ? "" : " [input] " + field.text)
				+ (image == null || !image.enabled ? "" : " image=" + image.sprite?.name)
				+ (sprite == null || !sprite.enabled ? "" : " sprite=" + sprite.sprite?.name)
				+ (text == null ? "" : " \"" + text.text.Replace("\r\n", "\\n").Replace("\n", "\\n") + "\""));
		}
	}
}
