using UnityEngine;

/// <summary>
/// Plays the UI's sounds on an AudioSource of its own. The scene holds one, which GetInstance returns.
/// </summary>
public class UISoundController : MonoBehaviour
{
    static UISoundController instance;
    AudioSource source;

    public static UISoundController GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySoundById(UISound id)
    {
        StartCoroutine(source.playAudio(Resources.Load("Sounds/" + id) as AudioClip, null));
    }
}
