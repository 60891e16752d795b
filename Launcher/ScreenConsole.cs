// The start: the console is the screen and the mouse. Lines read from standard input:
//   click <path>          NGUI's click on the object (UICamera.Notify(go, "OnClick", null))
//   click <path> <x> <y> <z>  a touch on a stage object (the ground) at that world point: NGUI's UICamera keeps the hit
//                         (UICamera.lastHit: the object's collider, the point), then sends OnPress true, OnPress false, OnClick
//   type <path> <text>    typing into the object's UIInput, then Enter (UICamera.Notify(go, "OnInput", text + "\n"))
//   dump [path]           the active hierarchy (from the object), with label texts, sprite names and where stage objects stand (x, z)
//   wait <seconds>        the next lines wait that long while the game runs on
//   quit
// A path is what GameObject.Find takes: "Name" or "Name/Child/..." from any active object of that name.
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
		line = line.Trim();
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "":
				return 0f;
			case "click":
				Click(rest, output);
				return 0f;
			case "type":
				int split = rest.IndexOf(' ');
				Type(split < 0 ? rest : rest.Substring(0, split), split < 0 ? string.Empty : rest.Substring(split + 1), output);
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
				output.WriteLine("unknown command: " + command + " (click, type, dump, wait, quit)");
				return 0f;
		}
	}

	public static void Click(string path, TextWriter output)
	{
		string[] words = path.Split(' ');
		float x, y, z;
		if (words.Length > 3 && Number(words[words.Length - 3], out x) && Number(words[words.Length - 2], out y) && Number(words[words.Length - 1], out z))
		{
			GameObject hit = Find(string.Join(" ", words, 0, words.Length - 3), output);
			if (hit == null) return;
			UICamera.lastHit = new RaycastHit { collider = hit.GetComponent<Collider>(), point = new Vector3(x, y, z) };
			UICamera.Notify(hit, "OnPress", true);
			UICamera.Notify(hit, "OnPress", false);
			UICamera.Notify(hit, "OnClick", null);
			return;
		}
		GameObject go = Find(path, output);
		if (go != null) UICamera.Notify(go, "OnClick", null);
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
			GameObject go = GameObject.Find(path);
			if (go == null) sb.AppendLine("no active object at " + path);
			else Dump(go.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) sb.Append("  \"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append("  [").Append(sprite.spriteName).Append(']');
		if (t.GetComponent<StageObj>() != null) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  ({0:0.#}, {1:0.#})", t.position.x, t.position.z);
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++)
			Dump(t.GetChild(i), depth + 1, sb);
	}

	static GameObject Find(string path, TextWriter output)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) output.WriteLine("no active object at " + path);
		return go;
	}
}
