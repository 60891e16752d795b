// Stand-in for the device's full-screen movie playback (the native movie plugin of the
// phone builds). This machine has no video output: the movie starts and ends at once.
using System.Collections;
using UnityEngine;

public class MoviePlayer
{
    public bool Started { get; private set; }
    public bool IsPlaying { get; private set; }
    public bool Failed { get; private set; }

    /// <summary>
    /// The coroutine runs on owner, so destroying or deactivating owner stops it and IsPlaying can
    /// stay true.
    /// </summary>
    public static MoviePlayer Create(MonoBehaviour owner, string url)
    {
        var player = new MoviePlayer();
        owner.StartCoroutine(player.Play());
        return player;
    }

    /// <summary>
    /// StartCoroutine runs this up to the yield at once, so Started and IsPlaying are true when
    /// Create returns. IsPlaying turns false one frame later.
    /// </summary>
    private IEnumerator Play()
    {
        Started = true;
        IsPlaying = true;
        yield return null;
        IsPlaying = false;
    }
}
