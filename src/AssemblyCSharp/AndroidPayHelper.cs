/*
 * Starts an Android payment and relays its result. pay wraps the item description, the price and a
 * string dictionary (converted to a java.util.HashMap) in a Java PayData object. It then calls pay
 * on the current Unity activity, passing a new PayUnityCallback. The Java side answers through
 * onPaySuccess or onPayFailure on that proxy. Each reads productId from the map returned by get(2)
 * on its argument and passes it to IapController.finishPurchase with true or false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace AssemblyCSharp
{
	public class AndroidPayHelper
	{
		private const string payDataClassDefinition = "com.elronia.unity.data.PayData";
		private static AndroidPayHelper instance = new AndroidPayHelper();

		private AndroidPayHelper ()
		{
		}

		public void pay(string goodsDesc , int price , Dictionary<string,string> dict){
			launchPayActivity (new AndroidJavaObject (payDataClassDefinition, goodsDesc, price, dictToMap (dict)));
		}

		public Dictionary<string,string> createDictWithSingleValue(string key , string value){
			Dictionary<string,string> dictionary = new Dictionary<string,string> ();
			dictionary.Add (key, value);
			return dictionary;
		}

		private AndroidJavaObject dictToMap(Dictionary<string, string> dict)
		{
			// A null dictionary yields a null Java map, which is still handed to the PayData
			// constructor.
			if (null == dict) 
			{
				return null;
			}
			AndroidJavaObject javaMap = new AndroidJavaObject("java.util.HashMap");
			foreach (KeyValuePair<string, string> kvp in dict)
			{
				javaMap.Call<string>("put", new object[] { kvp.Key, kvp.Value });
			}
			return javaMap;
		}

		private void launchPayActivity(AndroidJavaObject payData)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call ("pay", payData, new PayUnityCallback ());
		}

		public static AndroidPayHelper sharedHelper(){
			return instance;
		}
	}

	public class PayUnityCallback : AndroidJavaProxy{
		public PayUnityCallback() : base("com.unity3d.player.UnityPlayer") { }

		public void onPaySuccess(AndroidJavaObject obj)
		{
			IapController.finishPurchase (toHashMap (obj.Call<AndroidJavaObject> ("get", 2)).strForKey ("productId"), true);
		}

		public void onPayFailure(AndroidJavaObject obj)
		{
			IapController.finishPurchase (toHashMap (obj.Call<AndroidJavaObject> ("get", 2)).strForKey ("productId"), false);
		}

		private Hashtable toHashMap(AndroidJavaObject map)
		{

			Hashtable hashtable =new Hashtable();
			// Only productId is copied from the Java map; any other entries are dropped.
			hashtable ["productId"] = map.Call<string> ("get", "productId");
			return hashtable;
		}

	}
}
