/*
 * Decides whether a character may warp, either toward another player's client data or to a map ID.
 * Both IsAllowWarp overloads look up the current and target stages through _GAME_SETTING_ and
 * classify each stage type as a WarpStageType. They pack the pair into a WarpRelation, with the
 * source in the high byte and the target in the low byte, and switch on it. Some pairs are passed
 * on to party, guild or visited-map checks. ToStringID turns the result enums into message IDs,
 * and IsOK tests them.
 */
namespace TELRELIN.Game
{
  using System.Xml.Serialization;

  using TELRELIN.GameData;
  using TELRELIN.Network.Protocols.Structure;
  using TELRELIN.Settings.Serialization;
  using TELRELIN.Settings;
  
  public static class StageBase
  {
    public enum CheckMapWarpResult : byte
    {
      // none error
      NONE = 0,
      // 訪れた事のない街に行こうとした
      FAIL_NOT_VISITED = 1,
      // 今いるStageが識別できなかった
      FAIL_FROM_STAGE__MISS = 2,
      // 今レイド中、だから街間移動はフリーズするのだ
      FAIL_FROM_IS_RAID = 3,
      // 移動先の街が識別できなかった
      FAIL_TO_STAGE__MISS = 4,
      //：　移動先がレイドなんでフリーズ
      FAIL_TO_IS_RAID = 5,
      // GUILD_SYSTEMにて識別できたGUILDの情報が無い
      FAIL_GUILD__MISS = 6,
      // 移動先の街の名称を解決する為に使用するギルドレベルが解決できない
      FAIL_GUILD_LV_MISS = 7,

      // 可能である
      OK = 255,
    }

    /// <summary>
    /// NPC_IN_ME has no branch in ToStringID, so it maps to 3168, and IsOK treats it as a failure.
    /// </summary>
    public enum CheckAllowWarpResult : byte
    {
      // none error
      NONE = 0,

      // black list
      FAIL_IS_RAID = 1,
      FAIL_DIFF_RAID = 2,
      FAIL_DIFF_GROUP = 3,
      FAIL_DIFF_GUILD = 4,
      FAIL_FROM_STAGE__MISS = 5,//どこにいるのか分からない
      FAIL_FROM_IS_RAID = 6,// レイド完走した事を信じる
      FAIL_TO_STAGE__MISS = 7,//どこに行けばいいか分からない
      FAIL_TO_IS_RAID = 8,//今までの行動を信じる

      // white list
      OK_BACK_PARTY_RAID = 254,
      OK = 255,

      // the player is in my party (ChatGuyDetail.WarpTo offers to leave it)
      NPC_IN_ME = 9,
    }
    
    /// <summary>
    /// Both OK values map to 0. Every value without its own case, including NONE, FAIL_IS_RAID and
    /// FAIL_TO_IS_RAID, falls through to 3168.
    /// </summary>
    public static uint ToStringID(this CheckAllowWarpResult res)
    {
      uint msgId = 0;
      switch (res)
      {
        case StageBase.CheckAllowWarpResult.OK_BACK_PARTY_RAID:
        case StageBase.CheckAllowWarpResult.OK:
          break;
        
        case StageBase.CheckAllowWarpResult.FAIL_FROM_STAGE__MISS:msgId = 264; break;// なんか変だよ。
        case StageBase.CheckAllowWarpResult.FAIL_TO_STAGE__MISS:msgId = 264; break;// ちょwwwwなんですかwwww
        
        case StageBase.CheckAllowWarpResult.FAIL_DIFF_RAID:
        case StageBase.CheckAllowWarpResult.FAIL_FROM_IS_RAID:
          msgId = 3167;// はぐれちゃった！　レイド中に別マップへは行けねえええ
          break;

        case StageBase.CheckAllowWarpResult.FAIL_DIFF_GROUP: msgId = 3167; break;// はぐれちゃった！　レイド中に別マップへは行けねえええ
        
        case StageBase.CheckAllowWarpResult.FAIL_DIFF_GUILD:
        default: msgId = 3168; break;// そのマップには移動できません。
      }

      return msgId;
    }
    
