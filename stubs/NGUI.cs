// Stand-in for the NGUI plug-in (widgets, input camera, event listener, grid, centring, toggle,
// NGUITools, Localization): widgets hold their values; input comes from the host through UICamera.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return;
		foreach (var d in list) if (d.mCallback == callback) return;
		list.Add(new EventDelegate(callback));
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray()) d.Execute();
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Sits on the UI camera's object; the host drives input through the static helpers.
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject pressed;
	}

	public static bool ignoreAllEvents;
	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	static readonly List<UICamera> list = new List<UICamera>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static Camera mainCamera
	{
		get
		{
			foreach (var c in list)
				if (c != null) return c.GetComponent<Camera>();
			return null;
		}
	}

	static bool Send(GameObject go, string message, object arg = null)
	{
		if (ignoreAllEvents || go == null) return false;
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Click(GameObject go) { return Send(go, "OnClick"); }

	public static bool Press(GameObject go, bool pressed)
	{
		if (ignoreAllEvents || go == null) return false;
		var held = Held(go);
		currentTouch = pressed ? new MouseOrTouch() : held ?? currentTouch ?? new MouseOrTouch();
		touches.Remove(held);
		currentTouch.pressed = pressed ? go : null;
		if (pressed) touches.Add(currentTouch);
		return Send(go, "OnPress", pressed);
	}

	public static bool Touch(GameObject go, Vector2 screenPos)
	{
		if (ignoreAllEvents || go == null) return false;
		var held = Held(go);
		if (held != null)
		{
			held.pos = screenPos;
			return true;
		}
		touches.Add(currentTouch = new MouseOrTouch { pos = screenPos, pressed = go });
		Send(go, "OnPress", true);
		return Send(go, "OnDragStart");
	}

	public static bool Raycast(Vector3 screenPos)
	{
		lastHit = new RaycastHit();
		var cam = mainCamera;
		if (cam == null) return false;
		// Only the first enabled UICamera's Camera is cast from, against the layer named UI alone,
		// whereas NGUI tries each event camera with its own event mask.
		return Physics.Raycast(cam.ScreenPointToRay(screenPos), out lastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI"));
	}

	// Each finger held down, so that releasing one object ends the touch that pressed it.
	static readonly List<MouseOrTouch> touches = new List<MouseOrTouch>();

	static MouseOrTouch Held(GameObject go)
	{
		touches.RemoveAll(t => t.pressed == null);
		return touches.Find(t => t.pressed == go);
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	/// <summary>
	/// activeHeight is a plain field fixed at 720 unless set, while NGUI's UIRoot works it out from
	/// its scaling style and the screen height.
	/// </summary>
	public int activeHeight = 720;

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UIPanel : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UIBasicSprite : UIWidget
{
	float mFill = 1f;
	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

// Lays active children out in sibling order, cellWidth/cellHeight apart (x right, y down).
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update() { if (repositionNow) Reposition(); }

	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			var t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// Centres at once (whatever springStrength): moves this object so the target sits on the parent's origin.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	Vector3 Origin() { return transform.parent != null ? transform.parent.position : Vector3.zero; }

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		Vector3 offset = target.position - Origin();
		offset.z = 0f;
		transform.position -= offset;
		if (onCenter != null) onCenter(target.gameObject);
	}

	public void Recenter()
	{
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			var t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 d = t.position - Origin();
			d.z = 0f;
			if (d.sqrMagnitude < min) { min = d.sqrMagnitude; best = t; }
		}
		CenterOn(best);
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			// The clone keeps the local rotation it was given, while NGUI's AddChild also resets
			// localRotation to identity.
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	// Children leave the parent at once (as in NGUI); the objects go at the end of the frame.
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0)
		{
			var child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	// "RRGGBB" hex digits at offset.
	public static Color ParseColor(string text, int offset)
	{
		int r = System.Convert.ToInt32(text.Substring(offset, 2), 16);
		int g = System.Convert.ToInt32(text.Substring(offset + 2, 2), 16);
		int b = System.Convert.ToInt32(text.Substring(offset + 4, 2), 16);
		return new Color(r / 255f, g / 255f, b / 255f);
	}
}

// Resources/Localization.csv: first row KEY then language names, one key a row, quoted cells allowed.
// Falls back to English for an empty cell and to the key for an unknown key.
public static class Localization
{
	static TextAsset mAsset;
	static Dictionary<string, string[]> mDict = new Dictionary<string, string[]>();
	static string[] mLanguages = new string[0];
	static string mLanguage = "English";

	public static string language
	{
		get { return mLanguage; }
		set
		{
			Load();
			if (System.Array.IndexOf(mLanguages, value) >= 0) mLanguage = value;
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key == null || !mDict.TryGetValue(key, out row)) return key;
		string s = Cell(row, mLanguage);
		if (string.IsNullOrEmpty(s)) s = Cell(row, "English");
		return string.IsNullOrEmpty(s) ? key : s;
	}

	static string Cell(string[] row, string lang)
	{
		int i = System.Array.IndexOf(mLanguages, lang) + 1;
		return i > 0 && i < row.Length ? row[i] : null;
	}

	// Re-read whenever Resources gives another asset (e.g. after Engine.Reset).
	static void Load()
	{
		var asset = Resources.Load("Localization") as TextAsset;
		if (asset == mAsset) return;
		mAsset = asset;
		mDict = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		if (asset == null) return;
		var rows = ParseCsv(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) mDict[rows[i][0]] = rows[i].ToArray();
		if (System.Array.IndexOf(mLanguages, mLanguage) < 0 && mLanguages.Length > 0)
			mLanguage = System.Array.IndexOf(mLanguages, "English") >= 0 ? "English" : mLanguages[0];
	}

	static List<List<string>> ParseCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(cell.ToString()); cell.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		row.Add(cell.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
