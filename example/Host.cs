using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

// Plays the Unity engine's part: starts a scene, runs frames of 1/30 s and turns typed commands into
// the player's mouse, keys and touches. Screen coordinates are pixels from the top-left corner.
public class Host
{
	static bool resolverSet;

	public Host(string dataPath)
	{
		Engine.Reset();
		Screen.width = 1024;
		Screen.height = 768;
		Engine.frameStep = 1f / 30f;
		Application.dataPath = dataPath;
		PlayerPrefs.path = Path.Combine(dataPath, "PlayerPrefs.txt");
		if (!resolverSet)
		{
			// The SDK's "__Internal" import is the BFG stand-in library beside the program.
			NativeLibrary.SetDllImportResolver(typeof(BFG).Assembly, (name, assembly, path) =>
				name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libbfg.so")) : IntPtr.Zero);
			resolverSet = true;
		}
		Scenes.Register();
	}

	public void Start(string scene) => Engine.LoadScene(scene);

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.Frame();
	}

	/// <summary>Runs one typed command; false when the game should stop.</summary>
	public bool Execute(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		float Arg(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "frames": Frames((int)Arg(1)); break;
			case "wait": Frames((int)Math.Round(Arg(1) / Engine.frameStep)); break;
			case "screen": Console.Write(ScreenText()); break;
			case "click": Click(Arg(1), Arg(2)); break;
			case "press": Press(string.Join(" ", words.Skip(1))); break;
			case "cell": Cell((int)Arg(1), (int)Arg(2)); break;
			case "key": Key(words[1]); break;
			case "tap": Touch(Arg(1), Arg(2), 0, 0, false); break;
			case "swipe": Touch(Arg(1), Arg(2), Arg(3), Arg(4), true); break;
			case "send": Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
		return !Engine.quitRequested;
	}

	public void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, Screen.height - y);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		GUI.Click(x, y);
		Frames(1);
	}

	/// <summary>Clicks the centre of the last frame's button whose text, style or picture is this name.</summary>
	public void Press(string name)
	{
		var button = GUI.drawn.FirstOrDefault(i => i.kind == "button" && (i.text == name || i.style == name || i.texture == name));
		if (button == null) { Console.WriteLine("no button " + name + " on the screen"); return; }
		Click(button.rect.x + button.rect.width / 2, button.rect.y + button.rect.height / 2);
	}

	/// <summary>The engine's OnMouseDown on the board cell's shell.</summary>
	public void Cell(int x, int y)
	{
		var level = PlayedLevel();
		if (level == null) { Console.WriteLine("no level is being played"); return; }
		level.getXY(x, y).gameObject.SendMessage("OnMouseDown");
		Frames(1);
	}

	public static Level PlayedLevel() => Engine.Live().Select(g => g.GetComponent<Level>()).FirstOrDefault(l => l != null && l.lvlEnabled);

	/// <summary>Presses and releases a key; "a+o" holds a while o is pressed.</summary>
	public void Key(string keys)
	{
		var names = keys.Split('+');
		foreach (var k in names) Input.SetKey(k, true);
		Frames(1);
		Input.SetKey(names.Last(), false);
		Frames(1);
		foreach (var k in names.Take(names.Length - 1)) Input.SetKey(k, false);
		if (names.Length > 1) Frames(1);
	}

	/// <summary>A tap (began, ended) or a swipe (began, moved by dx dy, ended).</summary>
	public void Touch(float x, float y, float dx, float dy, bool swipe)
	{
		Vector2 At(float px, float py) => new Vector2(px, Screen.height - py);
		Input.SetTouch(TouchPhase.Began, At(x, y), new Vector2(0, 0));
		Frames(1);
		if (swipe)
		{
			Input.SetTouch(TouchPhase.Moved, At(x + dx, y + dy), new Vector2(dx, -dy));
			Frames(1);
		}
		Input.SetTouch(TouchPhase.Ended, At(x + dx, y + dy), new Vector2(0, 0));
		Frames(1);
	}

	/// <summary>The SDK's callback objects: the only ones that the native SDK sends messages to.</summary>
	static readonly string[] sdkCallbacks = { "bfgDashboardCallback", "bfgRatingCallback", "bfgSplashCallback" };

	/// <summary>A message as the native SDK delivers it (UnitySendMessage) to one of its callback objects.</summary>
	public void Send(string objectName, string method, string arg)
	{
		var go = GameObject.Find(objectName);
		if (go == null) { Console.WriteLine("no object " + objectName); return; }
		if (!sdkCallbacks.Contains(objectName)) { Console.WriteLine("not sent: the SDK sends messages only to " + string.Join(", ", sdkCallbacks)); return; }
		if (arg == null) go.SendMessage(method); else go.SendMessage(method, arg);
		Frames(1);
	}

	/// <summary>What the last frame drew: each GUI texture, texture, label and button with its rect and names.</summary>
	public static string ScreenText()
	{
		var text = new StringBuilder();
		foreach (var i in GUI.drawn)
		{
			text.Append(i.kind.PadRight(11)).Append(i.rect.ToString().PadRight(22));
			if (i.text != null) text.Append(" \"").Append(i.text).Append('"');
			if (!string.IsNullOrEmpty(i.style)) text.Append(" style=").Append(i.style);
			if (i.texture != null && (string.IsNullOrEmpty(i.style) || !i.texture.StartsWith(i.style))) text.Append(i.kind == "button" ? " picture=" : " ").Append(i.texture);
			if (i.alpha < 1) text.Append(" alpha=").Append(i.alpha.ToString("0.00", CultureInfo.InvariantCulture));
			if (i.angle != 0) text.Append(" angle=").Append(i.angle);
			if (i.font != null) text.Append(" font=").Append(i.font);
			text.AppendLine();
		}
		// The board as the camera shows it: each cell's animal type, "." for an empty cell.
		var level = PlayedLevel();
		for (int y = 0; level != null && y < level.boardHeight; y++)
			text.Append("board row ").Append(y).Append(": ").AppendLine(string.Join(" ", Enumerable.Range(0, level.boardWidth).Select(x => level.getXY(x, y).value is int v && v >= 0 ? v.ToString() : ".")));
		return text.ToString();
	}
}
