/*
 * Plays background music and sound effects as a plain lazily created singleton rather than a
 * component. It loads AudioClips from Resources/Sounds and attaches AudioSources to game objects.
 * Music uses the AudioSource on the Main object, which is reused while the clip name stays the
 * same. Effects go on the main camera or on a given target. Numeric ids become names such as
 * "bgm010" or "eom005", and Load picks volume and looping by whether the name contains "eom".
 * m_WaitingTime is shared: the byte overload of PlayBGM sets it, the string overload uses it as
 * the start delay and then sets it back to 1 second.
 */
using UnityEngine;

/// <summary>
/// 音乐播放管理器
/// </summary>
public class AudioManager
{
    static AudioManager m_Instance = null;
    AudioSource m_BGM;
    AudioSource m_EOM;
    float m_TimeNow = 0;
    float m_LastTime = 0;
    /// <summary>
    /// Delay in seconds applied to the next background music start.
    /// </summary>
    float m_WaitingTime = 0;

    /// <summary>
    /// Kept separately from any source so a newly loaded music source gets the last chosen volume.
    /// </summary>
    float m_BGMVol = 0.5f;
    /// <summary>
    /// Volume given to effect sources in Load; this is separate from the GlobalVol property, which
    /// drives AudioListener.volume.
    /// </summary>
    float m_GlobalVol = 0.5f;

    AudioManager() { }

    public static AudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new AudioManager();
            }
            return m_Instance;
        }
    }

    public AudioSource CurBGM
    {
        get
        {
            return m_BGM;
        }
    }

	public float BGMVol
	{
		get
		{
			// With no music source loaded this returns 0, not the stored m_BGMVol.
			if (m_BGM == null)
			{
				return 0;
			}
			return m_BGM.volume;
		}
		set
		{
			// Stored even when there is no source yet, so the next PlayBGM or Load applies it.
			m_BGMVol = value;
			if (m_BGM == null)
			{
				return;
			}
			m_BGM.volume = value;
		}
	}

	public float GlobalVol
	{
		get{ return AudioListener.volume;}
		set{AudioListener.volume = value;}
	}

    /// <summary>
    /// 播放默认BGM
    /// </summary>
    public void PlayDefaultBGM()
    {
        // Id 10 resolves to "bgm010", started after a 1 second delay.
        PlayBGM(10, 1.0f);
    }

    /// <summary>
    /// 播放BGM
    /// </summary>
    public void PlayBGM(string bgmName, bool isLoop = true)
    {
        // A setting of 0 means music is off; returning here also skips the reset of m_WaitingTime,
        // so a delay set by the byte overload carries over.
        if (Global.DataMgr.SettingData.IsOpenBGM == 0)
        {
            return;
        }

        // Load with isReplace true reuses the existing AudioSource on the Main object and swaps
        // its clip, so there is only ever one music source there.
        if (m_BGM == null || m_BGM.clip == null || m_BGM.clip.name != bgmName)
        {
            m_BGM = Load(bgmName, Main.Instance.gameObject, true);
        }

        if (m_BGM != null && !m_BGM.isPlaying)
        {
            m_BGM.loop = isLoop;
            m_BGM.volume = m_BGMVol;
            m_BGM.PlayDelayed(m_WaitingTime);
        }

        // Later string-name calls start after 1 second unless the byte overload sets another
        // delay.
        m_WaitingTime = 1f;
    }

    public void PlayBGM(byte bgmId, float waitTime = 1.0f)
    {
        // D3 pads to three digits: 7 gives "bgm007" and 123 gives "bgm123".
        string resName = string.Format("bgm{0:D3}", bgmId);
        m_WaitingTime = waitTime;
        PlayBGM(resName, true);
    }

    public void PlayEOM(ushort eomId, bool isReplace = true, bool isLoop = false)
    {
        // Id 0 means no sound and is ignored.
        if (eomId == 0) return;
        string resName = string.Format("eom{0:D3}", eomId);
        PlayEOM(resName, isReplace, isLoop);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlayEOM(string eomName, bool isReplace = true, bool isLoop = false)
    {
        // With isReplace true, a new effect takes over the camera's first AudioSource and cuts off
        // the previous effect; with false, each call adds another AudioSource component.
        m_EOM = LoadAudio(eomName, isReplace);
        if (m_EOM == null) return;
        m_EOM.loop = isLoop;
        if (m_EOM.clip != null)
            m_EOM.Play();
    }

    public void AddEOM2Target(ushort eomId, GameObject target, bool isLoop = false)
    {
        if (eomId == 0) return;
        string resName = string.Format("eom{0:D3}", eomId);
        m_EOM = Load(resName, target, true);
        if (m_EOM == null) return;
        m_EOM.loop = isLoop;
        if (m_EOM.clip != null)
            m_EOM.Play();
    }

    /// <summary>
    /// 加载音频资源
    /// </summary>
    AudioSource Load(string audioName, GameObject target, bool isReplace = false)
    {
        AudioSource source = null;
        if (isReplace)
            source = target.GetComponent<AudioSource>();

        if (source == null)
            source = target.AddComponent<AudioSource>();

        AudioClip clip = Resources.Load("Sounds/" + audioName, typeof(AudioClip)) as AudioClip;

        // If the clip is missing, the source is returned without a new clip; callers check clip
        // before playing.
        if (clip == null) return source;
        // Renaming the clip to the requested name is what lets PlayBGM detect whether the same
        // track is already loaded.
        clip.name = audioName;
        source.clip = clip;
        // Names containing "eom" get effect settings, and all others get music settings; PlayEOM
        // and AddEOM2Target then override loop themselves.
        if (audioName.Contains("eom"))
        {
            source.volume = m_GlobalVol;
            source.loop = false;
        }
        else
        {
            source.volume = m_BGMVol;
            source.loop = true;
        }
        return source;
    }

    AudioSource LoadAudio(string audioName, bool isReplace = false)
    {
        // Camera.main finds the camera tagged "MainCamera", which Global.MainCamera sets up.
        return Load(audioName, Camera.main.gameObject, isReplace);
    }

    public void CleanAllInCamera()
    {
        CleanAudio(Camera.main.gameObject);
    }

    public void CleanAudio(GameObject go)
    {
        // Removes every AudioSource on the object, including any that m_EOM still refers to.
        AudioSource[] sources = go.GetComponents<AudioSource>();
        foreach (AudioSource source in sources)
            GameObject.DestroyObject(source);
    }

    /// <summary>
    /// 暂停BGM
    /// </summary>
    public void PauseBGM()
    {
        if (m_BGM != null && m_BGM.isPlaying)
            m_BGM.Pause();
    }

    /// <summary>
    /// 继续BGM
    /// </summary>
    public void GoOnBGM()
    {
        if (m_BGM != null && !m_BGM.isPlaying)
            m_BGM.Play();
    }

    /// <summary>
    /// 停止BGM
    /// </summary>
    public void StopBGM()
    {
        if (m_BGM != null && m_BGM.isPlaying)
            m_BGM.Stop();
    }
}
