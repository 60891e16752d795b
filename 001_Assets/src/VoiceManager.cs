/*
 * Chooses and plays character voice clips through a VoiceManager component placed on a GameObject.
 * Battle and skill events pick a random clip number from a fixed range per event, while enum
 * values map straight to a number. All of these end in the byte overload of PlayStagePlayerVoice,
 * which builds a resource path from the player's sex, voice style and three-digit clip number.
 * Loading and playback are handled by DataLoadManager's LoadAsAudioClipToPlay coroutine, run on
 * this component. Stage picks the stage window's object when one exists and falls back to the main
 * game object.
 */
using TELRELIN;
using TELRELIN.Game;
using UnityEngine;
using Component = UnityEngine.Component;
using Logger = TELRELIN.Logger;

public class VoiceManager : MonoBehaviour
{
    public static VoiceManager Stage
    {
        // Unity's bool conversion is false for a missing or destroyed window, and then the main
        // game object's manager is used.
        get
        {
            var stage = StageWnd.Instance;
            return stage ? Get(stage.gameObject) : MainObject;
        }
    }

    public static VoiceManager MainObject
    {
        get { return Get(GameMainObject.Instance.gameObject); }
    }

    public static VoiceManager Get(GameObject go)
    {
        return go.GetOrAddComponent<VoiceManager>();
    }

    public void PlayStagePlayerVoice(StagePlayer player, PlayerBattleVoice voice)
    {
        // int Random.Range excludes its upper bound. So attack gives 1–6, buffed 8–10, hurt 12–14,
        // pinch 16–18, die 20–21 and item_use 23–25. Any other value logs a warning and plays
        // nothing.
        int id;
        switch (voice)
        {
            case PlayerBattleVoice.attack:
                id = Random.Range(1, 7);
                break;

            case PlayerBattleVoice.buffed:
                id = Random.Range(8, 11);
                break;

            case PlayerBattleVoice.hurt:
                id = Random.Range(12, 15);
                break;

            case PlayerBattleVoice.pinch:
                id = Random.Range(16, 19);
                break;

            case PlayerBattleVoice.die:
                id = Random.Range(20, 22);
                break;

            case PlayerBattleVoice.item_use:
                id = Random.Range(23, 26);
                break;

            default:
                Logger.Instance.Warning("Not voice id for PlayPlayerBattle: " + voice);
                return;
        }
        PlayStagePlayerVoice(player, (byte)id);
    }

    /// <summary>
    /// 播放伙伴不同技能时，衍生出的对白方式
    /// </summary>
    /// <param name="player">StagePlayer</param>
    public void PlayStagePlayerBattleJobSkill(StagePlayer player)
    {
        // Picks 27 to 35. The summon and debuff methods below pick 37–44 and 46–54.
        PlayStagePlayerVoice(player, (byte)Random.Range(27, 36));
    }
 
    /// <summary>
    /// 播放召唤或者给予奖励的对白
    /// </summary>
    /// <param name="player">StagePlayer</param>
    public void PlayStagePlayerBattleSummonAndBuffSkill(StagePlayer player)
    {
        PlayStagePlayerVoice(player, (byte)Random.Range(37, 45));
    }

    /// <summary>
    /// 播放伙伴迷惑他人的对白
    /// </summary>
    public void PlayStagePlayerBattleDeBuffSkill(StagePlayer player)
    {
        PlayStagePlayerVoice(player, (byte)Random.Range(46, 55));
    }

    public void PlayStagePlayerBattleElementMagicSkill(StagePlayer player, TELRELIN.Game.AttribSystem.Element element)
    {
        // Each element has two clips: Fire 56–57, Water 59–60, Air 62–63, Earth 65–66, Dark 68–69
        // and Light 71–72. Other elements warn and play nothing.
        int id;
        switch (element)
        {
            case TELRELIN.Game.AttribSystem.Element.Fire:
                id = Random.Range(56, 58);
                break;

            case TELRELIN.Game.AttribSystem.Element.Water:
                id = Random.Range(59, 61);
                break;

            case TELRELIN.Game.AttribSystem.Element.Air:
                id = Random.Range(62, 64);
                break;

            case TELRELIN.Game.AttribSystem.Element.Earth:
                id = Random.Range(65, 67);
                break;

            case TELRELIN.Game.AttribSystem.Element.Dark:
                id = Random.Range(68, 70);
                break;

            case TELRELIN.Game.AttribSystem.Element.Light:
                id = Random.Range(71, 73);
                break;

            default:
                Logger.Instance.Warning("Not voice id for PlayPlayerBattleMagicalSkill: " + element);
                return;
        }
        PlayStagePlayerVoice(player, (byte)id);
    }

