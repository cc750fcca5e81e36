/*
 * Sends HTTP GET and POST requests as coroutines on a component attached to AppDelegate.current,
 * building each URL from a service-relative path. On success the response is parsed from JSON with
 * LitJson and handed to a success callback; on error the raw WWW goes to a failure callback. Each
 * request kind has an untyped variant yielding JsonData and a generic one that maps into T.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using LitJson;

public class HttpManager : MonoBehaviour {

	public static HttpManager sharedManager()
	{
		return AppDelegate.current.GetComponent<HttpManager>();
	}

	private string absoulteUrl(string subUrl)
	{
		// The first path segment picks the port: "map" gets 10168, and every other segment, listed
		// or not, gets 9090; so "map/list" becomes the host with port 10168 and path map/list.
		var service = subUrl.Split('/')[0];
		
		int port = 0;
		switch (service) {
		case "game":
			port = 9090;
			break;
			
		case "user": 
			port = 9090;
			break;
		
		case "map":
			port = 10168;
			break;
			
		default:
			port = 9090;
			break;
		}		
		
		var urlStr =  String.Format("{0}:{1}/{2}", "http://hmmprod.example",port,subUrl);		
		
		return urlStr;
	}
	
	Dictionary<string, string> header()
	{
	    // Starts from the headers a fresh WWWForm carries and sets Content-Type, so POST bodies
	    // are sent as JSON.
	    WWWForm form = new WWWForm();
	    var header = form.headers;
	    header["Content-Type"] = "application/json";
	    return header;
	}
    
	private IEnumerator getObject(string urlStr, Action<JsonData> success, Action<WWW> failure)
	{
		WWW w = new WWW(urlStr);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return w;
        
		if (w.error != null)
        {
			UnityEngine.Debug.Log("http get failed, error = " + w.error);
			if(failure != null){
				failure(w);	
			}
			
			yield break;
        }
        
		// Parsing happens only when there was no error; if parsing throws, success is not called.
		JsonData dic = JsonMapper.ToObject(w.text);
		if(success != null){
			success(dic);	
		}
	}
	
	private IEnumerator getObject<T>(string urlStr, Action<T> success, Action<WWW> failure)
	{
		WWW w = new WWW(urlStr);
        yield return w;

		if (w.error != null)
        {
			UnityEngine.Debug.Log("http get failed, error = " + w.error);
			if(failure != null){
				failure(w);	
			}
			
			yield break;
        }

		T dic = JsonMapper.ToObject<T>(w.text);
		if(success != null){
			success(dic);	
		}
		
	}
	
	private IEnumerator postObject(String urlStr, System.Object body, Action<JsonData> success, Action<WWW> failure)
	{
		// POST
        var body_str = JsonMapper.ToJson(body);
        // The body is serialised to JSON and then UTF-8 encoded; passing a byte body makes WWW
        // send a POST.
        byte[] body_raw = Encoding.UTF8.GetBytes(body_str);
        
		WWW www = new WWW(urlStr, body_raw, header());
        yield return www;

		if (www.error != null)
        {
        	// Logs the response text along with the error message.
        	UnityEngine.Debug.LogFormat("http post failed, error = {0}\n{1}", www.error, www.text);
			if(failure != null){
				failure(www);	
			}
			
			yield break;
        }
		JsonData dic = JsonMapper.ToObject(www.text);
		
		if(success != null){
			success(dic);	
		}
	}
	
	private IEnumerator postObject<T>(String urlStr, System.Object body, Action<T> success, Action<WWW> failure)
	{
		// POST
        var body_str = JsonMapper.ToJson(body);
        byte[] body_raw = Encoding.UTF8.GetBytes(body_str);
		
		WWW www = new WWW(urlStr, body_raw, header());
        yield return www;

		if (www.error != null)
        {
        	UnityEngine.Debug.LogFormat("http post failed, error = {0}\n{1}", www.error, www.text);
			if(failure != null){
				failure(www);
			}
			
			yield break;
        }
		T dic = JsonMapper.ToObject<T>(www.text);
		
		if(success != null){
			success(dic);	
		}
	}
}
