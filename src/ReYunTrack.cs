/*
 * Keeps one persistent Unity component that callers reach through the static Instance property,
 * which reuses the cached object, else finds one in the scene, else creates a new GameObject
 * carrying it. Awake keeps it alive across scene loads. A static helper fetches the Android
 * application context through Unity's player activity.
 */
using UnityEngine;

public class ReYunTrack : MonoBehaviour
{
	private static ReYunTrack _instance;

	public ReYunTrack ()
	{
	}
	
	/// <summary>
	/// 获取实例自己
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static ReYunTrack Instance {
		get { 
			// 如果这个类的实例对象不存在
			if (!_instance) {
				// 尝试获取场景中的ReYunTrack游戏对象
				_instance = FindObjectOfType (typeof(ReYunTrack)) as ReYunTrack;
				// 如果场景中这个游戏对象也不存在
				if (!_instance) {
					// 创建一个游戏对象，并且有这个类的一个组件
					_instance = new GameObject ("ReYunTrack").AddComponent (typeof(ReYunTrack)) as ReYunTrack;;
				}
			}

			return _instance;
		}
	}

	// 实例初始化
	void Awake ()
	{
		// Without this, a scene change would destroy the component.
		DontDestroyOnLoad (this);
	}

	public static AndroidJavaObject getApplicationContext()
	{
		AndroidJavaObject context;
		// The using blocks release the Java class and activity handles; only the returned context
		// handle stays with the caller.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				context = jo.Call<AndroidJavaObject>("getApplicationContext");
			}
		}

		return context;
	}

	public void Track_Init(string appKey, string channelId)
	{
	}

	public void Track_Register(string account)
	{
	}

	public void Track_Login(string account)
	{
	}

	public void Track_SetPaymentStart(string transactionId, string paymentType, string currencyType, float currencyAmount)
	{
	}

	public void Track_SetPayment(string transactionId, string paymentType, string currencyType, float currencyAmount)
	{
	}

	public void Track_SetEvent(string eventName)
	{
	}

	public string Track_getDeviceId()
	{
		return "unkonow";
	}

	public void Track_setPrintLog(bool print)
	{
	}
}
