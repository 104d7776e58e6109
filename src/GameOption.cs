/*
 * Holds the game's settings in static fields and mirrors them to PlayerPrefs: Init loads them at
 * startup, other code reads or changes the fields directly, and Save writes them all back and
 * flushes PlayerPrefs to disk. Load clamps both volumes into range and, on first run, fills the
 * language from the system language.
 */
using UnityEngine;

public class GameOption
{
	public static int license = 1;
	/// <summary>
	/// Kept as 0 to 30; GameSoundManager multiplies it by 0.01, so full music volume is an
	/// AudioSource volume of 0.3.
	/// </summary>
	public static int musicVolume = init_musicVolume;
	public static int soundVolume = init_soundVolume;
	public static bool vibrate = false;
	public static bool tutorial = true;
	public static string gameLanguage = "Korean";
	public static int[] appversion = new int[] { 0, 1, 0 };
	public static string[] allLanguages = new string[] { "English", "Korean", "Japanese" };
	public const int init_musicVolume = 30;
	public const int init_soundVolume = 50;
    public static float _timeScaleInGame = 1f;
    public static int _isViewMap = 0;
    public static void Init()
	{
		Load();
	}

	static void Load()
	{
		// With no language stored, or an empty one, the system language picks it.
		gameLanguage = PlayerPrefs.GetString("GameLanguage", string.Empty);
		if (gameLanguage == string.Empty)
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Korean:
					gameLanguage = "Korean";
					break;
				case SystemLanguage.Japanese:
					gameLanguage = "Japanese";
					break;
				default:
					gameLanguage = "English";
					break;
			}

			PlayerPrefs.SetString("GameLanguage", gameLanguage);
		}

		// A missing key reads -1 and falls back to 30, and stored values are clamped, so 45
		// becomes 30 and -5 becomes 0; a stored -1 also counts as missing.
		musicVolume = PlayerPrefs.GetInt("MusicVolume", -1);
		if (musicVolume == -1)
		{
			musicVolume = init_musicVolume;
		}
		if (musicVolume <= 0) { musicVolume = 0; }
		if (musicVolume > init_musicVolume) { musicVolume = init_musicVolume; }


		// Same rule with a 0 to 50 range: absent gives 50 and 80 becomes 50.
		soundVolume = PlayerPrefs.GetInt("SoundVolume", -1);
		if (soundVolume == -1)
		{
			soundVolume = init_soundVolume;
		}
		if (soundVolume <= 0){ soundVolume = 0; }
		if (soundVolume > init_soundVolume) { soundVolume = init_soundVolume; }

        
		// Booleans are stored as 0 or 1 and any nonzero value reads as true; vibrate defaults off,
		// the tutorial on.
		vibrate = PlayerPrefs.GetInt("Vibrate", 0) == 0 ? false : true;
		tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 0 ? false : true;
        _timeScaleInGame = PlayerPrefs.GetFloat("TimeScaleInGame", 1f);
        _isViewMap = PlayerPrefs.GetInt("IsViewMap");
    }

	public static void Save()
	{
		PlayerPrefs.SetInt("MusicVolume", musicVolume);
		PlayerPrefs.SetInt("SoundVolume", soundVolume);
		PlayerPrefs.SetInt("Vibrate", vibrate ? 1 : 0);
		PlayerPrefs.SetInt("Tutorial", tutorial ? 1 : 0);
		PlayerPrefs.SetString("GameLanguage", gameLanguage);
        PlayerPrefs.SetFloat("TimeScaleInGame", _timeScaleInGame);
        PlayerPrefs.SetInt("IsViewMap", _isViewMap);
        PlayerPrefs.Save();
	}
}
