/// <summary>
/// Newbie guide steps, in the order a new player meets them. RUserData.CurNewbieGuideID holds the
/// current step; closing a step moves to the next one.
/// </summary>
public enum GuideState
{
    // Main menu: start the normal mode.
    OpenNormalMode = 0,
    // Hero select: go on to the stage select.
    OpenSelectScene1,
    // Stage select: enter stage 1-1.
    Scene11,
    // First fight, FightForm.OnFightGuideStart indices 1 to 3.
    FightChangeHero,
    FightBoom,
    FightUseSkill,
    // Win of 1-1: back to the map.
    ReturnMap12,
    // Hero select: drop the first hero, pick the fourth, go on.
    CancelHeroSelect,
    ClickSelectHero,
    OpenSelectScene2,
    // Stage select: enter stage 1-2, then item select: fight.
    Scene12,
    EnterFight1,
    // Win of 1-2: back to the map.
    ReturnMap13,
    // Hero select: open, use and close the equipment screen.
    OpenStrenghEquip,
    StrenghEquip,
    CloseEquip,
    // Hero select: go on; stage select: enter 1-3; item select: fight.
    OpenSelectScene3,
    Scene13,
    EnterFight2,
    // Main menu once 1-5 is open: the challenge mode, then its hero select.
    OpenChallengeMode,
    Next2SelectItem,
}
