/// <summary>
/// Voice identifiers: battle voices count up from zero, while merge and quest feature voices use
/// fixed byte codes 77 to 84.
/// </summary>
public enum PlayerBattleVoice : int
{
    attack,
    buffed,
    hurt,
    pinch, // 虛弱
    die,
    item_use,
}

public static class PlayerFeatureVoice
{
    public enum Merge : byte
    {
        success = 77,
        perfect = 78,
        breakthrough = 79,
        fail = 80,
    }
    public enum Quest : byte
    {
        access = 81,
        start = 82,
        complete = 83,
        fail = 84,
    }
}
