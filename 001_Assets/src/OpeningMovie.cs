/*
 * Plays the opening movie in a window over the main screen: Create replaces any previous instance,
 * returns null when no movie URL is configured, and otherwise attaches a player, after which
 * Update polls it each frame.
 */
using TELRELIN;
using UnityEngine;
using Logger = TELRELIN.Logger;

/// <summary>
/// 占据主画面区域播放OP影片
/// </summary>
public class OpeningMovie : MonoBehaviour {
    public static OpeningMovie Instance { get; private set; }

    /// <summary>
    /// 播放失败。
    /// </summary>
    public bool Failed {
        // Reads false when no player has been attached.
        get { return this.Player != null && this.Player.Failed; }
    }

    /// <summary>
    /// 影片已经播放完毕。
    /// </summary>
    public bool IsDone { get; private set; }

    public static OpeningMovie Create(MonoBehaviour parent)
    {
        if (OpeningMovie.Instance != null)
        {
            Destroy(OpeningMovie.Instance.gameObject);
        }

        var url = SingletonMonoBehaviour<UrlOption>.Instance.OpeningMovieUrl;
        Logger.Instance.Debug("OpeningMovie {0}", url);
        if (string.IsNullOrEmpty(url))
        {
			return null;
        }

        OpeningMovie.Instance = DataLoadManager.Instance.LoadComponent<OpeningMovie>("CalraRio/TitleWnd/OpeningMovie");
        Instance.InitializeTransform(parent);
        Instance.Player = MoviePlayer.Create(Instance, url);
        return Instance;
    }

    private MoviePlayer Player;

    private void Update()
    {
        // A player that never starts keeps IsDone false; once it has started and stopped, the
        // window destroys itself.
        var isFinish = Player.Started && !Player.IsPlaying;
        this.IsDone = isFinish;
        if (isFinish)
        {
            Destroy(gameObject);
        }
    }
}
