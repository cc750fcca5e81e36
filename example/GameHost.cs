// Host: boots the game as the player would start it and runs the typed commands that the README lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	/// <summary>
	/// Set by the quit command and cleared by Boot; Program's read loop stops once it is set.
	/// </summary>
	public static bool quit;
	/// <summary>
	/// Numbers are parsed and printed with a dot, whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;
	/// <summary>
	/// Whether TakesClicks counts a component type as clickable, filled the first time each type is
	/// seen so the reflection lookup runs once per type.
	/// </summary>
	static readonly Dictionary<Type, bool> clickable = new Dictionary<Type, bool>();

	// Registers every scene and prefab, loads LaunchScene and runs until the menu is up.
	public static void Boot()
	{
		// A second Boot starts from the same state as the first, because quit and the event block
		// checked by toggle and center are cleared as well.
		Engine.Reset();
		quit = false;
		UICamera.ignoreAllEvents = false;
		// Both registries are filled before LaunchScene is loaded, and the loop below then waits
		// for MenuScene.
		Scenes.Register();
		Prefabs.Register();
		SceneManager.LoadScene("LaunchScene");
		// At most 300 steps, so if MenuScene never loads, Boot goes on after the cap instead of
		// hanging.
		for (int i = 0; i < 300 && !SceneManager.GetSceneByName("MenuScene").isLoaded; i++) Engine.Step();
		Engine.Run(0.1f);
		Settle();
	}

	public static string Run(string commandLine)
	{
		// A null separator array splits on any whitespace and empty entries are dropped, so "click
		// Play" gives two words and a blank line gives none.
		var a = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		string cmd = a[0];
		if (cmd == "show") return string.Join("\n", Show());
		if (cmd == "quit") { quit = true; return ""; }
		// "wait 2.5" runs 2.5 s; a missing or unparsable number runs 0 s, which still settles a
		// pending load.
		if (cmd == "wait") { Engine.Run(Num(a, 1, 0)); Settle(); return ""; }
		if (cmd == "key")
		{
			KeyCode key;
			if (a.Length < 2 || !Enum.TryParse(a[1], out key)) return "no " + (a.Length > 1 ? a[1] : "key");
			Engine.PressKey(key);
			return Frames();
		}
		if (cmd != "click" && cmd != "press" && cmd != "release" && cmd != "touch" && cmd != "toggle" && cmd != "center")
			return "unknown command " + cmd;
		// The name may hold spaces: it is what lies between the command and its numbers.
		int nums = cmd == "touch" ? 2 : cmd == "click" || cmd == "center" ? (IsNum(a[a.Length - 1]) && a.Length > 2 ? 1 : 0) : 0;
		// nums counts trailing numbers: touch always takes two, while click and center take one
		// integer index only when there are at least three words. "click Play 2" names Play and
		// picks its second match, but "click 2" names an object called 2.
		if (a.Length - nums < 2) return "no name";
		string name = string.Join(" ", a, 1, a.Length - 1 - nums);
		// The index counts from 1 among visible objects of that name, in Walk order; without an
		// index the first match is used.
		var go = Find(name, nums == 1 ? (int)Num(a, a.Length - 1, 1) : 1);
		var toggle = go != null ? go.GetComponent<UIToggle>() : null;
		var center = go != null ? go.GetComponentInParent<UICenterOnChild>() : null;
		if (go == null || (cmd == "toggle" && toggle == null) || (cmd == "center" && center == null)) return "no " + name;
		switch (cmd)
		{
			case "click": UICamera.Click(go); break;
			case "press": UICamera.Press(go, true); break;
			case "release": UICamera.Press(go, false); break;
			case "touch": UICamera.Touch(go, new Vector2(Num(a, a.Length - 2, 0), Num(a, a.Length - 1, 0))); break;
			// These two change state directly rather than through UICamera, so the event block is
			// checked here.
			case "toggle": if (!UICamera.ignoreAllEvents) toggle.value = !toggle.value; break;
			case "center": if (!UICamera.ignoreAllEvents) center.CenterOn(go.transform); break;
		}
		// Every input command then runs 0.1 s and settles.
		return Frames();
	}

	// What is on screen, one line each, in hierarchy order.
	public static List<string> Show()
	{
		var lines = new List<string>();
		foreach (var go in Walk())
		{
			string n = go.name;
			var label = go.GetComponent<UILabel>();
			// Disabled or empty labels are left out.
			if (label != null && label.enabled && label.text.Length > 0) lines.Add("label " + n + ": " + label.text);
			if (TakesClicks(go)) lines.Add("button " + n);
			var toggle = go.GetComponent<UIToggle>();
			if (toggle != null) lines.Add("toggle " + n + ": " + (toggle.value ? "on" : "off"));
			var bar = go.GetComponent<UIProgressBar>();
			if (bar != null) lines.Add("bar " + n + ": " + bar.value.ToString("0.00", inv));
			// Gameplay objects are listed with their world position, to one decimal.
			if (go.GetComponent<Character>() != null || go.GetComponent<Enemy>() != null || go.GetComponent<Supply>() != null
				|| go.GetComponent<Generator>() != null || go.GetComponent<VictoryPoint>() != null || go.GetComponent<EdgeIndicator>() != null)
			{
				var p = go.transform.position;
				lines.Add(string.Format(inv, "object {0} at {1:0.0} {2:0.0} {3:0.0}", n, p.x, p.y, p.z));
			}
		}
		return lines;
	}

	// A click or a touch takes 0.1 s; a scene load it starts completes before the next command.
	static string Frames()
	{
		Engine.Run(0.1f);
		Settle();
		return "";
	}

	static void Settle()
	{
		// Steps while a load is in progress, capped at 300 steps.
		for (int i = 0; i < 300 && Engine.loading; i++) Engine.Step();
	}

	static float Num(string[] a, int i, float dflt)
	{
		float v;
		return a.Length > i && float.TryParse(a[i], NumberStyles.Float, inv, out v) ? v : dflt;
	}

	static bool IsNum(string s)
	{
		int n;
		// Only integers count, so in "click Item 2.5" the 2.5 stays part of the name.
		return int.TryParse(s, out n);
	}

	static GameObject Find(string name, int n)
	{
		foreach (var go in Walk())
			if (go.name == name && --n <= 0) return go;
		return null;
	}

	// Active objects not scaled to nothing, depth first in hierarchy order.
	static IEnumerable<GameObject> Walk()
	{
		var stack = new Stack<Transform>();
		var roots = new List<GameObject>(Engine.Roots());
		// Roots and children are pushed in reverse so the first one pops first, which gives
		// depth-first hierarchy order.
		for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
		while (stack.Count > 0)
		{
			var t = stack.Pop();
			// An inactive or zero-scaled object is skipped along with its whole subtree, since its
			// children are never pushed.
			if (t == null || !t.gameObject.activeSelf || t.localScale == Vector3.zero) continue;
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
		}
	}

	static bool TakesClicks(GameObject go)
	{
		foreach (var c in go.GetComponents<MonoBehaviour>())
		{
			if (c == null) continue;
			var l = c as UIEventListener;
			// A listener counts only while it has a click or press handler; that result is per
			// object, so it is not cached.
			if (l != null) { if (l.onClick != null || l.onPress != null) return true; continue; }
			bool yes;
			var t = c.GetType();
			if (!clickable.TryGetValue(t, out yes))
			{
				const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				// A type counts if it is the game's own type or CenterOnClick, and it has an
				// OnClick or OnPress instance method of any visibility.
				clickable[t] = yes = (t.Assembly == typeof(AppDelegate).Assembly || t == typeof(CenterOnClick)) && (t.GetMethod("OnClick", all) != null || t.GetMethod("OnPress", all) != null);
			}
			// A disabled component of a clickable type does not count.
			if (yes && c.enabled) return true;
		}
		return false;
	}
}
