/// <summary>
/// A row of the reward table (Data/Reward). Type 1 is the daily login reward, one row per day;
/// the ERewardType types are the fight reward cards.
/// </summary>
public class RRewardData
{
    public ushort _ID;
    public ushort _Type;
    public ushort _HeroID;
    public ushort _ItemID;
    public int _ItemNum;
    public int _GoldNum;
    public int _DiamondNum;
}
