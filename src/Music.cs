/*
 * Holds every game sound in static fields and plays it through static methods. Load must run
 * first: it reads the stored on/off choice, adds three AudioSources to the main camera (music,
 * effects, voice) and loads all clips from Resources. IsMusic gates every Play method as well as
 * the background music. SetMusic flips it and saves the choice.
 */
using UnityEngine;

public class Music
{
    public static bool IsMusic = true;
    public static AudioClip ButtonClick;
    public static AudioClip[] MoveSound = new AudioClip[2];
    public static AudioClip[] Explode = new AudioClip[2];
    public static AudioClip[] Helix = new AudioClip[2];
    public static AudioClip[] WinSound = new AudioClip[3];

    public static AudioClip[] StartGameSound = new AudioClip[2];
    public static AudioClip[] NormalSound = new AudioClip[2];
    public static AudioClip[] GoodSound = new AudioClip[2];
    public static AudioClip[] LoseLifeSound = new AudioClip[3];
    public static AudioSource MusicSource;
    public static AudioSource SoundSource;
    public static AudioSource ManSource;
    public static AudioClip CanonSound;
    public static AudioClip LoseSound;
    public static AudioClip TutorialSound;
    public static AudioClip UndoSound;
    public static AudioClip[] SleepySound = new AudioClip[2];
    public static AudioClip BonusSound;
    /// <summary>
    /// Must be called before any static Play method, because the sources are null until then.
    /// </summary>
    public void Load()
    {
        // GetInt returns 0 when the key was never saved, so a first run counts as on; SetMusic
        // saves 1 for on and 2 for off.
        int k = PlayerPrefs.GetInt("Music");

        if (k == 1 || k == 0) IsMusic = true;
        else IsMusic = false;

        //Music
        MusicSource = Camera.main.gameObject.AddComponent<AudioSource>();
        MusicSource.clip = Resources.Load("Sounds/MusicBG") as AudioClip;
        // Background music loops at a quarter volume; it is only started when the saved choice is
        // on.
        MusicSource.volume = 0.25f;
        MusicSource.loop = true;
        if(IsMusic)
            MusicSource.Play();

        //Sound
        SoundSource = Camera.main.gameObject.AddComponent<AudioSource>();
        ManSource = Camera.main.gameObject.AddComponent<AudioSource>();

        ButtonClick = Resources.Load("Sounds/click") as AudioClip;

        LoseSound = Resources.Load("Sounds/ManSound/GameOver") as AudioClip;
        TutorialSound = Resources.Load("Sounds/ManSound/Really") as AudioClip;
        UndoSound = Resources.Load("Sounds/ManSound/Undo") as AudioClip;
        BonusSound = Resources.Load("Sounds/Bonus") as AudioClip;
        CanonSound = Resources.Load("Sounds/boom") as AudioClip;

        // The file names are numbered from 0, matching the array indices that the Play methods
        // pick.
        for (int i = 0; i < 2; i++)
        {
            MoveSound[i] = Resources.Load("Sounds/Move" + i) as AudioClip;
            Explode[i] = Resources.Load("Sounds/explode" + i) as AudioClip;
            Helix[i] = Resources.Load("Sounds/Helix" + i) as AudioClip;
            GoodSound[i] = Resources.Load("Sounds/ManSound/Good" + i) as AudioClip;
            StartGameSound[i] = Resources.Load("Sounds/ManSound/StartGame" + i) as AudioClip;
            NormalSound[i] = Resources.Load("Sounds/ManSound/Normal" + i) as AudioClip;
            SleepySound[i] = Resources.Load("Sounds/ManSound/Sleepy" + i ) as AudioClip;
        }
        for (int i = 0; i < 3; i++)
        {
            WinSound[i] = Resources.Load("Sounds/ManSound/Win" + i) as AudioClip;
            LoseLifeSound[i] = Resources.Load("Sounds/ManSound/LoseLife" + i) as AudioClip;
        }
        // The welcome line plays once at load if sound is on.
        if (IsMusic) ManSource.PlayOneShot(Resources.Load("Sounds/ManSound/Welcome") as AudioClip);
    }

