/// <summary>
/// RRewardData._Type of the six fight reward cards. Type 1 is the daily login reward.
/// </summary>
public enum ERewardType
{
    RT_DAY_1 = 2,
    RT_DAY_2,
    RT_DAY_3,
    RT_DAY_4,
    RT_DAY_5,
    RT_DAY_6,
}
