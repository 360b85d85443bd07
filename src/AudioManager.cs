/*
 * Plays the game's sound effects through one AudioSource, publishes the instance in Awake and sets
 * the volume from the stored "audio" preference.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    //Audio Clip
    public AudioClip CorrectWord;
    public AudioClip ButtonSound;
    public AudioClip TileDrop;

    public static AudioManager Instance;

    public AudioSource audioSource;
    void Awake()
    {
        Instance = this;

        if (audioSource==null)
        {
            // Falls back to an AudioSource on the same object when none is assigned.
            audioSource = GetComponent<AudioSource>();
        }
        // The stored int maps straight to volume: 0 mutes, 1 plays at full volume, and 1 is used
        // when nothing is stored.
        audioSource.volume = (float)PlayerPrefs.GetInt("audio", 1);
    }

    public void Play(AudioClip clip)
    {
        // PlayOneShot lets clips overlap instead of cutting each other off.
        audioSource.PlayOneShot(clip);
    }

    public void PlayButtonTapSound()
    {
        audioSource.PlayOneShot(ButtonSound);
    }
    public void PlayCurrectWordSound()
    {
        audioSource.PlayOneShot(CorrectWord);
    }
    public void PlayTileDropSound()
    {
        audioSource.PlayOneShot(TileDrop);
    }
}