    public void PlayStagePlayerBattleHealSkill(StagePlayer player)
    {
        // Picks 74 or 75.
        PlayStagePlayerVoice(player, (byte)Random.Range(74, 76));
    }

    public void PlayStagePlayerVoice(StagePlayer player, PlayerFeatureVoice.Merge voice)
    {
        // The enum's underlying value is used directly as the clip number, here and in the Quest
        // overload.
        PlayStagePlayerVoice(player, (byte)voice);
    }

    public void PlayStagePlayerVoice(StagePlayer player, PlayerFeatureVoice.Quest voice)
    {
        PlayStagePlayerVoice(player, (byte)voice);
    }

    public void PlayStagePlayerJobLevelUp(StagePlayer player)
    {
        // Range(85, 86) can only return 85, and Range(87, 88) below can only return 87.
        PlayStagePlayerVoice(player, (byte)Random.Range(85, 86));
    }

    public void PlayStagePlayerSkillLevelUp(StagePlayer player)
    {
        PlayStagePlayerVoice(player, (byte)Random.Range(87, 88));
    }

    public void PlayStagePlayerChangeJob(StagePlayer player, byte job)
    {
        byte id;
        // Jobs 1–6 map to clips 125–130; for example, job 3 gives 127. Any other value warns and
        // plays nothing.
        if (1 <= job && job <= 6)
            id = (byte)(124 + job);
        else
        {
            Logger.Instance.Warning("Unsupported voice job code: ", job);
            return;
        }

        PlayStagePlayerVoice(player, id);
    }

    public void PlayStagePlayerVoice(StagePlayer player, byte voiceId)
    {
        // A missing or destroyed player only logs a warning and returns.
        if (!player)
        {
            Logger.Instance.Warning("play voice but player not available");
            return;
        }

        var outlook = player.m_Outlook;
        // A missing outlook throws, unlike a missing player, which only warns.
        if (outlook == null) throw new System.NullReferenceException("player.m_Outlook");
        // Sex 0 selects female and any other value selects male, and the voice folder number is
        // outlook.voice plus one. For example, sex 0, voice 2 and id 7 give
        // Data/voice.female.3/007, because {2:000} pads the id to three digits.
        var sex = outlook.sex == 0 ? "female" : "male";
        var voiceId2 = outlook.voice + 1;
        var voicePath = string.Format("Data/voice.{0}.{1}/{2:000}", sex, voiceId2, voiceId);

        StartCoroutine(DataLoadManager.Instance.LoadAsAudioClipToPlay(voicePath));
    }

    public void PlayPlayerSample(byte styleId)
    {
        var outlook = StageSelf.g_Instance.m_Outlook;
        var sex = outlook.sex == 0 ? "female" : "male";
        // Unlike PlayStagePlayerVoice, styleId goes into the path unchanged, without adding one.
        // The sex comes from StageSelf's outlook, and the clip number is random from 1 to 14.
        var voicePath = string.Format("Data/voice.{0}.{1}/{2:000}", sex, styleId, Random.Range(1, 15));

        StartCoroutine(DataLoadManager.Instance.LoadAsAudioClipToPlay(voicePath));
    }

    public void PlayerDialogVoice(string path)
    {
        // The caller supplies the full resource path, which is used as given.
        StartCoroutine(DataLoadManager.Instance.LoadAsAudioClipToPlay(path));
    }

    public Coroutine PlayTutorial(string path)
    {
        // Returns the coroutine so the caller can yield on it or stop it. The other play methods
        // discard theirs.
        return StartCoroutine(DataLoadManager.Instance.LoadAsAudioClipToPlay(path));
    }
}
