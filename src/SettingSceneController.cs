/*
 * Settings screen that mirrors stored sound, music and joystick settings in three toggles. Start
 * copies each stored value into its cached field and toggle, and each toggle handler writes the
 * toggle's state back through Setting. Awake binds the back, restore, rate and language buttons,
 * and OnDestroy flushes PlayerPrefs.
 */
using UnityEngine;

public class SettingSceneController : MonoBehaviour 
{
	public GameObject backBtn;
	public GameObject restoreBtn;
	public GameObject rateBtn;
	public GameObject langBtn;

	public UIToggle soundToggle;
	public UIToggle musicToggle;
	public UIToggle joyStickToggle;


    [SerializeField]
	private bool soundEnable = false;
	[SerializeField]
	private bool musicEnable = false;
	[SerializeField]
	private bool fixedJoyStick = false;

	/// <summary>
	/// Each assignment replaces the button's existing onClick delegate rather than adding to it,
	/// and runs before Start.
	/// </summary>
	protected void Awake()
	{
		UIEventListener.Get( backBtn ).onClick = didPressBackBtn;
		UIEventListener.Get( restoreBtn ).onClick = didPressRestoreBtn;
		UIEventListener.Get( rateBtn ).onClick = didPressRateBtn;
		UIEventListener.Get( langBtn ).onClick = didPressLangBtn;
	}

	// Use this for initialization
	void Start () 
	{
		soundEnable = Setting.isSoundEnable();
		soundToggle.value = soundEnable;

		musicEnable = Setting.isMusicEnable();
		musicToggle.value = musicEnable;

		fixedJoyStick = Setting.isJoyStickFixed();
		joyStickToggle.value = fixedJoyStick;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	protected void OnDestroy()
	{
		// Flushes pending PlayerPrefs writes to disk when this object is destroyed, such as when
		// the scene is popped.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Takes no argument, so it reads the new state from the toggle itself.
	/// </summary>
	public void onSoundToggleChange()
	{
		soundEnable = soundToggle.value;
		Setting.setSoundEnable( soundEnable );
	}


	public void onMusicToggleChange()
	{
		musicEnable = musicToggle.value;
		Setting.setMusicEnable( musicEnable );
	}

	public void onJoyStickToggleChange()
	{
		fixedJoyStick = joyStickToggle.value;
		Setting.setJoyStickFixed( fixedJoyStick );
	}

	void didPressBackBtn( GameObject btn )
	{
		Director.popScene( "SettingScene" );
	}


	void didPressRestoreBtn( GameObject btn )
	{
		IapController.current.RestorePurchases();
	}
	
	void didPressRateBtn( GameObject btn )
	{
	}


	void didPressLangBtn( GameObject btn )
	{
		CommonUI.createUI<LangPanel>( null, null );
	}
}
