/*
 * Plays looping background music and one-off clips loaded by name from Resources/Sound, with the
 * on/off setting kept in PlayerPrefs. Start sets the listener volume from that setting and starts
 * the BGM on audioSource. PlaySoundUI plays on that same source and PlaySoundGO plays at a
 * GameObject's position, both only while sound is on.
 */
using UnityEngine;

/// <summary>
/// Plays Resources/Sound clips while sound is on; the setting is saved. Background music starts with
/// the game.
/// </summary>
public class SoundControl : MonoBehaviour
{
    private static SoundControl _instance;
    public static SoundControl Instance
    {
        get
        {
            // Looked up lazily on the object named "Scripts", then cached.
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<SoundControl>();
            }
            return _instance;
        }
    }

    public AudioSource audioSource;

    public bool SoundOpen
    {
        // Defaults to 1, so sound is on before the player ever changes it.
        get { return PlayerPrefs.GetInt("SoundOpen", 1) == 1; }
        set { PlayerPrefs.SetInt("SoundOpen", value ? 1 : 0); }
    }

    private void Start()
    {
        // Muting sets the global listener volume, so the BGM keeps playing silently. Setting
        // SoundOpen alone doesn't mute; AudioMute has to be called as well.
        AudioMute(!SoundOpen);
        audioSource.clip = Resources.Load<AudioClip>("Sound/BGM");
        audioSource.loop = true;
        audioSource.Play();
    }

    public void PlaySoundUI(string name, float volume = 1f)
    {
        if (SoundOpen)
        {
            audioSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name), volume);
        }
    }

    public void PlaySoundGO(GameObject go, string name, float volume = 1f)
    {
        if (SoundOpen)
        {
            // PlayClipAtPoint plays from its own temporary source at the object's position, so
            // StopBG doesn't affect it.
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sound/" + name), go.transform.position, volume);
        }
    }

    public void StopBG()
    {
        audioSource.Stop();
    }

    public void AudioMute(bool mute)
    {
        AudioListener.volume = mute ? 0f : 1f;
    }
}
