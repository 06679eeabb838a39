// The host: does Unity's part for the game's scripts. It starts the game from the Title scene, turns
// typed taps into the handlers that the scenes' buttons call, runs frames and prints what the screen
// shows as it changes. One tap a line on standard input; end of input ends the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class HostException : Exception
{
	public HostException(string message) : base(message) { }
}

public static class Host
{
	/// Game time run after each line.
	public const float StepSeconds = 5f;

	public static TextWriter output = Console.Out;

	static readonly Dictionary<object, object> seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
	static string sceneName;

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			output.WriteLine("> " + line);
			try { Do(line); }
			catch (Exception e) { output.WriteLine("! " + e.Message); }
		}
	}

	/// Starts the game the way Unity does: the Title scene, whose CommonLoader makes the common prefab.
	public static void Start()
	{
		Engine.Reset();
		seen.Clear();
		sceneName = null;
		Scenes.Register();
		Engine.Start("Title");
		Run(StepSeconds);
	}

	/// Runs one line: a tap (Type.Method [arg], Type[i].Method [arg]), type NAME TEXT, wait S, pause, resume or # comment.
	public static void Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
		case "wait":
			Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			return;
		case "pause":
		case "resume":
			Engine.Pause(words[0] == "pause");
			break;
		case "type":
			Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
			break;
		default:
			Tap(line);
			break;
		}
		Run(StepSeconds);
	}

	public static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--)
		{
			Engine.Frame();
			Print();
		}
	}

	static void Tap(string line)
	{
		var m = Regex.Match(line, @"^(\w+)(?:\[(\d+)\])?\.(\w+)(?:\s+(\S+))?$");
		if (!m.Success) throw new HostException("not a tap: " + line);
		string typeName = m.Groups[1].Value, methodName = m.Groups[3].Value, arg = m.Groups[4].Success ? m.Groups[4].Value : null;
		int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
		var targets = Engine.Hierarchy().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Name == typeName).ToList();
		if (index >= targets.Count) throw new HostException("no active " + typeName + (index > 0 ? "[" + index + "]" : string.Empty));
		var target = targets[index];
		var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.Where(x => x.Name == methodName).OrderBy(x => Math.Abs(x.GetParameters().Length - (arg == null ? 0 : 1))).FirstOrDefault();
		if (method == null) throw new HostException(typeName + " has no " + methodName);
		var args = method.GetParameters().Select(p =>
			p.ParameterType == typeof(RectTransform) ? Find(arg).transform
			: arg == null ? p.DefaultValue
			: p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg)
			: Convert.ChangeType(arg, p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		try { method.Invoke(target, args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
	}

	/// The shown object of that name: only what is on screen can be tapped.
	static GameObject Find(string name)
	{
		var found = Engine.Hierarchy().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		if (found == null) throw new HostException("nothing shown is named " + name);
		return found;
	}

	/// Prints what changed on screen since the last frame: scene, objects shown or hidden, texts,
	/// images' sprites, the buttons that appear, the sounds that start.
	static void Print()
	{
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		if (scene != sceneName) output.WriteLine("  scene " + (sceneName = scene));
		var buttons = new List<string>();
		var changed = new HashSet<GameObject>();
		foreach (var go in Engine.Hierarchy())
		{
			bool active = go.activeInHierarchy;
			object last;
			bool known = seen.TryGetValue(go, out last);
			seen[go] = active;
			if (known && (bool)last != active)
			{
				changed.Add(go);
				var parent = go.transform.parent;
				if (parent == null || !changed.Contains(parent.gameObject)) output.WriteLine((active ? "  show " : "  hide ") + go.name);
			}
			if (!active) continue;
			bool appeared = !known || !(bool)last;
			if (appeared && go.GetComponent<Button>() != null) buttons.Add(go.name);
			var text = go.GetComponent<Text>();
			if (text != null) Changed(text, text.text, appeared, "  " + Path(go) + ": ");
			var image = go.GetComponent<Image>();
			if (image != null) Changed(image, image.sprite == null ? string.Empty : image.sprite.name, appeared, "  image " + Path(go) + ": ");
			var source = go.GetComponent<AudioSource>();
			if (source != null) Changed(source, source.isPlaying ? source.clip.name : string.Empty, false, "  sound " + go.name + ": ");
		}
		if (buttons.Count > 0) output.WriteLine("  buttons " + string.Join(" ", buttons));
	}

	static void Changed(object key, string value, bool appeared, string label)
	{
		object last;
		seen.TryGetValue(key, out last);
		seen[key] = value;
		if ((value != (string)last || appeared) && value.Length > 0) output.WriteLine(label + value.Replace("\n", " / "));
	}

	static string Path(GameObject go)
	{
		var parent = go.transform.parent;
		return parent == null ? go.name : parent.name + "/" + go.name;
	}
}
