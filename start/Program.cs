/*
 * Runs the game from a terminal. It lays out a level, advances frames, applies one typed action
 * per input line and prints a one-line summary of the game state after each action. Open must run
 * first. It installs the level loader and then runs the frame in which the load happens. After
 * that, Do and Status act on whatever the engine's shared scene holds. Each Do call sends its
 * action before it advances frames, so the status line reflects the frames that followed the
 * action.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: does the engine's part. It lays out a level, runs its frames, takes the player's actions typed one a line and prints what the screen shows.
public static class Program
{
	public static void Main(string[] args)
	{
		// Makes number parsing and printing use '.' as the decimal point on any machine, so "1.5"
		// in a command and in the status line mean the same thing everywhere.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// The first argument is the level index, and level 1 is used when there is none. A
		// non-numeric argument throws here, outside any handler.
		Open(args.Length > 0 ? int.Parse(args[0]) : 1);
		Console.WriteLine(Status());
		string line;
		// The loop stops only when input ends and ReadLine returns null.
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Do(line));
	}

	public static void Open(int level)
	{
		// The loader has to be set before the load, because the engine calls it only when it is
		// non-null; without it the scene would stay empty.
		Application.loader = Level.Load;
		// LoadLevel only records the index. The following frame clears the scene and lays out the
		// level at its very end, so the new scripts first get Start in the frame after the first
		// command.
		Application.LoadLevel(level);
		Engine.Frame();
	}

	// One action a line: key K | tap MESSAGE [INT] | send OBJECT MESSAGE [INT] | drag KNOB X Y | hold MESSAGE FRAMES | move OBJECT X Y Z | run FRAMES
	public static string Do(string line)
	{
		// Dropping empty entries lets extra spaces pass. A blank line gives no words, so it falls
		// through to "unknown command".
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// Every action except run and hold is followed by exactly one frame.
			int frames = 1;
			switch (w.Length > 0 ? w[0] : "")
			{
				case "key": Engine.PressKey(w[1]); break;
				case "tap": Send(Find("UI"), w[1], w.Skip(2)); break;
				case "send": Send(Find(w[1]), w[2], w.Skip(3)); break;
				// Sets the knob's position relative to its parent, with z forced to 0.
				case "drag": Find(w[1]).transform.localPosition = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0); break;
				case "move": Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
				case "run": frames = int.Parse(w[1]); break;
				case "hold":
					// hold runs its own frames, so none are added afterwards. For example, "hold
					// Raise 3" sends Raise and runs a frame, three times in all.
					frames = 0;
					for (int i = int.Parse(w[2]); i > 0; i--)
					{
						Send(Find("UI"), w[1], w.Skip(3));
						Engine.Frame();
					}
					break;
				default: return "unknown command: " + line;
			}
			// "run 0", or a negative count, advances nothing.
			for (int i = 0; i < frames; i++)
				Engine.Frame();
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			// Missing words, bad numbers and unknown objects or messages all end up here. Anything
			// sent or run before the failure stays done, and no status line is printed. Other
			// exceptions are not caught.
			return "cannot do '" + line + "': " + e.Message;
		}
		return Status();
	}

	static GameObject Find(string name)
	{
		// Only active objects are found, so a hidden object reads as "there is no".
		GameObject g = GameObject.Find(name);
		if (g == null)
			throw new ArgumentException("there is no " + name);
		return g;
	}

	static void Send(GameObject g, string message, System.Collections.Generic.IEnumerable<string> value)
	{
		// Checks the method before sending, so a misspelt message is reported instead of being
		// dropped.
		if (!Engine.Receives(g, message))
			throw new ArgumentException(g.name + " takes no " + message);
		// Only the first extra word is used, parsed as an int; any words after it are ignored.
		if (value.Any())
			g.SendMessage(message, int.Parse(value.First()));
		else
			g.SendMessage(message);
	}

	public static string Status()
	{
		UIManager m = GameObject.FindObjectOfType<UIManager>();
		// A level without a UIManager is reported as the menu, without the other fields.
		if (m == null)
			return "level " + Application.loadedLevel + ": the menu";
		excavatorControlManager e = GameObject.FindObjectOfType<excavatorControlManager>();
		jawCollisionTrigger jaw = GameObject.FindObjectOfType<jawCollisionTrigger>();
		TerrainData data = GameObject.FindObjectOfType<Terrain>().terrainData;
		int res = data.heightmapResolution;
		// Heights are fractions of the terrain height, so the lowest is scaled to world units. For
		// example, a minimum of 0.25 with size.y 40 prints 10.00.
		float lowest = data.GetHeights(0, 0, res, res).Cast<float>().Min() * data.size.y;
		// Lists the screens that are active themselves, by name, whether or not their parents are
		// active.
		GameObject[] screens = { m.objectiveScene, m.joystickCam, m.pauseMenuGameObject, m.rateMenuGameObject, m.gameOverScreen, m.gameLostScreen, m.driverView };
		Transform pipe = GameObject.Find("Pipe").transform;
		Transform cam = GameObject.Find("mainCam").transform.parent;
		// The engine shows as on when the excavator's second AudioSource is enabled. The bucket's
		// sand count is 0, 1 or 2, one for each active sand quad.
		return $"level {Application.loadedLevel} | clock {m.minuteText.text}:{m.secondsText.text} | task {m.taskFinishedCountText.text} cubes {m.cubeCountTextMesh.text}"
			+ $" | money {m.moneyAvailable.text} | sand bar {m.sandLevelBar.ClipRect.width:F1} piles {m.sand.Count(s => s.activeSelf)}"
			+ $" | shows {string.Join(",", screens.Where(s => s.activeSelf).Select(s => s.name))} | camera {(cam == null ? "free" : cam.gameObject.name)} | timeScale {Time.timeScale}"
			+ $" | excavator {e.transform.position} heading {e.transform.eulerAngles.y:F0} upper {e.topSection.transform.eulerAngles.y:F0}"
			+ $" engine {(e.GetComponents<AudioSource>()[1].enabled ? "on" : "off")} wheels {(m.wheelsLocked ? "locked" : "free")}"
			+ $" | joints {e.Joint1.GetComponent<MouseLook>().rotationY:F1} {e.Joint2.GetComponent<MouseLook>().rotationY:F1} {e.Joint3.GetComponent<MouseLook>().rotationY:F1}"
			+ $" levers {m.levelJoint1.eulerAngles.z:F0} {m.levelJoint2.eulerAngles.z:F0} {m.levelJoint3.eulerAngles.z:F0}"
			+ $" | bucket {jaw.transform.position} sand {(e.sandQuad.activeSelf ? 1 : 0) + (e.sandQuad2.activeSelf ? 1 : 0)} holds {(jaw.pipe != null ? jaw.pipe.name : "nothing")}"
			+ $" | pipe {pipe.position} {(pipe.parent == null ? "loose" : "in " + pipe.parent.gameObject.name)} | terrain lowest {lowest:F2}";
	}
}
