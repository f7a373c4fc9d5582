using UnityEngine;

/// <summary>
/// Plays the sound effects on _sound. It survives scene loads, and the first instance wins.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource _sound;
    public AudioClip buttonSound;
    public AudioClip fireSound;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void PlayButtonSound()
    {
        _sound.PlayOneShot(buttonSound);
    }

    public void PlayFireSound()
    {
        _sound.PlayOneShot(fireSound);
    }
}
