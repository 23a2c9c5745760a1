/// <summary>
/// Behaviour state of a monster, switched by entry moves and bullet buffs.
/// </summary>
public enum MonsterState
{
    Normal = 0,
    Stand,
    Frozen,
    Stun,
    Burning,
    Poison,
    Thunder,
}
