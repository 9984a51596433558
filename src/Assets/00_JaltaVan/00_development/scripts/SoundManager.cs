/*
 * Plays the game's music and one-shot effects through two AudioSources, and keeps music and sound
 * on/off switches that persist between sessions. InitSounds should run first. It loads each flag
 * from PlayerPrefs, or saves the default true when no key exists yet, and sets the UI off icons to
 * match. The toggle methods flip a flag, save it and update the UI. A music change starts or stops
 * the music source at once, while PlaySound checks the sound flag on each call.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// Music IDs for ChangeMusic; its switch compares against the literals 0 and 1, so these values
    /// must stay in step with it.
    /// </summary>
    public static int MENU_MUSIC = 0;
    public static int GAME_MUSIC = 1;

    /// <summary>
    /// Effect IDs for PlaySound, each matching one case of its switch and one clip field below; an
    /// ID outside 0 to 8 plays nothing.
    /// </summary>
    public static int BUZZER = 0;
    public static int FLOOR = 1;
    public static int GAMESTART = 2;
    public static int CLICK = 3;
    public static int NETWISH = 4;
    public static int ONFIRE1 = 5;
    public static int ONFIRE2 = 6;
    public static int SPECIALSHOT = 7;
    public static int TAP = 8;

    //Audio clip
    [Space(15f)]
    [Header("Audio clips")]
    public AudioClip menuMusic;
    public AudioClip gameMusic;
    [Space(10f)]
    public AudioClip buzzer;
    public AudioClip floor;
    public AudioClip gameStart;
    public AudioClip click;
    public AudioClip netWish;
    public AudioClip onFire1;
    public AudioClip onFIre2;
    public AudioClip specialShot;
    public AudioClip tap;

    //Audio Source
    [Space(15f)]
    [Header("Audio sources")]
    public AudioSource musicSource;
    public AudioSource soundSource;

    [Space(15f)]
    [Header("UI Controller")]
    public UIController uiController;

    //Properties
    public static bool isMusicEnabled = true;
    public static bool isSoundEnabled = true;
   
    public void InitSounds()
    {

        if (PlayerPrefs.HasKey("isMusicEnabled"))
        {
            isMusicEnabled = PlayerPrefsX.GetBool("isMusicEnabled");
        }
        else
        {
            PlayerPrefsX.SetBool("isMusicEnabled", isMusicEnabled);
        }

        if (PlayerPrefs.HasKey("isSoundEnabled"))
        {
            isSoundEnabled = PlayerPrefsX.GetBool("isSoundEnabled");
        }
        else
        {
            PlayerPrefsX.SetBool("isSoundEnabled", isSoundEnabled);
        }

        uiController.ShowMusicOffIcon(!isMusicEnabled);
        uiController.ShowSoundOffIcon(!isSoundEnabled);
    }

    public void TurnOnOffMusic()
    {
        // Passes the value from before the flip: if music is on now, it is about to turn off, so
        // the off icon is shown.
        uiController.ShowMusicOffIcon(isMusicEnabled);

        isMusicEnabled = !isMusicEnabled;
        PlayerPrefsX.SetBool("isMusicEnabled", isMusicEnabled);
        if (isMusicEnabled)

        {
            PlayBackgroundMusic();
        }
        else
        {
            StopBackgroundMusic();
        }
        uiController.PlayClickSound();
    }

    public void TurnOnOffSound()
    {
        uiController.ShowSoundOffIcon(isSoundEnabled);
        isSoundEnabled = !isSoundEnabled;
        PlayerPrefsX.SetBool("isSoundEnabled", isSoundEnabled);
        uiController.PlayClickSound();
    }

    public void PlayBackgroundMusic()
    {
        if (isMusicEnabled)
        {
            musicSource.Play();
        }
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

    public void ChangeMusic(int musicID)
    {
        if (musicID == MENU_MUSIC)
        {
            musicSource.clip = menuMusic;
        }
        else if(musicID == GAME_MUSIC)
        {
            musicSource.clip = gameMusic;
        }

        // The clip is swapped even while music is off, so turning music back on later plays the
        // last chosen track through PlayBackgroundMusic.
        if (!isMusicEnabled)
        {
            return;
        }

        switch (musicID)
        {
            case 0:
                musicSource.Play();
                break;
            case 1:
                musicSource.Play();
                break;
            default: break;
        }
    }

    public void PlaySound(int soundID, float volumeScale)
    {
        // When effects are off the call is dropped, and nothing is queued to play later.
        if (!isSoundEnabled)
        {
            return;
        }

        switch (soundID)
        {
            case 0:
                soundSource.PlayOneShot(buzzer, volumeScale);
                break;
            case 1:
                soundSource.PlayOneShot(floor, volumeScale);
                break;
            case 2:
                soundSource.PlayOneShot(gameStart, volumeScale);
                break;
            case 3:
                soundSource.PlayOneShot(click, volumeScale);
                break;
            case 4:
                soundSource.PlayOneShot(netWish, volumeScale);
                break;
            case 5:
                soundSource.PlayOneShot(onFire1, volumeScale);
                break;
            case 6:
                soundSource.PlayOneShot(onFIre2, volumeScale);
                break;
            case 7:
                soundSource.PlayOneShot(specialShot, volumeScale);
                break;
            case 8:
                soundSource.PlayOneShot(tap, volumeScale);
                break;

            default: break;
        }
    }
}
