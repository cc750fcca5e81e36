// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy)
// and for the Java side the game talks to: the UnityPlayer activity (ad listener, rewarded video,
// interstitial, pay, WeChat check, application context) and java.util.HashMap.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string cls;
		readonly object[] args;
		readonly Dictionary<object, object> map;

		public AndroidJavaObject(string className, params object[] args)
		{
			cls = className;
			this.args = args ?? new object[0];
			if (className == "java.util.HashMap") map = new Dictionary<object, object>();
		}

		public void Call(string methodName, params object[] args) => Invoke(methodName, args ?? new object[0]);
		public T Call<T>(string methodName, params object[] args) => Invoke(methodName, args ?? new object[0]) is T t ? t : default;
		public void Dispose() { }

		// A map answers put and get; any other object answers get(i) with its i-th constructor argument.
		internal virtual object Invoke(string m, object[] a)
		{
			if (map != null && m == "put") { map.TryGetValue(a[0], out var old); map[a[0]] = a[1]; return old; }
			if (m == "get" && a.Length == 1)
			{
				if (map != null) return map.TryGetValue(a[0], out var v) ? v : null;
				if (a[0] is int i && i >= 0 && i < args.Length) return args[i];
			}
			return null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) =>
			cls == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && AndroidActivity.activity is T t ? t : default;
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			for (var t = GetType(); t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.GetParameters().Length == args.Length)
					{
						try { return m.Invoke(this, args) as AndroidJavaObject; }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
					}
			Debug.LogError("No such proxy method: " + GetType().Name + "." + methodName);
			return null;
		}
	}

	// The Java side; tests steer it: videoFails makes rewarded videos fail, PayNext() makes the
	// next pay succeed; calls lists the names of the activity methods called.
	public static class AndroidActivity
	{
		public static bool videoFails;
		public static readonly List<string> calls = new List<string>();
		static int paid;
		internal static readonly Activity activity = new Activity();
		public static void PayNext() { paid++; }
		internal static void Reset() { videoFails = false; paid = 0; calls.Clear(); activity.listener = null; }

		internal sealed class Activity : AndroidJavaObject
		{
			internal AndroidJavaProxy listener;
			public Activity() : base("com.unity3d.player.UnityPlayerActivity") { }

			internal override object Invoke(string m, object[] a)
			{
				calls.Add(m);
				switch (m)
				{
					case "unitySetListener": listener = a[0] as AndroidJavaProxy; break;
					case "unityCallJava":
						if ((a[0] as string) == "showvideo")
							listener?.Invoke("call", new object[] { videoFails ? "rewardedvideoFailed" : "rewardedvideo" });
						break;
					case "isWechatInstalled": return true;
					case "getApplicationContext": return new AndroidJavaObject("android.content.Context");
					case "pay":
						bool ok = paid > 0;
						if (ok) paid--;
						(a[1] as AndroidJavaProxy)?.Invoke(ok ? "onPaySuccess" : "onPayFailure", new[] { a[0] });
						break;
				}
				return null;
			}
		}
	}
}
