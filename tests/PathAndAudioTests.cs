/*
 * Checks the path controller's single-instance rule and the playAudio coroutine extensions on
 * AudioSource, advancing time with the base scene's frame host. The audio tests count callback
 * runs to show that a clip calls back once it has played through, and that pausing holds the
 * callback back.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class PathAndAudioTests : Scene
{
    [Fact]
    public void TheFirstControllerKeepsThePathsAndADuplicateIsDestroyed()
    {
        AIPathController controller = new GameObject("AIPaths").AddComponent<AIPathController>();
        GameObject duplicate = new GameObject("AIPaths");
        duplicate.AddComponent<AIPathController>();
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // expects the duplicate's whole GameObject to be destroyed as soon as a second controller
        // is added.
        Assert.True(duplicate == null);
        Assert.Same(controller, AIPathController.GetInstance());
        controller.AddNewAIPath(new ArrayList { "a", "b" });
        controller.AddNewAIPath(new ArrayList { "c" });
        // GetAIPath with null is expected to return the first path added, nodes in order.
        Assert.Equal(new ArrayList { "a", "b" }, controller.GetAIPath(null).nodes);
    }

    [Fact]
    public void PlayAudioCallsBackOnceTheClipHasPlayedAndWaitsWhilePaused()
    {
        AudioSource source = new GameObject("Audio").AddComponent<AudioSource>();
        source.clip = Resources.Load("Sounds/BACK_SOUND") as AudioClip;
        int done = 0;
        script.StartCoroutine(source.playAudio(() => done++));
        Host.RunFrames(3);
        // Twenty paused frames bring no callback, and two frames after resuming still none, so
        // paused time is not counted toward the clip's play time.
        source.PauseAudio();
        Host.RunFrames(20);
        Assert.Equal(0, done);
        source.ResumeAudio();
        Host.RunFrames(2);
        Assert.Equal(0, done);
        Host.RunFrames(20);
        Assert.Equal(1, done);
    }

    [Fact]
    public void PlayAudioPlaysAClipReadThroughWWW()
    {
        AudioSource source = new GameObject("Audio").AddComponent<AudioSource>();
        int done = 0;
        // The WWW overload is expected to assign the clip during StartCoroutine's first step,
        // since its length is checked at once, to three decimals.
        script.StartCoroutine(source.playAudio(new WWW("file://" + Application.dataPath + "/Resources/Sounds/OVERLAY_CLOSE.wav"), () => done++));
        Assert.Equal(0.1f, source.clip.length, 3);
        Host.RunFrames(8);
        Assert.Equal(1, done);
    }
}
