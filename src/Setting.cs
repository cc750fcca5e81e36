/*
 * Static wrappers that read and write player options in PlayerPrefs under the key constants at the
 * bottom. Booleans are stored as 1 or 0 and read back as true only when the value is exactly 1.
 * The defaults are sound and music on, sensitivity 3, language 0 and a joystick that is not fixed.
 */
using UnityEngine;

public class Setting {
    public const string kSensitivtyKey = "sensitivity";
    public static bool isSoundEnable() {
        return 1 == PlayerPrefs.GetInt(kSoundEnableKey, 1);
    }
    public static void setSoundEnable(bool val) {
        // Muting is the inverse of enabling, and it is applied to the audio player at once as well
        // as being stored.
        AudioPlayer.current.setMuteSound(!val);
        PlayerPrefs.SetInt(kSoundEnableKey, (val ? 1 : 0));
    }
    public static bool isMusicEnable() {
        return 1 == PlayerPrefs.GetInt(kMusicEnableKey, 1);
    }
    public static void setMusicEnable(bool val) {
        AudioPlayer.current.setMuteMusic(!val);
        PlayerPrefs.SetInt(kMusicEnableKey, (val ? 1 : 0));
    }

    public static int getSensitivity() {
        return PlayerPrefs.GetInt(kSensitivtyKey, 3);
    }
    public static void setSensitivity(int val) {
        PlayerPrefs.SetInt(kSensitivtyKey, val);
    }
    public static int getLang () {
        // The value is the integer form of kLangId, as written by LangItem.
        return PlayerPrefs.GetInt(kLangKey, 0);
    }
    public static void setLang (int val) {
        PlayerPrefs.SetInt(kLangKey, val);
    }
    public static bool isJoyStickFixed()
    {
        return 1 == PlayerPrefs.GetInt(kJoyStickKey, 0);
    }
    public static void setJoyStickFixed(bool val)
    {
        PlayerPrefs.SetInt(kJoyStickKey, val ? 1 : 0);
    }
    public const string kSoundEnableKey = "soundEnable";
    public const string kMusicEnableKey = "musicEnable";
    public const string kLangKey = "lang";
    public const string kJoyStickKey = "joyStick";
}
