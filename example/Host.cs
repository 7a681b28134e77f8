// The host's part of the game (see README.md), in place of the engine's player: it registers the
// scenes of Scenes.cs, loads "Intro", runs frames of 1/60 s and reads typed commands, one a line,
// from standard input until input ends or the game quits, printing what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	public const string COMMANDS = "wait SECONDS | click PATH | hover PATH | leave PATH | drag PATH DX DY SECONDS"
		+ " | key KEY | axis NAME VALUE | mouse X Y | load SCENE | screen | pos NAME";

	public static void Main()
	{
		Start();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	/// <summary>Forgets everything, registers the scenes and runs the frame that loads "Intro".</summary>
	public static void Start()
	{
		EngineHost.Reset();
		Scenes.Register();
		Application.LoadLevel("Intro");
		EngineHost.Step();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			Command(words);
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("commands: " + COMMANDS);
		}
	}

	private static void Command(string[] words)
	{
		if (words.Length == 0)
		{
			return;
		}
		GameObject target;
		switch (words[0])
		{
			case "wait":
				Frames(Number(words[1]));
				break;
			case "click":
				if ((target = Visible(words[1])) != null)
				{
					target.SendMessage("OnMouseEnter");
					EngineHost.Step();
					EngineHost.MouseButton = true;
					target.SendMessage("OnMouseDown");
					EngineHost.Step();
					EngineHost.MouseButton = false;
					target.SendMessage("OnMouseUp");
					EngineHost.Step();
					target.SendMessage("OnMouseExit");
					EngineHost.Step();
				}
				break;
			case "hover":
			case "leave":
				if ((target = Visible(words[1])) != null)
				{
					target.SendMessage(words[0] == "hover" ? "OnMouseEnter" : "OnMouseExit");
					EngineHost.Step();
				}
				break;
			case "drag":
				if ((target = Visible(words[1])) != null)
				{
					Vector3 move = new Vector3(Number(words[2]), Number(words[3]), 0);
					EngineHost.MouseButton = true;
					target.SendMessage("OnMouseDown");
					for (int i = 0; i < FrameCount(Number(words[4])); i++)
					{
						EngineHost.MousePosition += move;
						EngineHost.Step();
					}
					// Released while the last move still counts, so the throw has its speed.
					EngineHost.MouseButton = false;
					target.SendMessage("OnMouseUp");
					EngineHost.Step();
				}
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				EngineHost.SetKey(key, true);
				EngineHost.Step();
				EngineHost.SetKey(key, false);
				EngineHost.Step();
				break;
			case "axis":
				EngineHost.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[words.Length - 1]));
				break;
			case "mouse":
				EngineHost.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
				break;
			case "load":
				Application.LoadLevel(words[1]);
				EngineHost.Step();
				break;
			case "screen":
				PrintScreen();
				break;
			case "pos":
				foreach (GameObject o in EngineHost.Live().Where(o => o.name == words[1]))
				{
					Console.WriteLine(o.name + " " + Format(o.transform.position));
				}
				break;
			default:
				throw new FormatException();
		}
	}

	private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	private static int FrameCount(float seconds) => (int)Math.Round(seconds / EngineHost.DELTA_TIME);

	private static void Frames(float seconds)
	{
		for (int i = 0; i < FrameCount(seconds) && !EngineHost.QuitRequested; i++)
		{
			EngineHost.Step();
		}
	}

	/// <summary>A GUI texture is shown while it is enabled and its position lies on the screen.</summary>
	public static bool Shown(GUITexture t)
	{
		Vector3 p = t.transform.position;
		return t.enabled && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
	}

	/// <summary>An active object whose GUI texture, if it has one, is shown; otherwise it says so.</summary>
	private static GameObject Visible(string path)
	{
		GameObject o = GameObject.Find(path);
		if (o == null || (o.guiTexture != null && !Shown(o.guiTexture)))
		{
			Console.WriteLine(path + " is not shown: nothing happens");
			return null;
		}
		return o;
	}

	private static string Format(Vector3 v) =>
		string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);

	public static void PrintScreen()
	{
		Console.WriteLine("scene " + EngineHost.LoadedLevel);
		foreach (GameObject o in EngineHost.Live().Where(o => o.guiTexture != null && Shown(o.guiTexture)))
		{
			Console.WriteLine("shown " + o.name + ": " + (o.guiTexture.texture == null ? "-" : o.guiTexture.texture.name));
		}
		foreach (var label in EngineHost.Labels)
		{
			Rect r = label.Key;
			Console.WriteLine("label at {0},{1} {2}x{3}: {4}", r.x, r.y, r.width, r.height, label.Value.Replace("\n", " / "));
		}
		foreach (GameObject o in EngineHost.Live())
		{
			AudioSource source = o.GetComponent<AudioSource>();
			if (source != null && source.isPlaying)
			{
				Console.WriteLine("playing " + o.name + ": " + source.clip.name + (source.loop ? " (loop)" : ""));
			}
		}
		foreach (AudioClip clip in EngineHost.OneShots)
		{
			Console.WriteLine("one-shot " + clip.name);
		}
		EngineHost.OneShots.Clear();
		if (Camera.main != null)
		{
			Console.WriteLine("camera " + Format(Camera.main.transform.position));
		}
	}
}
