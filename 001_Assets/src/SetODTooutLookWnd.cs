/*
 * Drives an appearance-editing window built around a preview StagePlayer model. The preview is
 * created from the player's current outlook. The user can cycle hair styles loaded from item ids
 * 2001 to 2100, pick one of eight hair colors, cycle among three voices while a sample animation
 * and voice play, and rotate the model by dragging. Create loads the window and calls InitData,
 * which finds the current style and color, builds the color blocks and, through ShowEquip, builds
 * the model with ResetModel. Edits change only the preview model's outlook until
 * ClickConfirmChange, after a yes/no prompt, posts C2M_ResetOutlook with the preview's hair, color
 * and voice.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;

public class SetOutlookWnd : BaseWnd
{
    /// <summary>
    /// Shows the pName of the selected hair item; ResetModel refreshes it.
    /// </summary>
    public UILabel m_HairStyleName;
    /// <summary>
    /// Shows the code of the current voice; the NowVoiceStyle setter refreshes it.
    /// </summary>
    public UILabel m_VoiceStyleCode;
    /// <summary>
    /// Template that InitData duplicates once for each preset color.
    /// </summary>
    public ColorBlock SampleBlock;
    public UIGrid Grid;

    /// <summary>
    /// This sprite and the next swap between Button0013 and Button0012 to mark which equipment mode
    /// is active.
    /// </summary>
    public UISprite m_ShowEquipButton;
    public UISprite m_HideEquipButton;

    public static SetOutlookWnd g_Instance;

    /// <summary>
    /// Parent transform of the preview model.
    /// </summary>
    public GameObject m_SelectOutLookDisplay;

    /// <summary>
    /// Preview model, destroyed and rebuilt by every ResetModel. Its m_Outlook holds the pending
    /// hair, color and voice that confirmation sends.
    /// </summary>
    private StagePlayer m_Model;
    /// <summary>
    /// Player record built only to feed the preview model's SetData.
    /// </summary>
    private M2C_Player m_ModelPlayer;

    /// <summary>
    /// Rotation applied to the model's first child. It survives rebuilds, so the preview keeps the
    /// angle the user dragged it to.
    /// </summary>
    private Vector3 m_ModelAngle = new Vector3(0, 240, 0);
    /// <summary>
    /// Index into hairStyle, not an item id.
    /// </summary>
    private int nowHairStyle = 0;

    /// <summary>
    /// When true, ResetModel copies the player's six equipment slots onto the preview.
    /// </summary>
    public bool bShowEquip = false;

    // 지정한 인덱스의 VoiceStyle 코드
    private static readonly byte[] VoiceStyles = new byte[] { 1, 2, 3 };

    /// <summary>
    /// Hair item records. They are loaded on the first InitData only and reused after that.
    /// </summary>
    private List<_ITEM_> hairStyle = new List<_ITEM_>();
    private Color hairColor = Color.white;

    /// <summary>
    /// Eight preset colors. ColorBlocks is built in the same order, so index 1 of ColorBlocks is
    /// this list's second color.
    /// </summary>
    private static readonly Color[] SampleColors =
        {
            Colors.NewColor(255, 0, 0, 255),
            Colors.NewColor(255, 182, 118, 255),
            Colors.NewColor(255, 255, 0, 255),
            Colors.NewColor(255, 255, 255, 255),
            Colors.NewColor(255, 125, 255, 255),
            Colors.NewColor(0, 0, 255, 255),
            Colors.NewColor(0, 255, 0, 255),
            Colors.NewColor(0, 0, 0, 255)
        };

    /// <summary>
    /// One block per preset color, filled by InitData.
    /// </summary>
    private ColorBlock[] ColorBlocks = new ColorBlock[SampleColors.Length];

    /// <summary>
    /// Backed by the preview model's outlook, so m_Model must exist before this is read or set.
    /// </summary>
    private byte NowVoiceStyle
    {
        get { return m_Model.m_Outlook.voice; }
        set
        {
            m_Model.m_Outlook.voice = value;
            // Shows the mapped code, not the raw index; for example, value 2 displays
            // VoiceStyles[2], which is 3.
            m_VoiceStyleCode.text = _STRING_.Format(3255/*{0}*/, VoiceStyles[value]);
        }
    }

    public void InitData()
    {
        // FirstOrDefault yields null when no child has this name, and the next call would then
        // throw.
        GameObject voiceObj = gameObject.GetChildrens().FirstOrDefault(go => (go.name == "02_SelectVoiceArea"));

        voiceObj.SetActive(true);
        if (hairStyle.Count <= 0)//1차만
        {
            // Loads the hair item records for ids 2001 to 2100 from game settings.
            hairStyle = _GAME_SETTING_<uint, _ITEM_>.RangeData(2001, 2100);
        }

        M2C_Outlook outlook = StageSelf.g_Instance.m_Outlook;

        // Finds the player's current hair by id. If no entry matches, nowHairStyle keeps its
        // previous value, which is 0 on first open.
        for (int i = 0; i < hairStyle.Count; ++i)
        {
            if (hairStyle[i].id == outlook.hair)
            {
                nowHairStyle = i;
                break;
            }
        }
//모르는 헤어일시 혹은 데이터 관련해서 문제 발생시 여기에서 예외 발생할 수 있음
        hairColor = Colors.FromUInt32(outlook.hairColor);
        
        // Builds the preview model. It needs hairStyle, nowHairStyle and hairColor set above, and
        // it must come before the voice assignment that follows, because that setter writes to
        // m_Model.
        ShowEquip();

        // 현재 설정한 voice 변경
        NowVoiceStyle = outlook.voice;

        // Each block starts selected only if its color exactly equals the player's current hair
        // color.
        for (int i = 0; i < SampleColors.Length; ++i)
        {
            var newColorBlock = ColorBlocks[i] = SampleBlock.Duplicate(false);
            newColorBlock.Color = SampleColors[i];
            newColorBlock.Selected = newColorBlock.Color == hairColor;
            newColorBlock.OnClick += OnClickColorBlock;
            newColorBlock.InitializeTransform(Grid.transform);
            newColorBlock.SetActive(true);
        }
        Grid.repositionNow = true;

        // If the stored color matches no preset, block 1 is only marked as selected. Both
        // hairColor and the preview keep the stored color until the user clicks a block.
        if (ColorBlocks.All(cb => !cb.Selected))
        {
            Logger.Instance.Warning("Color Block not found of current character hair color 0x{0:X8}, will select default", StageSelf.g_Instance.m_Outlook.hairColor);
            ColorBlocks[1].Selected = true;
        }
    }

    /// <summary>
    /// Keeps a single selection, writes the packed color into the preview's outlook and reapplies
    /// it to the model.
    /// </summary>
    private void OnClickColorBlock(ColorBlock block)
    {
        hairColor = block.Color;
        System.Array.ForEach(ColorBlocks, cb => { cb.Selected = (cb == block); });
        m_Model.m_Outlook.hairColor = Colors.ToUInt32(hairColor);
        m_Model.SetHairColor();
    }
    /// <summary>
    /// Rebuilds the preview from scratch each time. The voice is carried over from the previous
    /// preview, or taken from the player on the first build. A non-empty hairStyle and a valid
    /// nowHairStyle are required.
    /// </summary>
    public void ResetModel()
    {
        byte voice = m_Model != null ? m_Model.m_Outlook.voice : StageSelf.g_Instance.m_Outlook.voice;
        if (m_Model != null)
        {
            Destroy(m_Model.gameObject);
        }

        string modelName = PlayerParams.Instance.m_pName;

        // Creates a fresh object and adds a StagePlayer component; it becomes the new preview.
        m_Model = new GameObject().AddComponent<StagePlayer>();
        m_Model.gameObject.name = modelName + "-Model";

        m_ModelPlayer = new M2C_Player();

        m_ModelPlayer.name = modelName;
        m_ModelPlayer.outlook = new M2C_Outlook();
        // Both movement endpoints are set to zero for the preview.
        m_ModelPlayer.mobility.from = TELRELIN.Network.Protocols.Structure.Vector.zero;
        m_ModelPlayer.mobility.to = TELRELIN.Network.Protocols.Structure.Vector.zero;
        m_ModelPlayer.outlook.sex = StageSelf.g_Instance.m_Outlook.sex;
        m_ModelPlayer.outlook.hair = hairStyle[nowHairStyle].id;

        m_ModelPlayer.outlook.hairColor = Colors.ToUInt32(hairColor);
        m_ModelPlayer.outlook.voice = voice;
        
        m_HairStyleName.text = hairStyle[nowHairStyle].pName;
        // When equipment is hidden, these slots keep the defaults of the new M2C_Outlook.
        if (bShowEquip == true)
        {
            m_ModelPlayer.outlook.weapon = StageSelf.g_Instance.m_Outlook.weapon;
            m_ModelPlayer.outlook.shield = StageSelf.g_Instance.m_Outlook.shield;
            m_ModelPlayer.outlook.head = StageSelf.g_Instance.m_Outlook.head;
            m_ModelPlayer.outlook.face = StageSelf.g_Instance.m_Outlook.face;
            m_ModelPlayer.outlook.suit = StageSelf.g_Instance.m_Outlook.suit;
            m_ModelPlayer.outlook.back = StageSelf.g_Instance.m_Outlook.back;
        }

        // Data is applied before parenting. The model is then placed under the display, given the
        // UI layer, positioned at (0, -90, -100) and scaled 7x on X and Y.
        m_Model.SetData(m_ModelPlayer);
        m_Model.transform.parent = m_SelectOutLookDisplay.transform;

        NGUITools.SetLayer(m_Model.gameObject, gameObject.layer);
        m_Model.transform.localPosition = new Vector3(0, -90, -100);
        m_Model.gameObject.transform.localScale = new Vector3(7f, 7f, 1);

        m_Model.id = 0;
        // Reapplies the kept angle so a rebuild does not reset the rotation.
        m_Model.transform.GetChild(0).gameObject.transform.eulerAngles = m_ModelAngle;

        // The listener is attached to the new object; the old preview's listener goes away with
        // the destroyed object.
        UIEventListener.Get(m_Model.gameObject).onDrag += DragFunction;
    }

    /// <summary>
    /// ShowEquip and HideEquip swap the two button sprites, set the mode flag and rebuild the
    /// preview.
    /// </summary>
    public void ShowEquip()
    {
        m_ShowEquipButton.spriteName = "Button0013";
        m_HideEquipButton.spriteName = "Button0012";

        bShowEquip = true;
        ResetModel();
    }

    public void HideEquip()
    {
        m_ShowEquipButton.spriteName = "Button0012";
        m_HideEquipButton.spriteName = "Button0013";

        bShowEquip = false;
        ResetModel();
    }

    /// <summary>
    /// Each unit of horizontal drag turns the model by -2 degrees around Y; for example, a delta of
    /// 10 takes the angle from 240 to 220.
    /// </summary>
    public void DragFunction(GameObject obj, Vector2 Delta)
    {
        m_ModelAngle -= new Vector3(0, Delta.x * 2.0f, 0);
        m_Model.transform.GetChild(0).gameObject.transform.eulerAngles = m_ModelAngle;
    }

    /// <summary>
    /// Moves one entry back and wraps from the first entry to the last.
    /// </summary>
    public void SelectHairL()
    {
        if (nowHairStyle <= 0)
        {
            nowHairStyle = hairStyle.Count - 1;
        }
        else
        {
            --nowHairStyle;
        }

        byte sex = StageSelf.g_Instance.m_Outlook.sex;
        // The player's sex selects which field to check, pOutlook0 for 0 and pOutlook1 otherwise.
        // Entries where that field is empty are skipped by recursing, so at least one usable entry
        // must exist for that sex.
        if ((sex == 0 && string.IsNullOrEmpty(hairStyle[nowHairStyle].pOutlook0)) ||
            (sex != 0 && string.IsNullOrEmpty(hairStyle[nowHairStyle].pOutlook1)))
        {
            // 몬스터 문양은 전부 hair로 되어 있었음
            SelectHairL();
        }
        else
        {
            ResetModel();
        }        
    }
    /// <summary>
    /// Moves one entry forward, wraps from the last entry to the first, and skips entries the same
    /// way SelectHairL does.
    /// </summary>
    public void SelectHairR()
    {
        if (nowHairStyle >= hairStyle.Count - 1)
        {
            nowHairStyle = 0;
        }
        else
        {
            ++nowHairStyle;
        }

        byte sex = StageSelf.g_Instance.m_Outlook.sex;
        if ((sex == 0 && string.IsNullOrEmpty(hairStyle[nowHairStyle].pOutlook0)) ||
            (sex != 0 && string.IsNullOrEmpty(hairStyle[nowHairStyle].pOutlook1)))
        {
            // 몬스터 문양은 전부 hair로 되어 있었음
            SelectHairR();
        }
        else
        {
            ResetModel();
        }
    }

    /// <summary>
    /// Wraps from voice 0 to 2, otherwise steps down one, then plays a sample.
    /// </summary>
    public void SelectVoiceL()
    {
        if (NowVoiceStyle <= 0)
        {
            NowVoiceStyle = (byte)(VoiceStyles.Length - 1);
        }
        else
        {
            --NowVoiceStyle;
        }
        PlayerVoiceSample();
    }

    /// <summary>
    /// Handle of the pending restore. Each sample stops it before starting a new one, so only the
    /// latest restore runs.
    /// </summary>
    private Coroutine RestoreAnimCo;
    /// <summary>
    /// Waits the length of the model animation's clip, then returns the model to the fp animation.
    /// </summary>
    private IEnumerator RestoreAnim()
    {
        yield return new WaitForSeconds(m_Model.m_Model.clip.length);
        m_Model.Play("fp");
        RestoreAnimCo = null;
    }
    /// <summary>
    /// Random.Range with integer bounds returns 0, 1 or 2. Each case plays an animation, schedules
    /// RestoreAnim and plays a voice on the preview.
    /// </summary>
    public void PlayerVoiceSample()
    {
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                {
                    // Fallback animation, used when no weapon or matching effect is found.
                    string animName = "w14at00001";
                    // weapon animation을 무기 종류에 따라 변동적용
                    DB_ITEM_DATA actual = PlayerParams.Instance.EquipManager.GetActual(EquipSlot.WEAPON);
                    if (actual != null && actual.ItemData != null)
                    {
                        // Takes the first normal-attack magic for the equipped weapon's type. Its
                        // first effect of type AttackerAnimation supplies the animation name in
                        // pParam.
                        IEnumerable<_MAGIC_> magics = _MAGIC_.GetNormalAttack(actual.ItemData.type);
                        if (magics != null)
                        {
                            _EFFECT_ ef = _EFFECT_.Range(magics.First().uEffect).FirstOrDefault(e => e.cType == TELRELIN.Game.EffectSystem.EffectType.AttackerAnimation);
                            if (ef != null)
                            {
                                animName = ef.pParam;
                            }
                        }
                    }

                    // Stops the animation if it is already playing so the cross-fade starts it
                    // again.
                    if (m_Model.m_Model.IsPlaying(animName))
                    {
                        m_Model.m_Model.Stop(animName);
                    }
                    m_Model.CrossFade(animName, 0.5f);
                    if (RestoreAnimCo != null)
                    {
                        m_Model.StopCoroutine(RestoreAnimCo);
                    }
                    RestoreAnimCo = m_Model.StartCoroutine(RestoreAnim());
                    VoiceManager.MainObject.PlayStagePlayerVoice(m_Model, PlayerBattleVoice.attack);
                }
                break;
            case 1:
                {
                    // The animation and the voice id are picked independently, so any pairing of
                    // the two can occur.
                    string animName = new string[] { "w17at00006", "w02at00009" }.GetRandomOne();
                    byte voice = new byte[] { 83, 77 }.GetRandomOne();
                    m_Model.Play(animName);
                    if (RestoreAnimCo != null)
                    {
                        m_Model.StopCoroutine(RestoreAnimCo);
                    }
                    RestoreAnimCo = m_Model.StartCoroutine(RestoreAnim());
                    VoiceManager.MainObject.PlayStagePlayerVoice(m_Model, voice);
                }
                break;
            case 2:
                {
                    string animName = new string[] { "dg", "w16at00003" }.GetRandomOne();
                    byte voice = new byte[] { 84, 80 }.GetRandomOne();
                    m_Model.Play(animName);
                    if (RestoreAnimCo != null)
                    {
                        m_Model.StopCoroutine(RestoreAnimCo);
                    }
                    RestoreAnimCo = m_Model.StartCoroutine(RestoreAnim());
                    VoiceManager.MainObject.PlayStagePlayerVoice(m_Model, voice);
                }
                break;
        }
    }
    /// <summary>
    /// Wraps from voice 2 to 0, otherwise steps up one, then plays a sample.
    /// </summary>
    public void SelectVoiceR()
    {
        if (NowVoiceStyle >= VoiceStyles.Length - 1)
        {
            NowVoiceStyle = 0;
        }
        else
        {
            ++NowVoiceStyle;
        }
        PlayerVoiceSample();
    }

    public void ClickConfirmChange()
    {
        // Runs only if the user answers yes. It updates only the player's local voice, then sends
        // hair id, hair color and voice to the server and closes the window.
        System.Func<bool> callback = () =>
        {
            StageSelf self = StageSelf.g_Instance;
            if (self && self.m_Outlook != null)
            {
                self.m_Outlook.voice = this.NowVoiceStyle;
            }
            NetworkTask.PostPacket(new C2M_ResetOutlook()
            {
                HairColor = m_Model.m_Outlook.hairColor,
                HairID = m_Model.m_Outlook.hair,
                VoiceId = this.NowVoiceStyle,
            });
            OnClickExit();
            return true;
        };

        CommonAskWnd.CreateCommonYesNoWnd(
            _STRING_.GetString(1017u)/*Title*/,
            _STRING_.GetString(3203u)/*Message*/,
            callback,
            null);
    }

    /// <summary>
    /// Asks with message 904 before closing. The preview edits are not sent on this path.
    /// </summary>
    public void ClickCloseButton()
    {
        CommonAskWnd.CreateCommonYesNoWnd(
            _STRING_.GetString(1017u)/*Title*/,
            _STRING_.GetString(904u)/*Message*/,
            () => { OnClickExit(); return true; },
            null);
    }

    /// <summary>
    /// Asks with the same message as ClickCloseButton, then returns to the previous window instead
    /// of exiting.
    /// </summary>
    public void ClickBackButton()
    {
        CommonAskWnd.CreateCommonYesNoWnd(
            _STRING_.GetString(1017u)/*Title*/,
            _STRING_.GetString(904u)/*Message*/,
            () => { BackToPreWnd(); return true; },
            null);
    }

    /// <summary>
    /// Recreates the window when it is resumed, passing true to ChangeNowWnd.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        SetOutlookWnd.Create(true);
    }
    /// <summary>
    /// Destroys any existing instance, loads a new one and centers it under MainScreenControll.
    /// InitData runs before the window is registered with ChangeNowWnd.
    /// </summary>
    public static void Create(bool isResume = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<SetOutlookWnd>("CalraRio/SetWnd/SetOutlookWnd", true);


        g_Instance.transform.parent = MainScreenControll.g_Instance.gameObject.transform; //15/4/7 stage 에서 ESC 방지
        
        g_Instance.gameObject.transform.localPosition = Vector3.zero;
        g_Instance.InitData();
        g_Instance.ChangeNowWnd(isResume);
    }
}
