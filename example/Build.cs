// Host helpers that make the objects a scene or prefab file would hold: named objects, components,
// and Fill, which gives each unset public object field a child named after the field.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Build
{
	public const int UI = 5, Environment = 8, CharacterLayer = 9, EnemyLayer = 10;
	static readonly Assembly game = typeof(AppDelegate).Assembly;

	// While set, new objects are prefab assets (Engine.NewPrefab), not scene objects.
	public static bool prefabMode;

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = prefabMode ? Engine.NewPrefab(name) : new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	// Creates the object for field `field` of c under `parent` (default: c's object), adds the
	// field's component type, assigns it, and fills a game component's own fields.
	public static GameObject Put(Component c, string field, GameObject parent = null)
	{
		var f = Field(c.GetType(), field);
		var go = Obj(field, parent ?? c.gameObject);
		if (f.FieldType == typeof(GameObject)) f.SetValue(c, go);
		else
		{
			var comp = go.AddComponent(f.FieldType);
			f.SetValue(c, comp);
			if (f.FieldType.Assembly == game) Fill(comp);
		}
		return go;
	}

	// Gives every unset public GameObject or plug-in/engine component field of c a child object.
	// Fields of the game's own types are left to the builders (they are links or runtime state).
	public static T Fill<T>(T c, params string[] skip) where T : Component
	{
		for (var t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				var ft = f.FieldType;
				if (Array.IndexOf(skip, f.Name) >= 0 || (f.GetValue(c) as Object) != null) continue;
				if (ft == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.gameObject));
				else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != game && !ft.IsAbstract)
				{
					var comp = Obj(f.Name, c.gameObject).AddComponent(ft);
					if (comp is UITweener tw) tw.enabled = false; // tweens wait to be played
					f.SetValue(c, comp);
				}
			}
		return c;
	}

	public static void Set(object o, string field, object value)
	{
		Field(o.GetType(), field).SetValue(o, value);
	}

	public static object Get(object o, string field)
	{
		return Field(o.GetType(), field).GetValue(o);
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new ArgumentException("no field " + name);
	}

	// A UI root with its camera (orthographic, one unit a pixel, screen centre at the origin).
	public static GameObject UIRootObj()
	{
		var root = Obj("UI Root");
		root.layer = UI;
		root.AddComponent<UIRoot>();
		var cam = Obj("UICamera", root);
		var c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = Screen.height / 2f;
		cam.AddComponent<UICamera>();
		return root;
	}

	// The three challenge markers (time, no damage, combo) of a challenge node.
	public static void Challenges(GameObject node)
	{
		for (int i = 1; i <= 3; i++)
			Fill(Add<ChallengeItem>(((kChallengeId)i).ToString(), node)).challengeId = (kChallengeId)i;
	}

	// A template clone source kept hidden in the scene, as the item prefabs of the list screens are.
	public static GameObject Template(string name, GameObject parent)
	{
		var go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}
}
