/*
 * Central audio. On start it loads one clip per enum value from Resources by enum name and creates
 * two sources: one for plop hits and one for one-shot effects. Volume and the sound and music
 * switches are stored in PlayerPrefs, and each setter reapplies background music volume. The
 * static members rely on Awake and Start having run on an instance before any play call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum SoundType
    {
        ball,
        bomb,
        gameOver,
        timer,
        gameover2,
        BGM,
        BBTAN_bo,
        color_coins,
        color_colorchange,
        fall,
        getItem,
        marimba,
        newball,
        newcoin,
        Plop,
        good1,
        good2,
        good3,
        good4,
        good5,
        scatter,
        clear,
        split,
        popup,
        /// <summary>
        /// all marks the count, not a sound; the loading loop stops before it, so new sounds go
        /// above it.
        /// </summary>
        all,
    }


    static SoundManager Instance = null;

    /// <summary>
    /// Filled in Start; indexing a type before then throws because the key is missing.
    /// </summary>
    public static Dictionary<SoundType, AudioClip> Sounds = new Dictionary<SoundType, AudioClip>();

    static AudioSource AS = null;
    static AudioSource hitAS = null;
    static AudioSource BGMAS = null;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        AS = gameObject.AddComponent<AudioSource>();
        hitAS = gameObject.AddComponent<AudioSource>();
        // Play overwrites this volume with the saved setting on each plop.
        hitAS.volume = 0.45f;
        for (int i = 0; i < (int)SoundType.all; i++)
        {
            // The path is the enum name, e.g. SoundType.timer loads AudioClip/timer.
            Sounds[(SoundType)i] = Resources.Load<AudioClip>("AudioClip/" + (SoundType)i);
        }

    }




    public static void Play(SoundType st, float pitch = 1)
    {
        if (SoundState && SoundValue > 0)
        {
            // Plop uses its own source and Play swaps its clip, so a new plop cuts off the
            // previous one; other effects overlap through PlayOneShot.
            if (st == SoundType.Plop)
            {
                hitAS.volume = SoundValue / 10f;
                hitAS.pitch = pitch;
                hitAS.clip = Sounds[st];
                hitAS.Play();
            }
            else
            {
                // The saved 0–10 value maps to 0–1 volume: 7 gives 0.7.
                AS.volume = (SoundValue / 10f);
                AS.pitch = pitch;
                AS.PlayOneShot(Sounds[st]);
            }
        }
    }




    public static void PlayBGM()
    {
        // Only the first call creates the looping source; later calls do nothing until CloseBGM
        // clears it.
        if (BGMAS == null)
        {
            BGMAS = Instance.gameObject.AddComponent<AudioSource>();
            BGMAS.clip = Sounds[SoundType.BGM];
            BGMAS.loop = true;
            BGMAS.Play();
            CheckBGM();
        }
    }

    public static void CloseBGM()
    {
        DestroyImmediate(BGMAS);
        BGMAS = null;
    }

    public static void CheckBGM()
    {
        if (BGMAS != null)
        {
            if (MusicState && SoundValue > 0)
            {
                // Music plays at 80% of effect volume: setting 10 gives 0.8 and 5 gives 0.4.
                BGMAS.volume = (SoundValue / 10f) * 0.8f;
            }
            else
            {
                BGMAS.volume = 0;
            }
        }
    }



    public static int SoundValue
    {
        get
        {
            return PlayerPrefs.GetInt("SoundValue", 10);
        }
        set
        {
            // Clamped to 0–10, so 15 is saved as 10 and -3 as 0.
            PlayerPrefs.SetInt("SoundValue", Mathf.Clamp(value, 0, 10));
            CheckBGM();
        }
    }

    public static bool SoundState
    {
        get
        {
            // A missing key defaults to 1, so sound starts on.
            if (PlayerPrefs.GetInt("SoundState", 1) > 0)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("SoundState", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SoundState", 0);
            }
            CheckBGM();
        }
    }

    public static bool MusicState
    {
        get
        {
            if (PlayerPrefs.GetInt("MusicState", 1) > 0)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("MusicState", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MusicState", 0);
            }
            CheckBGM();
        }
    }
}
