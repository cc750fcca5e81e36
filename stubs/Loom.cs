// Stand-in for the Loom main-thread dispatcher script: a queued action runs on the Update of a later
// frame once its delay (unscaled seconds, counted from the next frame on) has passed.
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
	class Item
	{
		public System.Action action;
		public float wait;
		public int frame;
	}

	static Loom _current;
	static readonly List<Item> queue = new List<Item>();

	public static Loom Current
	{
		get
		{
			if (_current == null)
			{
				lock (queue) queue.Clear();
				_current = new GameObject("Loom").AddComponent<Loom>();
			}
			return _current;
		}
	}

	public static void QueueOnMainThread(System.Action action, float time)
	{
		var unused = Current;
		lock (queue) queue.Add(new Item { action = action, wait = time, frame = Time.frameCount });
	}

	void Update()
	{
		var due = new List<Item>();
		lock (queue)
		{
			foreach (var item in queue)
			{
				if (item.frame >= Time.frameCount) continue;
				item.wait -= Time.unscaledDeltaTime;
				if (item.wait <= 1e-4f) due.Add(item);
			}
			foreach (var item in due) queue.Remove(item);
		}
		foreach (var item in due) item.action();
	}
}