    /// <summary>
    /// NONE does not count as success; only OK and OK_BACK_PARTY_RAID do.
    /// </summary>
    public static bool IsOK(this CheckAllowWarpResult result)
    {
      if ((result == CheckAllowWarpResult.OK)
        ||(result == CheckAllowWarpResult.OK_BACK_PARTY_RAID))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// ORs the stage's WarpStageType into relation at the given bit shift. A stage type not listed
    /// adds nothing, so it reads as Normal (0).
    /// </summary>
    static ushort SetWarpMask(ushort relation, StageSyatem.StageType tp, int shift)
    {
      switch (tp)
      {
        case StageSyatem.StageType.CITY:
        case StageSyatem.StageType.FIELD:
        case StageSyatem.StageType.DUNGEON:
          relation |= (ushort)((int)WarpStageType.Normal << shift);
          break;

 
        case StageSyatem.StageType.PERSONAL_STAGE: relation |= (ushort)((int)WarpStageType.PersonalRaid << shift); break;
        case StageSyatem.StageType.GROUP_STAGE: relation |= (ushort)((int)WarpStageType.Raid << shift); break;
        case StageSyatem.StageType.GUILD_STAGE: relation |= (ushort)((int)WarpStageType.Guild << shift); break;
      }

      return relation;
    }

    /// <summary>
    /// Each value is source type &lt;&lt; 8 | target type, so P2N is 0x100 and the implicit
    /// increments P2P, P2R and P2G match PersonalRaid 1, Raid 2 and Guild 3 in the low byte.
    /// </summary>
    public enum WarpRelation : ushort
    {
      // From Normal
      N2N = 0, N2P = (ushort)WarpStageType.PersonalRaid, N2R = (ushort)WarpStageType.Raid, N2G = (ushort)WarpStageType.Guild,

      // From PersonalRaid
      P2N = (ushort)WarpStageType.PersonalRaid << 8, P2P, P2R, P2G,

      // From Raid
      R2N = (ushort)WarpStageType.Raid << 8, R2P, R2R, R2G,

      // From Guild
      G2N = (ushort)WarpStageType.Guild << 8, G2P, G2R, G2G,
    }

    public enum WarpStageType : byte
    {
      Normal = 0,
      PersonalRaid = 1,
      Raid = 2,
      Guild = 3,
    }

    /// <summary>
    /// Example: from a GROUP_STAGE (Raid, 2) to a CITY (Normal, 0) gives 0 | (2 &lt;&lt; 8) =
    /// 0x200, which is R2N.
    /// </summary>
    private static WarpRelation GetWarpRelation(_STAGE_ fromStg, _STAGE_ toStg)
    {
      return (WarpRelation)SetWarpMask(SetWarpMask(0, toStg.Type, 0), fromStg.Type, 8);
    }

    /// <summary>
    /// Compares guild IDs only, so two characters with equal guild IDs pass, including when both
    /// IDs are 0.
    /// </summary>
    public static CheckAllowWarpResult IsAllowWarpGuild(ICharacter fromWho, DB_CLIENT_DATA toWho)
    {
      // 同じギルドである事
      if (fromWho.GuildID != toWho.guildId) { return CheckAllowWarpResult.FAIL_DIFF_GUILD; }

      return CheckAllowWarpResult.OK;
    }

    /// <summary>
    /// Example: GroupID 7 against group_id 7 gives OK_BACK_PARTY_RAID, and 7 against 9 gives
    /// FAIL_DIFF_GROUP. A GroupID of 0 always gives FAIL_TO_IS_RAID.
    /// </summary>
    public static CheckAllowWarpResult IsAllowWarpPartyRaid(ICharacter fromWho, DB_CLIENT_DATA toWho)
    {
      //@memo当事者であっても、パーティを解散しているので i fromWho.GroupID
      if ((fromWho.GroupID != 0)&&(fromWho.GroupID == toWho.group_id)) { return CheckAllowWarpResult.OK_BACK_PARTY_RAID; }
      if ((fromWho.GroupID != 0) && (fromWho.GroupID != toWho.group_id)) { return CheckAllowWarpResult.FAIL_DIFF_GROUP; }
      // レイド中だっ
      return CheckAllowWarpResult.FAIL_TO_IS_RAID;
    }

    //今いる場所からPlayerは移動可能か調べます
    public static CheckAllowWarpResult IsAllowWarp(this ICharacter fromWho, DB_CLIENT_DATA toWho)
    {
      // A stage ID missing from the settings ends the check before any relation is built.
      _STAGE_ fromStg = _GAME_SETTING_<uint, _STAGE_>.GetData(fromWho.StageID);
      if (fromStg == null) { return CheckAllowWarpResult.FAIL_FROM_STAGE__MISS; }

      _STAGE_ toStg = _GAME_SETTING_<uint, _STAGE_>.GetData(toWho.stage);
      if (toStg == null) { return CheckAllowWarpResult.FAIL_TO_STAGE__MISS; }

      // Both lookups succeeded, and the relation can take only the sixteen values that the switch
      // handles.
      var rel = GetWarpRelation(fromStg, toStg);

      // Toward a player, personal raid targets are refused, and so is any move out of a personal
      // raid. Raid targets pass only through the party check, and guild targets only through the
      // guild ID check. From a raid, only R2R is not refused outright.
      switch (rel)
      {
        // NOTMAL TO
        // 街間移動の禁止は無い
        case WarpRelation.N2N: return CheckAllowWarpResult.OK;
        // フリー　to パーソナルレイド
        case WarpRelation.N2P: return CheckAllowWarpResult.FAIL_TO_IS_RAID;
        // フリー　to レイド
        case WarpRelation.N2R: return IsAllowWarpPartyRaid(fromWho, toWho);
        // フリー　to ギルド系ステージ
        case WarpRelation.N2G: return IsAllowWarpGuild(fromWho, toWho);

        // PERSONAL RAIDからは出ていけないのだ。堪忍
        case WarpRelation.P2N:
        case WarpRelation.P2P:
        case WarpRelation.P2R:
        case WarpRelation.P2G:
          return CheckAllowWarpResult.FAIL_FROM_IS_RAID;

        // RAIDからは出ていけないのだ。堪忍
        case WarpRelation.R2N:
        case WarpRelation.R2P:
          return CheckAllowWarpResult.FAIL_FROM_IS_RAID;
        case WarpRelation.R2R:
          return IsAllowWarpPartyRaid(fromWho, toWho);
        case WarpRelation.R2G:
          return CheckAllowWarpResult.FAIL_FROM_IS_RAID;

        // GUILD ROOMからは出ていける
        case WarpRelation.G2N: return CheckAllowWarpResult.OK;
        case WarpRelation.G2P: return CheckAllowWarpResult.FAIL_TO_IS_RAID;
        case WarpRelation.G2R: return CheckAllowWarpResult.FAIL_TO_IS_RAID;
        case WarpRelation.G2G: return IsAllowWarpGuild(fromWho, toWho);
      }

      return CheckAllowWarpResult.OK;
    }


    /// <summary>
    /// Succeeds only if map is already in the character's StageVisited list.
    /// </summary>
    public static CheckMapWarpResult IsAllowWarpVisited(ICharacter fromWho, uint map)
    {
      if (fromWho.StageVisited.Contains(map) == false) { return CheckMapWarpResult.FAIL_NOT_VISITED; }

      return CheckMapWarpResult.OK;
    }

    /// <summary>
    /// Needs the character's guild from GetGuildQuickRef, and a null guild fails before the room
    /// level check. A failed level check is written to the debug log.
    /// </summary>
    public static CheckMapWarpResult IsAllowWarpGuild(ICharacter fromWho, uint map)
    {
      // 同じギルドである事
      var g = fromWho.GetGuildQuickRef();
      if (g == null) { return CheckMapWarpResult.FAIL_GUILD__MISS; }

      if (_GUILD_INFO_.IsValidGuildRoom(map, g.cLevel) == false)
      {
        // GLVの不足デス
        Logger.Instance.Debug("IsAllowWarpGuild FAIL_GUILD_LV_MISS my GLV=" + g.cLevel + "  to.map=" + map);
        return CheckMapWarpResult.FAIL_GUILD_LV_MISS;
      }

      return CheckMapWarpResult.OK;
    }


    /// <summary>
    /// 街間移動のみ有効。か、すでにレイド中だったら可能。
    /// </summary>
    /// <param name="fromWho"></param>
    /// <param name="toStage"></param>
    /// <returns></returns>
    public static CheckMapWarpResult IsAllowWarp(this ICharacter fromWho, uint toStage)
    {
      // Uses the same stage lookups as the player overload, but reports through
      // CheckMapWarpResult.
      _STAGE_ fromStg = _GAME_SETTING_<uint, _STAGE_>.GetData(fromWho.StageID);
      if (fromStg == null) { return CheckMapWarpResult.FAIL_FROM_STAGE__MISS; }

      _STAGE_ toStg =  _GAME_SETTING_<uint, _STAGE_>.GetData(toStage);
      if (toStg == null) { return CheckMapWarpResult.FAIL_TO_STAGE__MISS; }

      var rel = GetWarpRelation(fromStg, toStg);

      // Unlike the player overload, any raid target fails, and so does any move out of a raid.
      // Normal targets also require a visited map, and guild targets are checked against guild
      // level instead of guild ID.
      switch (rel)
      {
        // NOTMAL TO
        // 街間移動の禁止は無い
        case WarpRelation.N2N: return IsAllowWarpVisited(fromWho, toStage);
        // フリー　to パーソナルレイド
        case WarpRelation.N2P: return CheckMapWarpResult.FAIL_TO_IS_RAID;
        // フリー　to レイド
        case WarpRelation.N2R: return CheckMapWarpResult.FAIL_TO_IS_RAID;
        // フリー　to ギルド系ステージ
        case WarpRelation.N2G: return IsAllowWarpGuild(fromWho, toStage);

        // PERSONAL RAIDからは出ていけないのだ。堪忍
        case WarpRelation.P2N:
        case WarpRelation.P2P:
        case WarpRelation.P2R:
        case WarpRelation.P2G:
          return CheckMapWarpResult.FAIL_FROM_IS_RAID;

        // RAIDからは出ていけないのだ。堪忍
        case WarpRelation.R2N:
        case WarpRelation.R2P:
        case WarpRelation.R2R:
        case WarpRelation.R2G:
          return CheckMapWarpResult.FAIL_FROM_IS_RAID;

        // GUILD ROOMからは出ていける
        case WarpRelation.G2N: return IsAllowWarpVisited(fromWho, toStage);
        case WarpRelation.G2P: return CheckMapWarpResult.FAIL_TO_IS_RAID;
        case WarpRelation.G2R: return CheckMapWarpResult.FAIL_TO_IS_RAID;
        case WarpRelation.G2G: return IsAllowWarpGuild(fromWho, toStage);
      }

      return IsAllowWarpVisited(fromWho, toStage);
    }

    /// <summary>
    /// OK maps to 0, and not-visited plus every lookup miss map to 264. Leaving a raid maps to
    /// 3167, and the rest, including NONE and FAIL_TO_IS_RAID, map to 3168.
    /// </summary>
    public static uint ToStringID(this CheckMapWarpResult res)
    {
      uint msgId = 0;
      switch (res)
      {
        case StageBase.CheckMapWarpResult.OK: break;
        
        case StageBase.CheckMapWarpResult.FAIL_NOT_VISITED: msgId = 264; break;
        case StageBase.CheckMapWarpResult.FAIL_FROM_STAGE__MISS: msgId = 264; break;// なんか変だよ。
        case StageBase.CheckMapWarpResult.FAIL_TO_STAGE__MISS: msgId = 264; break;// ちょwwwwなんですかwwww
        case StageBase.CheckMapWarpResult.FAIL_GUILD__MISS: msgId = 264; break;// なんかギルド情報が変だよ。
        case StageBase.CheckMapWarpResult.FAIL_GUILD_LV_MISS: msgId = 264; break;// なんか変だよ。

        
        case StageBase.CheckMapWarpResult.FAIL_FROM_IS_RAID:
          msgId = 3167;// raid中、だから　はぐれた(←なんかおかしい)
          break;

        default: msgId = 3168; break;// 	"移動先の街が開放されていません。"
      }

      return msgId;
    }
    
    /// <summary>
    /// Only OK counts as success, and NONE is a failure here too.
    /// </summary>
    public static bool IsOK(this CheckMapWarpResult result)
    {
      if (result == CheckMapWarpResult.OK)
      {
        return true;
      }

      return false;
    }
  }
}
