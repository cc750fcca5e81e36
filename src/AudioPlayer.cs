/*
 * Plays background music and one-shot sound effects through two AudioSource components, with clips
 * loaded from Resources under the "Sound/" folder. Awake applies the stored music and sound
 * settings by muting the players, and keeps NGUI's sound volume in step with them. Methods that
 * take a name turn it into a clip and pass it to the AudioClip overloads. Sound effects are capped
 * by a counter that a coroutine raises when a clip starts and lowers once the clip's length has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class AudioPlayer : MonoBehaviour {
	public static AudioPlayer current;


	public AudioSource soundPlayer;
	public AudioSource musicPlayer;

	/// <summary>
	/// Counts the effects still taken to be playing; playSound refuses to start new ones while this
	/// is at 20 or more.
	/// </summary>
	public int soundClipNum = 0;            //流畅异常吗，播放音效数量太多，报错java.lang.illegalstateexception
	public string currentMusicName;			//当前播放的背景音乐

	protected void Awake() {
		// Static access point; each Awake overwrites it, so the last AudioPlayer to wake wins.
		current = this;


		//声音静音
		if (!Setting.isMusicEnable())
		{
			musicPlayer.mute = true;
		}

		//声音静音
		if (!Setting.isSoundEnable())
		{
			soundPlayer.mute = true;
			// NGUI's own UI sounds follow the same switch: 0 when sound is off, otherwise the
			// soundPlayer's volume.
			NGUITools.soundVolume = 0;
		}
		else
		{
			NGUITools.soundVolume = soundPlayer.volume;
		}

	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// 加载音频资源
    /// </summary>
    public static AudioClip loadAudio(string musicName)
    {
        string assetPath = string.Format("Sound/{0}", musicName);
        // The "as" cast gives null when the asset is missing or is not an AudioClip.
        AudioClip clip = Resources.Load(assetPath) as AudioClip;
        return clip;
    }


	public void playMusic(string musicName)
	{
        if (string.IsNullOrEmpty(musicName))
            return;

		//如果是同一背景音乐，则不再重新播放
		if (currentMusicName == musicName && musicPlayer.isPlaying)
		{
			return;
		}
		// The name is stored before loading, so a name that fails to load still replaces
		// currentMusicName, and playMusic(clip) then does nothing.
		currentMusicName = musicName;


        string assetPath = string.Format("Sound/{0}", musicName);
        AudioClip clip = Resources.Load(assetPath) as AudioClip;
        playMusic(clip);
	}

	public void playSound(string soundName, float volumnScale = 0.3f)
	{
        if (string.IsNullOrEmpty(soundName))
            return;

        string assetPath = string.Format("Sound/{0}", soundName);
        AudioClip clip = Resources.Load(assetPath) as AudioClip;
        playSound(clip, volumnScale);
	}

	public void playMusic(AudioClip clip)
	{
		if (musicPlayer != null && clip != null)
		{
			musicPlayer.clip = clip;
			musicPlayer.Play();
		}
	}

	public void playSound(AudioClip clip, float volumnScale)
	{
		if (soundPlayer != null && clip != null)
		{
            // For example, with 20 effects in flight the 21st call is dropped without playing
            // until one coroutine finishes and lowers the count to 19.
            if (soundClipNum < 20)      //流畅异常吗，播放音效数量太多，报错java.lang.illegalstateexception
            {
                soundPlayer.PlayOneShot(clip, volumnScale);
                StartCoroutine(recordClipNumTask(clip.length));       //某段时间内数量统计
            }
		}
	}

    IEnumerator recordClipNumTask(float duration)
    {
        // This runs inside StartCoroutine before the first yield, so the count rises before
        // playSound returns.
        soundClipNum++;
        yield return new WaitForSeconds(duration);
        // This guard keeps the counter from going below zero.
        if (soundClipNum > 0)
        {
            soundClipNum--;
        }
    }

	public void stopMusic()
	{
		if (null == musicPlayer)
		{
			return;
		}

		musicPlayer.Stop();
	}

	public void stopSound()
	{
		if (null == soundPlayer)
		{
			return;
		}

		soundPlayer.Stop();
	}

	public void stopAll()
	{

		stopMusic();

		stopSound();
	}

	public void setMuteMusic(bool val)
	{
		if (val)
		{
			musicPlayer.mute = true;
		}
		else
		{
			musicPlayer.mute = false;	
		}

	}

	public void setMuteSound(bool val)
	{

		if (val)
		{
			soundPlayer.mute = true;
			NGUITools.soundVolume = 0;
		}
		else
		{
			soundPlayer.mute = false;
			NGUITools.soundVolume = soundPlayer.volume;	
		}
	}

}
