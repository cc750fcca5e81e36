/*
 * Picks the UI language at startup and on demand, and writes its name to Localization.language.
 * Awake uses the saved setting when it maps to a name and otherwise falls back to the device
 * language; setLang does the same for a manual choice, with kLangId.auto meaning follow the
 * device. The static current points at the live instance until it is destroyed.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class LangController : MonoBehaviour
{
	public static LangController current;
		
	public kLangId curLangId;
	/// <summary>
	/// Has no entry for kLangId.auto, so looking it up yields nothing and sends callers to the
	/// system language.
	/// </summary>
	private readonly Dictionary<kLangId, string> langDict = new Dictionary<kLangId, string> {
		{kLangId.chn_s, "Simplified Chinese"},
		{kLangId.chn_t, "Traditional Chinese"},
		{kLangId.en, "English"},
		{kLangId.span, "Spanish"},
		{kLangId.por, "Portuguese"},
		{kLangId.fr, "French"},
		{kLangId.ger, "German"},
		{kLangId.it, "Italian"},
		{kLangId.jp, "Japanese"},
		{kLangId.kr, "Korean"},
	};
	
	[DllImport ("__Internal")]
	private static extern string ios_getSystemLanguage ();
	
	protected void Awake ()
	{
		current = this;
		
		curLangId = (kLangId)Setting.getLang ();
		string languageStr = string.Empty;
		// TryGetValue sets null when the id is missing, and the empty check below catches that.
		langDict.TryGetValue (curLangId, out languageStr);
		
		if (!string.IsNullOrEmpty (languageStr)) {
			UnityEngine.Debug.LogFormat ("cur language is {0}", languageStr);
			Localization.language = languageStr;
		} else {
			setSysLang ();	
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	protected void OnDestroy ()
	{
		current = null;
	}
	
	
	
	private void setSysLang ()
	{
		// Records auto, so the stored choice reads as following the device rather than as the
		// language it resolved to.
		curLangId = kLangId.auto;
		string languageStr = string.Empty;
		
		
		kLangId sysLangId = kLangId.en;
		SystemLanguage sys = getSystemLanuage ();
		switch (sys) {
		case SystemLanguage.Italian:
			sysLangId = kLangId.it;
			break;
		case SystemLanguage.Japanese:
			sysLangId = kLangId.jp;	
			break;
		case SystemLanguage.Korean:
			sysLangId = kLangId.kr;	
			break;
		case SystemLanguage.Portuguese:
			sysLangId = kLangId.por;
			break;
		case SystemLanguage.ChineseSimplified:
			sysLangId = kLangId.chn_s;
			break;
		case SystemLanguage.ChineseTraditional:	
			sysLangId = kLangId.chn_t;
			break;	
		case SystemLanguage.French:
			sysLangId = kLangId.fr;
			break;
		case SystemLanguage.German:
			sysLangId = kLangId.ger;
			break;	
		case SystemLanguage.Spanish:
			sysLangId = kLangId.span;
			break;
		// Languages without a listed case fall back to English, including plain Chinese when not
		// on iOS.
		default :
			sysLangId = kLangId.en;
			break;
		}

		
		langDict.TryGetValue (sysLangId, out languageStr);
		UnityEngine.Debug.LogFormat ("LangController=> use system language:{0}", languageStr);
		Localization.language = languageStr;
	}
	
	/// <summary>
	/// 设置手动语言
	/// </summary>
	/// <param name="langId">Lang identifier.</param>
	public void setLang (kLangId langId)
	{
		if (langId == kLangId.auto) {
			setSysLang ();
		} else {
			string languageStr = string.Empty;
			langDict.TryGetValue (langId, out languageStr);
		
			// An id with no name is ignored, and curLangId keeps its old value.
			if (!string.IsNullOrEmpty (languageStr)) {
				UnityEngine.Debug.LogFormat ("LangController=> change language to {0}", languageStr);
				curLangId = langId;
				Localization.language = languageStr;
			}
		}
	}

	public static SystemLanguage getSystemLanuage ()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		
		// When Unity reports plain Chinese on iOS, the native language tag decides: a tag starting
		// with "zh-Hans" means simplified, and anything else, such as "zh-Hant-HK", means
		// traditional.
		if (Application.platform == RuntimePlatform.IPhonePlayer && systemLanguage == SystemLanguage.Chinese) {
			string lang = ios_getSystemLanguage ();
			
			if (lang.StartsWith ("zh-Hans")) {
				return SystemLanguage.ChineseSimplified;
			} else {
				return SystemLanguage.ChineseTraditional;
			}
		}
		return systemLanguage;
	}

}
