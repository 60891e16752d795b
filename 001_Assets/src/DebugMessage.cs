/*
 * Shows a debug overlay: a coroutine rebuilds the Message text once per frame from the FPS
 * counter, sampled memory use, UI pool counts and per-panel draw calls, each part switched by its
 * flag. UseLabel picks the display path: OnGUI draws the text with IMGUI when it is false, and
 * LateUpdate copies it into a cloned NGUI label when it is true. Memory is sampled every 5 seconds
 * by a second coroutine that OnGUI starts on demand, so it starts only while UseLabel is false.
 * While DrawFPS is off nothing is rebuilt or shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using TELRELIN;
using TELRELIN.Utilities;
using UnityEngine;
using Logger = TELRELIN.Logger;

public class DebugMessage : MonoBehaviour
{
    public bool UseLabel;
    public bool DrawFPS;
    public bool DrawUsedMemorySize;
    public bool DrawPanelInfo;
    public bool DrawPanelInfoChildren;
    public bool DrawPanelInfoDrawcall;
    public bool DrawEffectAnalyzer;

    /// <summary>
    /// Editor only: set true to write the next Message to a timestamped text file; it resets itself
    /// after one attempt.
    /// </summary>
    public bool DumpTextFile;
    float FetchMemoryTime;
    UILabel Label;
    public Color Color = Color.white;

    /// <summary>
    /// Draw-call counts by panel id, printed in ascending key order when DrawPanelInfoDrawcall is
    /// on.
    /// </summary>
    public SortedList<int, int> UIPanelDrawcallCnt = new SortedList<int, int>();

    public static DebugMessage Instance { get; private set; }
    /// <summary>
    /// Divisor for the IMGUI font size: a 1120-pixel-wide screen with 28 gives size 40.
    /// </summary>
    public int FPSFontSizeCPSW = 28;
    public long UsedMemorySize { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(BuildDebugMessage());
    }

    /// <summary>
    /// Handle of the running memory sampler; null lets OnGUI start a new one.
    /// </summary>
    private Coroutine CaptureMemoryUseCoroutine;

    /// <summary>
    /// Samples native memory use every 5 seconds while DrawFPS stays on. When DrawUsedMemorySize is
    /// turned off it clears its handle and ends, so OnGUI can start it again later; when DrawFPS
    /// turns off the loop just ends.
    /// </summary>
    IEnumerator CaptureMemoryUse()
    {
        while (DrawFPS)
        {
            if (!DrawUsedMemorySize)
            {
                StopCoroutine(CaptureMemoryUseCoroutine);
                CaptureMemoryUseCoroutine = null;
                yield break;
            }

            UsedMemorySize = TELRELIN.Client.Native.Instance.UsedMemorySize;
            yield return new WaitForSeconds(5);
        }
    }

    private readonly StringBuilder DebugMessageBuffer = new StringBuilder();

    IEnumerator BuildDebugMessage()
    {
        // Runs for the life of the component; while DrawFPS is off it waits one frame per pass and
        // keeps the last Message.
        while (true)
        {
            if (!DrawFPS)
            {
                yield return null;
                continue;
            }

            // Setting the length to 0 reuses the builder's buffer each frame.
            DebugMessageBuffer.Length = 0;
            DebugMessageBuffer.Append("FPS: ").Append(FpsCounter.Instance.FPS);
            if (DrawUsedMemorySize)
            {
                DebugMessageBuffer
                    .AppendLine()
                    .Append("MEM: ").Append(UsedMemorySize.ToHumanReadableDataSize());
            }

            if (DrawPanelInfo)
            {
                DebugMessageBuffer.AppendFormat("\nUIPool Item/Reward={0}/{1}",
                    (MainScreenControll.g_Instance
                        ? MainScreenControll.g_Instance.m_PoolItemPanel.GetCount()
                        : 0)
                    , (MainScreenControll.g_Instance
                        ? MainScreenControll.g_Instance.m_PoolRewardSlot.GetCount()
                        : 0)
                );
                DebugMessageBuffer.AppendFormat("\n ItmL Dmmy/FLine {0}/{1} \n Scrl {2}",
                    NodeItemList.g_UseDummy
                    , NodeItemList.g_FactoryLineCnt
                    , NodeItemList.g_ScrollSpeed
                );
            }

            if (DrawPanelInfoChildren)
            {
            }

            if (DrawPanelInfoDrawcall)
            {
                foreach (KeyValuePair<int, int> kv in UIPanelDrawcallCnt)
                {
                    DebugMessageBuffer.AppendFormat("\n UIPnl id/DrawCall={0}/{1}", kv.Key, kv.Value);
                }
            }

            Message = DebugMessageBuffer.ToString();

            // The flag is cleared first, so when the file already exists the dump is skipped once
            // and the continue rebuilds at once without another attempt.
            if (Application.isEditor && DumpTextFile)
            {
                DumpTextFile = false;
                string fileName = $"FyFPS_{DateTime.Now:yyyy-MM-dd-HH-mm-ss-ffff}.txt";
                if (File.Exists(fileName))
                {
                    Console.WriteLine("{0} already exists.", fileName);
                    continue;
                }

                // The write runs on a worker task so file IO does not stall the frame.
                Task.Factory.StartNew(() =>
                {
                    File.WriteAllText(fileName, Message + "\n");
                });
            }

            yield return new WaitForEndOfFrame();
        }
    }

    GUIStyle FPSLabelStyle;
    Rect FPSLabelRect;

    string Message = string.Empty;

    void OnGUI()
    {
        if (UseLabel)
        {
            return;
        }

        if (DrawFPS && !string.IsNullOrEmpty(Message))
        {
            // Style and rect are created once, and the rect keeps the screen size from that first
            // call.
            if (FPSLabelStyle == null)
            {
                FPSLabelRect = new Rect(0, 0, Screen.width, Screen.height);
                FPSLabelStyle = new GUIStyle(GUI.skin.label);
                FPSLabelStyle.normal.textColor = Color.white;
                FPSLabelStyle.fontStyle = FontStyle.Bold;
            }

            // Integer division recomputed on every call, so the font follows changes in screen
            // width.
            FPSLabelStyle.fontSize = Screen.width / FPSFontSizeCPSW;
            FPSLabelStyle.normal.textColor = Color;
            FPSLabelRect.min = new Vector2(0, 0);
            GUI.Label(FPSLabelRect, Message, FPSLabelStyle);
        }

        if (DrawUsedMemorySize && CaptureMemoryUseCoroutine == null)
        {
            CaptureMemoryUseCoroutine = StartCoroutine(CaptureMemoryUse());
        }
    }

    void LateUpdate()
    {
        if (!UseLabel)
        {
            return;
        }

        EnsureLabel();
        if (Label && DrawFPS)
        {
            Label.text = Message;
        }
    }

    /// <summary>
    /// Keeps the cloned label in step with DrawFPS: destroys it when off, and when on creates it
    /// from the main screen's m_MainPoint label once that screen exists, retrying on each
    /// LateUpdate until then.
    /// </summary>
    private void EnsureLabel()
    {
        if (!DrawFPS)
        {
            if (Label != null)
            {
                Destroy(Label.gameObject);
            }

            return;
        }

        if (!Label && MainScreenControll.g_Instance)
        {
            UILabel label = MainScreenControll.g_Instance.m_MainPoint;
            Label = label.Duplicate(false).GetComponent<UILabel>();
            Label.transform.localScale *= 0.8f;
            Label.color = Color.white;
            Label.pivot = UIWidget.Pivot.Left;
            Label.lineWidth = 0;
            Label.maxLineCount = 0;
            Label.transform.parent = label.transform.parent;
            // Placed under the same parent as the source label, 16 world units to its right.
            Label.transform.position = label.transform.position + Vector3.right * 16;
        }
    }
}
