/// <summary>
/// The tutorial's battle stages, where the player may not change equipment by himself
/// (ids within _STAGE_.IsTutorialStage, 120 ~ 130; 120 is the tutorial town).
/// </summary>
public enum GAME_TUTORIAL_STAGE : uint
{
    /// <summary>
    /// Both values must stay inside the range _STAGE_.IsTutorialStage accepts, or the back key
    /// stops being ignored there.
    /// </summary>
    GAME_TUTORIAL_STAGE_BATTLE_A = 121,
    GAME_TUTORIAL_STAGE_BATTLE_B = 122,
}
