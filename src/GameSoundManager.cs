/*
 * Plays music and sound effects by creating a child GameObject with its own AudioSource for each
 * one, tagged MusicEffect or SoundEffect so later volume and pitch changes can find them by tag.
 * Clips load from Resources/Sounds by name, and volumes come from GameOption's integer settings
 * times 0.01. Each PlayMusic fades the current track out with a coroutine and fades the new one in
 * from silence. Looping effects can be kept by id so DestroySound can stop them; MuteSound only
 * blocks new effects, while MuteMusic also stops or restarts the track.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameSoundManager : MonoBehaviour
{
	public enum GameMusic
	{
		None,
		bgm_main,
		bgm_play,

	};

	public enum GameSound
	{
        shoot,
        hit,
        dead,
        effect_fire,
        effect_btn,
        effect_skill,
        effect_levelup,
        effect_expire,
	};

	private static GameSoundManager	_instance = null;


	public static GameSoundManager Instance
	{
		get
		{
			if (_instance)
			{
				return _instance;
			}
			else
			{
				_instance			= FindObjectOfType(typeof(GameSoundManager)) as GameSoundManager;
				if (!_instance)
				{
					GameObject obj			= new GameObject();
					obj.name				= "_GameSoundManager";
					_instance				= obj.AddComponent<GameSoundManager>();
					// Only a newly created manager gets an AudioListener and survives scene loads;
					// one found in the scene is used as it is.
					obj.AddComponent<AudioListener>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}

	}

	#region GamePlayListening
    /// <summary>
    /// Looping effects started by PlaySFX(GameSound), at most one per id, kept for DestroySound.
    /// </summary>
    Dictionary<GameSound, GameObject> mSFXList = new Dictionary<GameSound, GameObject>();
    GameMusic							last_musicid;
	/// <summary>
	/// The music object started last; a fade-out destroys it without clearing this field, after
	/// which Unity compares it equal to null.
	/// </summary>
	GameObject							mCurrentMusic					= null;
	bool mb_MuteSound = false;
	bool mb_MuteMusic = false;

	#endregion

	private float						mEffectTempo					= 1.0f;

	public void Init()
	{
		last_musicid	= GameMusic.None;
	}
	

	public GameMusic GetLastMusicId()
	{
		return last_musicid;
	}
	
	//0.01 ~ 1.0
	public void ChangeMusicVolume()
	{
		GameObject[] objs	= GameObject.FindGameObjectsWithTag("MusicEffect");
		foreach (GameObject obj in objs)
		{
			AudioSource child	= obj.GetComponent<AudioSource>();
			// Sets every active tagged music source to the stored setting, e.g. 30 gives 0.3,
			// which drops any volumeRate PlayMusic applied.
			child.volume		= (float) ((float)GameOption.musicVolume * 0.01f);
		}
	}
	
	public void ChangeEffectVolume()
	{
		GameObject[] objs		= GameObject.FindGameObjectsWithTag("SoundEffect");
		foreach (GameObject obj in objs)
		{
			AudioSource child	= obj.GetComponent<AudioSource>();
			// Same for effects: 50 gives 0.5, replacing any add_volume_ratio an effect was started
			// with.
			child.volume		= (float) ((float)GameOption.soundVolume * 0.01f);
		}
	}


	//Music 빠르기 설정
	//ratio : 0.01~1
	public void SetMusicTempo(float ratio)
	{
		GameObject[] objs		= GameObject.FindGameObjectsWithTag("MusicEffect");
		foreach (GameObject obj in objs)
		{
			AudioSource child	= obj.GetComponent<AudioSource>();
			// Pitch is 1 plus ratio, so 0 keeps normal speed and 0.5 plays 1.5 times as fast and
			// higher.
			child.pitch = 1.0f + ratio;
		}
	}


	//Sound Effect 빠르기 설정
	public void SetEffectTempo(float ratio)
	{
		mEffectTempo			= ratio;

		GameObject[] objs		= GameObject.FindGameObjectsWithTag("SoundEffect");
		foreach (GameObject obj in objs)
		{
			AudioSource child	= obj.GetComponent<AudioSource>();
			child.pitch = 1.0f + ratio;
		}
	}

	public float GetMusicVolume()
	{
		if (mCurrentMusic == null)
		{
			return 0f;
		}
		AudioSource audio = mCurrentMusic.GetComponent<AudioSource>();
		if (audio == null)
		{
			return 0f;
		}
		return audio.volume;
	}
	public void SetMusicVolume(float volume)
	{
		if (mCurrentMusic == null)
		{
			return;
		}
		AudioSource audio = mCurrentMusic.GetComponent<AudioSource>();
		if (audio == null)
		{
			return;
		}
		audio.volume = volume;
	}

    IEnumerator CoFadeOut()
    {
        // The object is captured at the start, so a PlayMusic that replaces mCurrentMusic right
        // after does not stop this fade.
        GameObject objLastMusic = mCurrentMusic;
        while (objLastMusic)
        {
            AudioSource audio = objLastMusic.GetComponent<AudioSource>();
            // Drops 0.35 per second, so a track at 0.3 takes about 0.86 s to fade and is then
            // destroyed.
            audio.volume -= Time.deltaTime * 0.35f;
            if (audio.volume <= 0f)
            {
                Destroy(objLastMusic);
                objLastMusic = null;
            }
            yield return null;
        }
    }

    IEnumerator CoFadeIn(GameObject music, float targetVolumn)
    {
        AudioSource audio = music.GetComponent<AudioSource>();
        if (music == null)
        {
            yield break;
        }

        if (audio == null)
        {
            yield break;
        }

        // Stops early if the object or its source is destroyed, as when a fade-out finishes first.
        while (audio && music)
        {
            // Rises 0.25 per second, so reaching 0.3 from silence takes 1.2 s; the last step is
            // clamped to the target.
            audio.volume += Time.deltaTime * 0.25f;
            if (audio.volume >= targetVolumn)
            {
                audio.volume = targetVolumn;
                break;
            }
            yield return null;
        }
    }

	//소리의 이름으로 리소스 로드
	private AudioClip LoadAudio(string source, bool assetbundle = true)
	{
		AudioClip audio = null;
		
		// The path is Sounds/ plus the name; null comes back when no clip has that name.
		audio = Resources.Load("Sounds/" + source) as AudioClip;

        return audio;
	}

    public void StopMusic()
    {
        if (mCurrentMusic != null)
        {
            // The fade runs over later frames, so the old object keeps playing until its volume
            // reaches 0.
            StartCoroutine(CoFadeOut());
        }
    }

    public void StartMusic()
    {
        if (mCurrentMusic != null)
        {
            float targetVolumn = (float)GameOption.musicVolume * 0.01f;
            StartCoroutine(CoFadeIn(mCurrentMusic, targetVolumn));
        }
    }

    public void PlayMusic(GameMusic musicid, float volumeRate = 1f)
	{
        try
        {
            // Stopping first lets the old track fade out while the new one fades in; a muted call
            // or None still stops the current track.
            StopMusic();

            if (mb_MuteMusic)
            {
                return;
            }

            if (musicid == GameMusic.None)
            {
                return;
            }

            mCurrentMusic = new GameObject("MusicEffect");
            mCurrentMusic.transform.SetParent(transform);
            mCurrentMusic.tag = "MusicEffect";
            AudioSource audioClip = mCurrentMusic.AddComponent<AudioSource>();
            audioClip.loop = true;

            if (audioClip.clip == null)
            {
                // The enum member name is the clip name, so bgm_main loads Sounds/bgm_main.
                audioClip.clip = LoadAudio(Enum.GetName(musicid.GetType(), musicid), false);
            }

            // Recorded only past the mute and None checks, so MuteMusic(false) replays the last
            // track that got this far.
            last_musicid = musicid;
            audioClip.volume = 0;
            audioClip.Play();
            // For example a setting of 30 with volumeRate 0.5 fades in to 0.15.
            float targetVolumn = (float)GameOption.musicVolume * 0.01f * volumeRate;
            StartCoroutine(CoFadeIn(mCurrentMusic, targetVolumn));
        }
        catch (UnityException) { }
    }
	

	public void PlayMusic(string clipName, float volumeRate = 1f)
	{
        try
        {
            StopMusic();

            if (mb_MuteMusic)
            {
                return;
            }

            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }

            mCurrentMusic = new GameObject("MusicEffect");
            mCurrentMusic.transform.SetParent(transform);
            mCurrentMusic.tag = "MusicEffect";
            AudioSource audioClip = mCurrentMusic.AddComponent<AudioSource>();
            audioClip.loop = true;

            if (audioClip.clip == null)
            {
                audioClip.clip = LoadAudio(clipName);
            }

            // A name that is no GameMusic member records None.
            System.Enum.TryParse(clipName, out last_musicid);
            audioClip.volume = 0;
            audioClip.Play();
            float targetVolumn = (float)GameOption.musicVolume * 0.01f * volumeRate;
            StartCoroutine(CoFadeIn(mCurrentMusic, targetVolumn));
        }
        catch (UnityException) { }
    }

    public GameObject PlaySFX(GameSound soundid, bool loop = false, float pitch = 1.0f, float add_volume_ratio = 0f, bool isAudioSelfDestory = true) //0.0 ~ 1.0f
	{
        try
        {
            if (mb_MuteSound)
            {
                return null;
            }

            GameObject micgame = new GameObject("SoundEffect");
            micgame.transform.SetParent(transform);
            micgame.tag = "SoundEffect";

            AudioSource audioClip = micgame.AddComponent<AudioSource>();
            if (audioClip.clip == null)
            {
                audioClip.clip = LoadAudio(Enum.GetName(soundid.GetType(), soundid), false);
            }

            if (audioClip.clip == null)
            {
                // A missing clip leaves no silent object behind, and the caller gets null.
                Destroy(micgame);
                return null;
            }

            // add_volume_ratio raises the multiplier by a hundredth per unit: a setting of 50 with
            // 0.2 gives 50 × 0.012 = 0.6.
            audioClip.volume = ((float)GameOption.soundVolume * (0.01f + add_volume_ratio*0.01f));
            audioClip.pitch = pitch;
            audioClip.loop = loop;
            audioClip.Play();

            // Only the first looping instance of an id is kept; a second one plays but
            // DestroySound cannot reach it.
            if (loop && !mSFXList.ContainsKey(soundid))
            {
                mSFXList.Add(soundid, micgame);
            }

            if (isAudioSelfDestory)
            {
                micgame.AddComponent<AudioSelfDestory>();
            }
            return micgame;
        }
        catch (UnityException) { }
        return null;
    }

	public void PlaySFX(string source, bool loop = false, float pitch = 1.0f, float add_volume_ratio = 0.0f) //0.0 ~ 1.0f
	{
		// Names that are empty or only whitespace play nothing.
		if (source.Trim().Length == 0)
		{
			return;
		}

        try
        {
            if (mb_MuteSound)
            {
                return;
            }

            GameObject micgame = new GameObject("SoundEffect");
            micgame.transform.SetParent(transform);
            micgame.tag = "SoundEffect";

            AudioSource audioClip = micgame.AddComponent<AudioSource>();
            audioClip.clip = LoadAudio(source);

            if (audioClip.clip == null)
            {
                Destroy(micgame);
                return;
            }

            audioClip.volume = ((float)GameOption.soundVolume * (0.01f + add_volume_ratio * 0.01f));
            audioClip.pitch = pitch;
            audioClip.loop = loop;
            audioClip.Play();

            // This overload adds the AudioSelfDestory component in every case and never registers
            // looping effects in mSFXList.
            micgame.AddComponent<AudioSelfDestory>();
        }
        catch (UnityException) { }
    }

	public void DestroySound(GameSound soundId)
	{
		if (mSFXList != null && mSFXList.ContainsKey(soundId))
		{
			Destroy(mSFXList[soundId]);
			mSFXList.Remove(soundId);
		}
	}

	public void MuteSound(bool flag)
	{
		// Effects already playing keep playing; only later PlaySFX calls return early.
		mb_MuteSound = flag;
	}
    public void MuteMusic(bool flag)
    {
        mb_MuteMusic = flag;

        // Muting fades the track out and destroys it, so unmuting plays the last track again.
        if (mb_MuteMusic)
        {
            StopMusic();
        }
        else
        {
            PlayMusic(last_musicid);
        }
    }
}
