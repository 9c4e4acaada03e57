/*
 * Plays background music and sound effects through a lazily created SoundMgr instance, keyed by
 * AudioType. Init must run first: it creates a looping background AudioSource and a child object
 * holding ten effect sources. The LoadMusic coroutine then fills a static clip dictionary from the
 * sound table. Play calls look clips up there and do nothing while the player's PlaySound flag is
 * off or the clip is missing; otherwise they take the first idle pooled source, and the pool grows
 * when all sources are busy. SetVoice applies one volume to the pool and the music, and new pool
 * sources copy the music volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 声音类型枚举
/// </summary>
public enum AudioType
{
    /// <summary>
    /// LoadMusic stores clips under these members through each sound table row's eType, so a member
    /// without a row never plays.
    /// </summary>
    BGMusic = 25,
    Verygood = 101,
    Alarm = 2,
    Attention = 1,
    Bonus = 102,
    IceBlast = 24,
    MechaBlast = 29,
    Missileblast = 23,
    Missilestrike = 22,
    Newtopscore = 6,
    Outofmemory = 13,
    Perfect = 11,
    Roar = 12,
    Soblast = 103,
    Spark = 15,
    Success = 9,
    Timefinish = 8,
    Timeup = 7,
    ToyCarBlast = 104,
    Tutoappear = 4,
    Tuturotate = 5,
    Tutottouch = 3,
    BGMusic_SWAT = 27,
    Craft_Gun = 31,
    Sniper_blast = 20,
    RingtoneShort_titan_1 = 105,
    CarAcceleration = 17,
    Birds_Chirping = 106,
    Drive_straight = 107,
    Wind_through_the_treetop = 108,
    Wingsound = 109,
    Owl__Short = 16,
    CarAccelerationHardChanged = 18,
    ZombieRavColosse = 115,
    Alert_Horn = 110,
    umenucl01 = 116,
    BuyCar = 117,
    Merge = 118,
    level_up = 119,
    Start01 = 120,
    Car01 = 121,
    Drift01 = 122,
    Lose01 = 123,
    Victory01 = 124,
    GetAward = 125,
}

public class SoundMgr
{
    private static SoundMgr g_Instance = null;

    /// <summary>
    /// Initial effect pool size; GetFreeSource adds more sources when all are busy, and none are
    /// ever removed.
    /// </summary>
    private const int cfg_initSoundSourceNum = 10;
    private const string cfg_BGMusicName = "BGMusic";
    private const string cfg_SoundMusicName = "SoundMusic";

    private GameObject m_SourceObj; //当前声音播放对象
    /// <summary>
    /// Holds the source most recently used by Play2DSound; each call overwrites it.
    /// </summary>
    private AudioSource m_Source;
    //缓存声音
    private static Dictionary<AudioType, AudioClip> m_SoundDict = new Dictionary<AudioType, AudioClip>();

    private List<AudioSource> SourceList = new List<AudioSource>(); //当前声音播放组件列表

    private AudioSource m_BGMusic;

    /// <summary>
    /// 创建声音资源
    /// </summary>
    /// <param name="AudioTrans"></param>
    public void Init(Transform AudioTrans)
    {
        //背景音乐
        GameObject obj = new GameObject(cfg_BGMusicName);
        obj.transform.parent = AudioTrans;
        obj.transform.localPosition = Vector3.zero;
        m_BGMusic = obj.AddMissingComponent<AudioSource>();
        m_BGMusic.loop = true;
        // A spatialBlend of 0 makes the music fully 2D, unaffected by listener position.
        m_BGMusic.spatialBlend = 0f;
        //音效
        obj = new GameObject(cfg_SoundMusicName);
        obj.transform.parent = AudioTrans;
        obj.transform.localPosition = Vector3.zero;
        m_SourceObj = obj;
        // All pooled sources sit on one object under AudioTrans.
        for (int i = 0; i < cfg_initSoundSourceNum; i++)
        {
            AudioSource audio = m_SourceObj.AddComponent<AudioSource>();
            SourceList.Add(audio);
        }
    }


    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="eType"></param>
    public void PlayBGMusic(AudioType eType)
    {
        if (!Global.gPlayerData.PlaySound) return;
        AudioClip clip = null;
        // Replaces whatever clip is playing and restarts playback; looping was already set in
        // Init.
        if (m_SoundDict.TryGetValue(eType, out clip) && clip != null)
        {
            m_BGMusic.clip = clip;
            m_BGMusic.Play();
        }
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="loop"></param>
    /// <param name="pitch"></param>
    public void Play2DSound(AudioType eType, bool loop = false, float pitch = 1.0f)
    {
        if (!Global.gPlayerData.PlaySound) return;
        AudioClip clip = null;
        m_SoundDict.TryGetValue(eType, out clip);
        if (clip != null)
        {
            m_Source = GetFreeSource();
            if (m_Source != null)
            {
                m_Source.clip = clip;
                // Loop and pitch are set on every call because a reused source keeps the settings
                // of its last clip.
                m_Source.loop = loop;
                m_Source.pitch = pitch;

                m_Source.spatialBlend = 0.0f;
                m_Source.Play();
            }
        }
    }

    /// <summary>
    /// 停止播放声音
    /// </summary>
    /// <param name="eType"></param>
    public void StopSound(AudioType eType)
    {
        AudioClip clip = null;
        if (m_SoundDict.TryGetValue(eType, out clip) && clip != null)
        {
            // Only the first pooled source playing this clip is stopped; other copies of the same
            // sound keep playing.
            AudioSource audio = SourceList.Find(p => p.clip == clip && p.isPlaying);
            if (audio != null)
            {
                audio.Stop();
            }
        }
    }

    /// <summary>
    /// 停止播放一切声音
    /// </summary>
    public void StopSound()
    {
        // Stops the effect sources only; the music continues until StopBGMusic is called.
        if (SourceList.Count > 0)
        {
            foreach (AudioSource audio in SourceList)
            {
                audio.Stop();
            }
        }
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBGMusic()
    {
        // m_BGMusic is created in Init, so this method, SetVoice and GetFreeSource need Init to
        // have run.
        m_BGMusic.Stop();
    }

    /// <summary>
    /// 调节声音大小
    /// </summary>
    /// <param name="vol"></param>
    public void SetVoice(float vol)
    {
        foreach (AudioSource audio in SourceList)
        {
            audio.volume = vol;
        }
        m_BGMusic.volume = vol;
    }

    /// <summary>
    /// 获取音频单例
    /// </summary>
    /// <returns></returns>
    public static SoundMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new SoundMgr();
        }
        return g_Instance;
    }

    /// <summary>
    /// 加载音频资源
    /// </summary>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator LoadMusic(Action callBack)
    {
        List<SoundDesc> list = Game.TableMgr.GetInstance().GetSoundDescList();
        if (list != null && list.Count > 0)
        {
            AudioClip clip = null;
            foreach (var item in list)
            {
                // Resources.Load returns null for a missing file; the null is stored, and play
                // calls then skip that type.
                clip = Resources.Load<AudioClip>("Sound/" + item.Name);
                m_SoundDict[item.eType] = clip;
                // Waits 0.1 s and calls back once per clip, so 20 rows take about 2 s and give 20
                // callbacks; an empty or null list finishes with no callback.
                yield return new WaitForSeconds(0.1f);
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
    }

    /// <summary>
    /// 获取空闲的AudioSource
    /// </summary>
    /// <returns></returns>
    private AudioSource GetFreeSource()
    {
        // A looping source stays playing, so it holds its slot until it is stopped.
        AudioSource source = SourceList.Find(p => !p.isPlaying);
        if (source == null)
        {
            source = m_SourceObj.AddComponent<AudioSource>();
            // New sources copy the music volume so they match the last SetVoice call.
            source.volume = m_BGMusic.volume;
            SourceList.Add(source);
        }
        return source;
    }
}
