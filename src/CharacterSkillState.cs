/// <summary>
/// Skill state of the current hero, handled by Hero.updateSkillState.
/// </summary>
public enum CharacterSkillState
{
    Normal = 0,
    Advanced,
    Hardcore,
    TimeFrozen,
}
