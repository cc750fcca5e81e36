// Stand-in for Unity's engine API (physics, navigation, cameras): sphere colliders with trigger
// messages and raycasts, CharacterController, LayerMask, NavMeshAgent walking straight to its
// destination on the ground plane, and Camera with pinhole (perspective) or orthographic projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool en = true;
		public bool isTrigger;
		public float radius = 0.5f;
		public Vector3 center;
		public bool enabled { get => en; set => en = value; }
		internal bool Active => en && !dead && go.live && go.activeInHierarchy;
		internal Vector3 Center => transform.TransformPoint(center);
	}

	public class SphereCollider : Collider { }

	public class CharacterController : Collider
	{
		// The ground is the plane y = 0: a move never takes the controller below it.
		public void Move(Vector3 motion)
		{
			var p = transform.position + motion;
			transform.position = new Vector3(p.x, Math.Max(p.y, 0), p.z);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		/// <summary>
		/// A fixed table stands in for the layer names Unity reads from the project settings;
		/// unknown names give -1 as in Unity.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "UI": return 5;
				case "Environment": return 8;
				case "Character": return 9;
				case "Enemy": return 10;
				default: return -1;
			}
		}
	}

	public static class Physics
	{
		internal static readonly List<Collider> all = new List<Collider>();
		static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

		internal static void Reset() { all.Clear(); pairs.Clear(); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hitInfo = default;
			bool found = false;
			var d = ray.direction.normalized;
			foreach (var c in all)
			{
				if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var center = c.Center;
				var oc = ray.origin - center;
				float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - c.radius * c.radius);
				if (disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0 || t > maxDistance || (found && t >= hitInfo.distance)) continue;
				found = true;
				var p = ray.origin + d * t;
				hitInfo = new RaycastHit { point = p, distance = t, collider = c };
			}
			return found;
		}

		// Each frame: OnTriggerEnter on the first frame two colliders overlap (one at least a
		// trigger), OnTriggerStay on the later ones, OnTriggerExit when they part; both sides.
		internal static void Tick()
		{
			var cs = all.Where(c => c.Active).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject &&
						Vector3.Distance(a.Center, b.Center) <= a.radius + b.radius)
						now.Add((a, b));
				}
			var old = pairs;
			pairs = now;
			foreach (var (a, b) in now)
			{
				var m = old.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(a, m, b);
				Send(b, m, a);
			}
			foreach (var (a, b) in old)
				if (!now.Contains((a, b))) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
		}

		static void Send(Collider c, string m, Collider other)
		{
			if (!c.dead && c.gameObject.activeInHierarchy) c.gameObject.SendMessage(m, other, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f;
		public bool orthographic;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// This falls back to the first camera when none is tagged MainCamera; Unity then gives
		/// null.
		/// </summary>
		public static Camera main
		{
			get
			{
				var l = Engine.Cameras().ToList();
				return l.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? l.FirstOrDefault();
			}
		}

		// Half the view's height at distance z (world units).
		float Half(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Half(d.z);
			return new Vector3(0.5f + d.x / (2 * h * aspect), 0.5f + d.y / (2 * h), d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = Half(s.z);
			var d = new Vector3((s.x / Screen.width - 0.5f) * 2 * h * aspect, (s.y / Screen.height - 0.5f) * 2 * h, s.z);
			return transform.position + transform.rotation * d;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance = 0.1f;
		public bool isStopped;
		[NonSerialized] bool path;
		[NonSerialized] Vector3 dest;
		public bool hasPath => path;
		/// <summary>
		/// Any destination is accepted and walked to in a straight line with no obstacles or
		/// acceleration, whereas Unity plans a path on the baked navigation mesh.
		/// </summary>
		public bool SetDestination(Vector3 target) { dest = target; path = true; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

		internal void Tick()
		{
			if (isStopped || !path) return;
			var d = Flat(dest - transform.position);
			float dist = d.magnitude, step = speed * Time.deltaTime;
			if (dist <= stoppingDistance) { path = false; return; }
			if (step <= 0) return;
			transform.forward = d;
			transform.position += d / dist * Math.Min(step, dist);
			if (dist - step <= stoppingDistance) path = false;
		}
	}
}
