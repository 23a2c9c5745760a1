/// <summary>
/// Boss kill grades, indexing RUserData.KillLevelNums; BossLv_NumEnd is their count.
/// </summary>
public enum MonsterLvEnum
{
    BossLv_B = 0,
    BossLv_A,
    BossLv_S,
    BossLv_SS,
    BossLv_NumEnd,
}
