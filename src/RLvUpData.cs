/// <summary>
/// A level row of a hero (Data/HeroLvUp, _EquipID 0) or of a hero's equipment slot
/// (Data/EquipLvUp, _EquipID 1 to Max_Equip_Num). The additions are the stats at _Level; the
/// money type and cost are the price of the next level.
/// </summary>
public class RLvUpData
{
    public int _ID;
    public ushort _HeroID;
    public int _EquipID;
    public int _Level;
    public int _MoneyType;       //0 金币, 1 钻石
    public int _Cost;
    public int _AdditionAtk;     //攻击(百分比)
    public int _AdditionSpeed;   //攻速(百分比)
    public int _AdditionMagic;   //法力, a tenth of it is added to the crit chance
    public int _AdditionHP;      //生命
}
