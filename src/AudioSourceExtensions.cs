/*
 * Coroutine helpers for AudioSource that start playback, wait frame by frame until it ends, then
 * run an optional callback, plus pause and resume calls that keep those waits from finishing while
 * paused.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AudioSourceExtensions
{
	/// <summary>
	/// One flag shared by all AudioSources, so pausing any source holds every running playAudio
	/// wait until ResumeAudio clears it.
	/// </summary>
	static bool hasPaused = false;
    public static IEnumerator playAudio(this AudioSource audioSource, Action onComplete)
    {
        audioSource.Play();
        // After Pause isPlaying turns false, so the flag is what keeps the wait open.
        while (audioSource.isPlaying || hasPaused)
		{
			yield return null;
		}
		if (onComplete != null)
			onComplete();
    }
	public static IEnumerator playAudio(this AudioSource audioSource, AudioClip clip, Action onComplete)
    {
		audioSource.clip = clip;
        audioSource.Play();
        while (audioSource.isPlaying || hasPaused)
		{
			yield return null;
		}
		if (onComplete != null)
			onComplete();
    }

	public static IEnumerator playAudio(this AudioSource audioSource, WWW www, Action onComplete)
	{
		audioSource.clip = www.GetAudioClip(false, true);
        audioSource.Play();
        while (audioSource.isPlaying || hasPaused)
		{
			yield return null;
		}
		if (onComplete != null)
			onComplete();
	}
	
	public static void PauseAudio(this AudioSource audioSource)
	{
		hasPaused = true;
		audioSource.Pause();
	}
	
	public static void ResumeAudio(this AudioSource audioSource)
	{
		hasPaused = false;
		audioSource.Play();
	}
}
