// The start: the console is the screen and the mouse. Lines read from standard input:
//   click <path> [x y z]  a tap on the object, as NGUI sends it: OnPress(true), OnPress(false), OnClick (UICamera.Notify);
//                         UICamera.lastHit is the object's collider at the point given (else the object's position)
//   press <path> [x y z]  the finger goes down on the object (OnPress(true)); a long press is press, wait, release
//   drag <path> <dx> <dy> the pressed finger moves (OnDrag with the delta in pixels)
//   release <path>        the finger comes up (OnPress(false), then OnClick unless it was dragged)
//   slide <path> <value>  the object's UISlider moved to the value (0..1)
//   key <name>            a key of the device pressed (escape: the phone's back key)
//   type <path> <text>    typing into the object's UIInput, then Enter (UICamera.Notify(go, "OnInput", text + "\n"))
//   dump [path]           the active hierarchy (from the object), with label texts, sprite names, slider values and
//                         where stage objects stand (x, z); a widget that is switched off (not drawn) is marked "(off)"
//   wait <seconds>        the next lines wait that long while the game runs on
//   quit
// A path is what GameObject.Find takes: "Name" or "Name/Child/..." from any active object of that name; "Name[2]" is the
// second active one of that name under the same parent (the dump names them so).
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ScreenConsole
{
	/// <summary>Carries out one line; returns the seconds to wait before the next (0 for none), or -1 on quit.</summary>
	public static float Execute(string line, TextWriter output)
	{
		// Commands are case-sensitive; only the surrounding spaces are trimmed.
		line = line.Trim();
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "":
				return 0f;
			case "click":
			case "press":
			case "drag":
			case "release":
			case "slide":
				Touch(command, rest, output);
				return 0f;
			case "type":
				// the path may hold spaces ("UI Root (2D)/..."): the longest leading words that name an object
				int split = rest.Length;
				while (split > 0 && FindPath(rest.Substring(0, split)) == null) split = rest.LastIndexOf(' ', split - 1);
				// When no prefix names an object, the first word is taken as the path so that Find
				// reports it.
				if (split <= 0) split = rest.IndexOf(' ') < 0 ? rest.Length : rest.IndexOf(' ');
				Type(rest.Substring(0, split), split < rest.Length ? rest.Substring(split + 1) : string.Empty, output);
				return 0f;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key)) Input.PressKey(key);
				else output.WriteLine("key <" + string.Join("|", Enum.GetNames(typeof(KeyCode))).ToLowerInvariant() + ">");
				return 0f;
			case "dump":
				output.Write(Dump(rest));
				return 0f;
			case "wait":
				float seconds;
				if (Number(rest, out seconds)) return seconds;
				output.WriteLine("wait <seconds>");
				return 0f;
			case "quit":
				return -1f;
			default:
				output.WriteLine("unknown command: " + command + " (click, press, drag, release, slide, key, type, dump, wait, quit)");
				return 0f;
		}
	}

	/// <summary>click, press, drag, release or slide: the path, then the numbers the command takes.</summary>
	public static void Touch(string command, string rest, TextWriter output)
	{
		string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Numbers expected: drag 2, slide 1, release 0, click and press 3 (optional).
		int count = command == "drag" ? 2 : command == "slide" ? 1 : command == "release" ? 0 : 3;
		float[] numbers = new float[count];
		int first = words.Length;
		// This scans back from the end over at most count words that parse as numbers.
		for (int i = words.Length - 1; i >= 0 && words.Length - i <= count; i--)
			if (float.TryParse(words[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float n)) first = i;
			else break;
		// The point for click and press is all or nothing. In "click Grid 1 2" the two numbers
		// stay part of the path "Grid 1 2".
		if (count == 3 && words.Length - first != 3) first = words.Length;
		if (words.Length - first != count && (count != 3 || words.Length != first))
		{
			output.WriteLine(command + (count == 3 ? " <path> [x y z]" : count == 2 ? " <path> <dx> <dy>" : count == 1 ? " <path> <value>" : " <path>"));
			return;
		}
		for (int i = first; i < words.Length; i++) numbers[i - first] = float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
		// Path words are rejoined with single spaces, so a name with doubled spaces cannot be
		// reached.
		string path = string.Join(" ", words, 0, first);
		GameObject go = Find(path, output);
		if (go == null) return;
		switch (command)
		{
			case "click":
			case "press":
				RaycastHit hit = new RaycastHit();
				hit.collider = go.GetComponent<Collider>();
				// collider is null when the object has none; the point is still set.
				hit.point = words.Length - first == 3 ? new Vector3(numbers[0], numbers[1], numbers[2]) : go.transform.position;
				UICamera.lastHit = hit;
				// Each press starts a fresh touch, so totalDelta starts at zero.
				UICamera.currentTouch = new UICamera.MouseOrTouch();
				UICamera.Notify(go, "OnPress", true);
				if (command == "click") Release(go);
				break;
			case "drag":
				// A drag with no press before it gets a touch of its own.
				if (UICamera.currentTouch == null) UICamera.currentTouch = new UICamera.MouseOrTouch();
				UICamera.currentTouch.delta = new Vector2(numbers[0], numbers[1]);
				UICamera.currentTouch.pos += UICamera.currentTouch.delta;
				UICamera.currentTouch.totalDelta += UICamera.currentTouch.delta;
				UICamera.Notify(go, "OnDrag", UICamera.currentTouch.delta);
				break;
			case "release":
				Release(go);
				break;
			case "slide":
				UISlider slider = go.GetComponent<UISlider>();
				if (slider == null) output.WriteLine("no slider at " + path);
				else slider.sliderValue = numbers[0];
				break;
		}
	}

	static void Release(GameObject go)
	{
		// More than 4 pixels of total movement means no OnClick. For example, drags of 3 and then
		// 2 give 5, so there is no click.
		bool dragged = UICamera.currentTouch != null && UICamera.currentTouch.totalDelta.magnitude > 4f;
		UICamera.Notify(go, "OnPress", false);
		if (!dragged) UICamera.Notify(go, "OnClick", null);
		// Clearing the touch makes the next drag or press start from zero.
		UICamera.currentTouch = null;
	}

	static bool Number(string text, out float value)
	{
		return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
	}

	public static void Type(string path, string text, TextWriter output)
	{
		GameObject go = Find(path, output);
		if (go != null) UICamera.Notify(go, "OnInput", text + "\n");
	}

	/// <summary>The active objects under the path (every root object when empty), one a line, indented by depth.</summary>
	public static string Dump(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (string.IsNullOrEmpty(path))
		{
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
				Dump(root.transform, 0, sb);
		}
		else
		{
			GameObject go = FindPath(path);
			if (go == null) sb.AppendLine("no active object at " + path);
			else Dump(go.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(t.name);
		int same = SameNameBefore(t);
		// The first of a name gets no index and the second gets "[2]", which matches what FindPath
		// reads.
		if (same > 0) sb.Append('[').Append(same + 1).Append(']');
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) sb.Append("  \"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append("  [").Append(sprite.spriteName).Append(']');
		UISlider slider = t.GetComponent<UISlider>();
		if (slider != null) sb.Append("  = ").Append(slider.sliderValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null && !widget.enabled) sb.Append("  (off)");
		if (t.GetComponent<StageObj>() != null) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  ({0:0.#}, {1:0.#})", t.position.x, t.position.z);
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++)
			Dump(t.GetChild(i), depth + 1, sb);
	}

	static GameObject Find(string path, TextWriter output)
	{
		GameObject go = FindPath(path);
		if (go == null) output.WriteLine("no active object at " + path);
		return go;
	}

	/// <summary>GameObject.Find, where a "Name[n]" step takes the n-th active child of that name.</summary>
	static GameObject FindPath(string path)
	{
		// A path without brackets goes straight to GameObject.Find.
		if (path.IndexOf('[') < 0) return GameObject.Find(path);
		string[] steps = path.Split('/');
		// The first step is looked up as it stands, so an index written on it is not read.
		GameObject go = GameObject.Find(steps[0]);
		for (int i = 1; go != null && i < steps.Length; i++)
		{
			string name = steps[i];
			int n = 1, open = name.LastIndexOf('[');
			// A step with no valid "[n]" counts as n = 1. If the brackets hold no number, TryParse
			// leaves n at 0, and that step matches nothing.
			if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n)) name = name.Substring(0, open);
			Transform parent = go.transform;
			go = null;
			for (int c = 0; c < parent.childCount && go == null; c++)
			{
				Transform child = parent.GetChild(c);
				// Only active children count, the same as in SameNameBefore, so indexes agree with
				// the dump.
				if (child.name == name && child.gameObject.activeInHierarchy && --n == 0) go = child.gameObject;
			}
		}
		return go;
	}

	/// <summary>How many active siblings of the same name stand before the object.</summary>
	static int SameNameBefore(Transform t)
	{
		int count = 0;
		if (t.parent == null) return 0;
		// Only siblings before t are counted; t itself and those after it are not.
		for (int c = 0; c < t.parent.childCount && t.parent.GetChild(c) != t; c++)
			if (t.parent.GetChild(c).name == t.name && t.parent.GetChild(c).gameObject.activeInHierarchy) count++;
		return count;
	}
}