   public static void PlaySleepySound()
   {
       
       if (IsMusic)
       {

           ManSource.Stop();
           // The int overload of Random.Range excludes its upper bound, so Range(0, 2) picks index
           // 0 or 1 of the two-clip array.
           ManSource.PlayOneShot(SleepySound[Random.Range(0, 2)]);
       }
   }

   public static void PlayNormalSound()
   {
      
       if (IsMusic)
       {            
           // Stopping first cuts off any voice line still playing, so two lines never overlap; the
           // undo, start and tutorial lines skip this and may layer.
           ManSource.Stop();
           ManSource.PlayOneShot(NormalSound[Random.Range(0, 2)]);
       }
   }

   public static void PlayUndoSound()
   {
       if (IsMusic)
           ManSource.PlayOneShot(UndoSound);
   }

    public static void PlayGoodSound()
    {
        if (IsMusic)
        {
            ManSource.Stop();
            ManSource.PlayOneShot(GoodSound[Random.Range(0, 2)]);
        }
    }
    public static void PlayLoseLifeSound()
    {
        if (IsMusic)
        {
            ManSource.Stop();
            // Three clips are loaded, so Range(0, 3) picks index 0, 1 or 2.
            ManSource.PlayOneShot(LoseLifeSound[Random.Range(0, 3)]);
        }
    }
    public static void PlayStartGameSound()
    {
        if (IsMusic)
            ManSource.PlayOneShot(StartGameSound[Random.Range(0, 2)]);
    }
    public static void PlayTutorialSound()
    {
        if (IsMusic)
            ManSource.PlayOneShot(TutorialSound);
    }
    public static void PlayWinSound()
    {
        if (IsMusic)
        {
            ManSource.Stop();
            ManSource.PlayOneShot(WinSound[Random.Range(0, 3)]);
        }
    }
    public static void PlayLoseSound()
    {
        if (IsMusic)
        {
            ManSource.Stop();
            ManSource.PlayOneShot(LoseSound);
        }
    }
    /// <summary>
    /// n must be 0 or 1 to index Helix.
    /// </summary>
    public static void PlayHelixSound(int n)
    {
        if (IsMusic)
        {
            // SoundSource is shared by all effects, so each method sets its own pitch first
            // instead of relying on the last call.
            SoundSource.pitch = 1;
            SoundSource.PlayOneShot(Helix[n]);
        }
    }

    public static void PlayBonusSound()
    {
        if (IsMusic)
        {
            SoundSource.pitch = 1.5f;
            SoundSource.PlayOneShot(BonusSound);
        }
    }

    public static void PlayExplodeSound(int n)
    {
        if (IsMusic)
        {
            SoundSource.pitch = 1.5f;
            SoundSource.PlayOneShot(Explode[n]);
        }
    }
    public static void PlayCanonSound()
    {
        if (IsMusic)
        {
            SoundSource.pitch = 1.5f;
            SoundSource.PlayOneShot(CanonSound);
        }
    }
    public static void PlayMoveSound(int n)
    {
        if (IsMusic)
        {
            SoundSource.pitch = 1.5f;
            SoundSource.PlayOneShot(MoveSound[n]);
        }
    }
    public static void PlayButtonSound()
    {
        if (IsMusic)
        {
            SoundSource.pitch = 1.5f;
            SoundSource.PlayOneShot(ButtonClick);
        }
    }
    
 

    /// <summary>
    /// Toggles sound, saves the choice and starts or stops the music; it returns the new setting.
    /// </summary>
    public bool SetMusic()
    {
        if (IsMusic)
        {
            IsMusic = false;
            PlayerPrefs.SetInt("Music", 2);
            MusicSource.Stop();
        }
        else
        {
            IsMusic = true;
            PlayerPrefs.SetInt("Music", 1);
            MusicSource.Play();
        }
        return IsMusic;
    }
}
