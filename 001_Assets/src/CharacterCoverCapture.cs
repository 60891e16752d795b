/*
 * Lets the player capture a 72-pixel square of the screen as a character cover, and loads or
 * requests covers for any player. Create builds the window, and LateUpdate keeps the draggable
 * DropLayer inside a fixed box. Ok hides the buttons and runs the Capture coroutine, which reads
 * the pixels under Focus, writes them to the per-player cache file and posts them to the server.
 * Capture then hands the texture to ShowCaptureEffect, whose tween closes the window.
 * SaveCharacterCover and LoadCoverOrShowIcon find the same files because both build the path
 * through CombinePlayerFilePath.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System;
using System.Collections;
using System.IO;
using UnityEngine;


public class CharacterCoverCapture : MonoBehaviour
{
    /// <summary>
    /// Raised from DispatchFinishedAndDestroy just before the window is destroyed, whether by
    /// cancel, a background click or the end of the capture animation.
    /// </summary>
    public event Action OnFinished;

    /// <summary>
    /// Side of the captured square in pixels; Capture also passes it as the JPG quality.
    /// </summary>
    private const int CaptureSize = 72;

    #region Object from inspector
    public GameObject BackgroundCancelMask;
    public GameObject DropLayer;
    public UISprite Focus;
    public GameObject Ok;
    public GameObject Cancel;
    #endregion

    /// <summary>
    /// Preview of the last capture; its texture is created at runtime, so it is destroyed
    /// explicitly before being replaced and when the window closes.
    /// </summary>
    private UITexture SampleShow;


    public static CharacterCoverCapture Create(GameObject parent, Vector3 position)
    {
        CharacterCoverCapture wnd = DataLoadManager.Instance.LoadUI<CharacterCoverCapture>("CalraRio/AttribWnd/CharacterCoverCapture");
        // Puts the window on the parent's layer so the same camera renders it.
        NGUITools.SetLayer(wnd.gameObject, parent.layer);
        wnd.transform.parent = parent.transform;
        wnd.transform.localPosition = position;
        return wnd;
    }


    private static string CombinePlayerFilePath(long playerId)
    {
        // One file per player in the temporary cache, e.g. player 42 maps to pcc_42.jpg.
        return Path.Combine(Application.temporaryCachePath, string.Format("pcc_{0}.jpg", playerId));
    }

    public static void SaveCharacterCover(long playerID, byte[] rawData)
    {
        // Overwrites any older cover; the write time becomes the age checked in
        // LoadCoverOrShowIcon.
        File.WriteAllBytes(CombinePlayerFilePath(playerID), rawData);
    }


    /// <summary>
    /// Shows the cached cover when the file exists, otherwise the emotion icon, and in several
    /// cases also asks the server for a fresh cover.
    /// </summary>
    public static void LoadCoverOrShowIcon(long playerID, uint iconID, UISprite icon, UITexture cover)
    {
        string filePath = CombinePlayerFilePath(playerID);
        if (File.Exists(filePath))
        {
            try
            {
                byte[] rawData = File.ReadAllBytes(filePath);
                // LoadImage resizes the texture to the decoded image, so 72x72 is only a starting
                // size.
                var texture = new Texture2D(CaptureSize, CaptureSize, TextureFormat.ARGB32, false);
                texture.LoadImage(rawData);
                cover.mainTexture = texture;
                cover.SetActive(true);
                icon.SetActive(false);

                // A cached cover older than three hours stays on screen, but a refresh is
                // requested.
                if (DateTime.Now - File.GetLastWriteTime(filePath) > TimeSpan.FromHours(3))
                {
                    NetworkTask.PostPacket(new C2M_RequestCharacterCover { PlayerID = playerID });
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Read player cover fail: ID=" + playerID);
                Logger.Instance.Error(e);

                // If the file cannot be read, the icon is shown instead and the cover is requested
                // again, whatever the player id.
                cover.SetActive(false);
                icon.SetActive(true);
                NetworkTask.PostPacket(new C2M_RequestCharacterCover { PlayerID = playerID });
            }
        }
        else
        {
            icon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon_emotion/icon_emotion");
            // Sprite names are one-based and two digits wide: iconID 4 gives face05.
            icon.spriteName = string.Format("face{0:00}", iconID + 1);
            icon.MakePixelPerfect();
            icon.SetActive(true);
            cover.SetActive(false);

            // Only positive ids are requested from the server; zero or negative ids just keep the
            // icon.
            if (playerID > 0)
            {
                NetworkTask.PostPacket(new C2M_RequestCharacterCover { PlayerID = playerID });
            }
        }
    }


    #region Hehavoir
    void Awake()
    {
        UIEventListener.Get(BackgroundCancelMask).onClick += g => DispatchFinishedAndDestroy();
        UIEventListener.Get(Ok).onClick += g =>
        {
            // Hiding both buttons before the coroutine starts keeps a second tap from starting
            // another capture.
            Ok.SetActive(false);
            Cancel.SetActive(false);
            StartCoroutine(Capture());
        };
        UIEventListener.Get(Cancel).onClick += g => DispatchFinishedAndDestroy();
    }

    /// <summary>
    /// Clamps DropLayer to x in -54..54 and y in -54..70; e.g. (60, -80) is written back as (54,
    /// -54), while in-range positions are not reassigned.
    /// </summary>
    void LateUpdate()
    {
        {
            var posc = DropLayer.transform.localPosition;
            var correct = false;
            if (posc.x > 54)
            {
                posc.x = 54;
                correct = true;
            }
            if (posc.x < -54)
            {
                posc.x = -54;
                correct = true;
            }
            if (posc.y > 70)
            {
                posc.y = 70;
                correct = true;
            }
            if (posc.y < -54)
            {
                posc.y = -54;
                correct = true;
            }
            if (correct)
            {
                DropLayer.transform.localPosition = posc;
            }
        }
    }




    void DispatchFinishedAndDestroy()
    {
        if (OnFinished != null)
            OnFinished();

        if (SampleShow)
        {
            // The runtime texture is not freed with its GameObject, so it is destroyed with asset
            // destruction allowed.
            DestroyImmediate(SampleShow.mainTexture, true);
        }

        Destroy(gameObject);
    }


    IEnumerator Capture()
    {
        DropLayer.SetActive(false);
        // Waits frame by frame until DropLayer no longer shows in the hierarchy, so it is absent
        // from the pixels read below.
        while (DropLayer.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }

        var focusRect = new Rect(0, 0, CaptureSize, CaptureSize);
        // The 72x72 rect is centred on Focus as seen by the main camera, in screen pixels.
        focusRect.center = Cameras.Instance.CameraMain.WorldToScreenPoint(Focus.transform.position);

        // ReadPixels copies from the current render target, so this waits for the frame to finish
        // rendering.
        yield return new WaitForEndOfFrame();

        var texture = new Texture2D(CaptureSize, CaptureSize);
        texture.ReadPixels(focusRect, 0, 0, false);
        texture.Apply();

        // CaptureSize doubles as the JPG quality, 72.
        var raw = texture.EncodeToJPG(CaptureSize);

        // The cover is cached locally under the logged-in id before being sent, so later loads
        // find it without a server round trip.
        SaveCharacterCover(PlayerParams.Instance.m_lLoginID, raw);
        var coverData = new CharacterCoverData { PlayerID = PlayerParams.Instance.m_lLoginID, RawImage = raw };
        NetworkTask.PostPacket(new C2M_UpdateCharacterCover() { CoverData = coverData });

        ShowCaptureEffect(texture);
    }

    void ShowCaptureEffect(Texture2D texture)
    {
        if (SampleShow)
        {
            DestroyImmediate(SampleShow.mainTexture, true);
        }

        var sp = SampleShow = new GameObject("Sample").AddComponent<UITexture>();
        NGUITools.SetLayer(sp.gameObject, gameObject.layer);
        sp.transform.parent = transform;
        sp.transform.position = Focus.transform.position;

        sp.mainTexture = texture;
        sp.MakePixelPerfect();

        var tp = sp.gameObject.AddComponent<TweenPosition>();
        tp.from = sp.transform.localPosition;
        // After a one-second delay the preview slides by (-102, -123) and shrinks to zero over 0.2
        // seconds.
        tp.to = tp.from - new Vector3(102, 123);

        var ts = sp.gameObject.AddComponent<TweenScale>();
        ts.from = sp.transform.localScale;
        ts.to = Vector3.zero;

        tp.style = ts.style = UITweener.Style.Once;
        tp.delay = ts.delay = 1;
        tp.duration = ts.duration = 0.2f;

        // When the shrink ends the window closes, roughly 1.2 seconds after the capture.
        ts.onFinished += tw => DispatchFinishedAndDestroy();
    }
    #endregion
}
