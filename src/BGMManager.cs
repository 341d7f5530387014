/*
 * Keeps one persistent music player that picks background clips by name from m_bgms and sets its
 * volume. Start keeps the first instance across scene loads and destroys any later duplicate. It
 * then records the AudioSource's starting volume as the baseline and zeroes the volume when
 * background sound is off, before passing it through IABManager.GetMusicVolumn. Scene helpers map
 * lobby, result, bonus and in-game states to clip names and hand them to SetBGM, which restarts
 * playback only when the clip changes or a restart is forced.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {

    public static BGMManager Instance;

    public AudioSource m_BGMAudioSource;

    public AudioClip[] m_bgms;

    /// <summary>
    /// Baseline volume captured in Start; the volume setters treat an argument of exactly 1 as a
    /// request to restore it.
    /// </summary>
    public float m_fBGMInitVol = 0;

    void Start()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        Instance = this;

		m_fBGMInitVol = m_BGMAudioSource.volume;
		
		m_BGMAudioSource.volume = (PlayerInfo.Instance.isBGSoundOn == false) ? 0 : m_fBGMInitVol;
		
		m_BGMAudioSource.volume = IABManager.Instance.GetMusicVolumn(m_BGMAudioSource.volume);
    }

    /// <summary>
    /// Ignored while background sound is off. Example: with a baseline of 0.7, passing 1 sets 0.7
    /// and passing 0.3 sets 0.3.
    /// </summary>
    public void SetBGMContorl(float fvolume)
    {
        if(PlayerInfo.Instance.isBGSoundOn == false)
        {
            return;
        }

        m_BGMAudioSource.volume = (fvolume == 1) ? m_fBGMInitVol : fvolume;
    }

    public void SetBGM(string name, bool restartBGM = false)
    {
        // Array.Find yields null when no clip in m_bgms has that name.
        AudioClip clip = GetAudioClip(name);
        // Leaves a clip that is already current untouched, so repeated calls don't restart it.
        if (restartBGM == true || m_BGMAudioSource.clip != clip)
        {
            m_BGMAudioSource.Stop();
            m_BGMAudioSource.clip = clip;
            m_BGMAudioSource.Play();
        }
    }

    public void SetLobbyBGM()
    {
        SetBGM("title.old");
    }

    public void SetResultBGM(bool win)
    {
        if (win == true)
        {
            SetBGM("Result_Clear_Bgm");
        }
        else
        {
            SetBGM("Result_Fail_BGM");
        }
    }

    public void SetInGameBGM()
    {
        string bgmName;
        if (GameMode.IsSuvival)
        {
            if (BonusManager.IsActive)
            {
				bgmName = "bonus1";
            }
            else
            {
                string[] bgms = new string[] {
                    "music1",
                    "music2",
                    "music4",
                    "music5",
                    "music6",
                    "music7",
                    "music8"
                };

                // Random.Range with int arguments excludes the upper bound, so this picks an index
                // from 0 to 6.
                bgmName = bgms[Random.Range(0, bgms.Length)];
            }
            
        }
		else
		{
	        switch (GameMode.m_Mode)
	        {
	            case GameMode.eMode.BossRound:
	            case GameMode.eMode.BossRound_Raid:
	                bgmName = "boss";
	                break;
	            case GameMode.eMode.RetroFilmRound:
	                bgmName = "sepia";
	                break;
	            case GameMode.eMode.LightSwordRound:
	            case GameMode.eMode.NunchakuRound:
	                bgmName = "bonus1";
	                break;
	            case GameMode.eMode.DefenderRound:
	            case GameMode.eMode.DaggerRound:
	            case GameMode.eMode.BombRound:
	                bgmName = "music6";
	                break;
	            default:
	                {
	                    // This default list omits music6, which the defender, dagger and bomb
	                    // rounds above use.
	                    string[] bgms = new string[] {
	                    "music1",
	                    "music2",
	                    "music4",
	                    "music5",
	                    "music7",
	                    "music8"
	                };
	                    bgmName = bgms[Random.Range(0, bgms.Length)];
	                }
	                break;
	        }
        }
        SetBGM(bgmName);
    }

    AudioClip GetAudioClip(string name)
    {
        return System.Array.Find(m_bgms, (bgm) => bgm.name == name);
    }

    public void SetBonusBGM()
    {
        SetBGM("bonus1");
    }
	
	/// <summary>
	/// Same 1-means-baseline mapping as SetBGMContorl, but applied even when background sound is
	/// off.
	/// </summary>
	public void SetVolume( float value )
	{
		m_BGMAudioSource.volume = (value == 1) ? m_fBGMInitVol : value;
	}
}
