/// <summary>
/// A row of the hero table (Data/Hero). Stats per level are in the hero level-up table.
/// </summary>
public class RHeroData
{
    public ushort _ID;
    public string _Name;
    public int _PicID;           //立绘与名字图片id
    public int _PurchaseType;    //购买货币: 0 金币, 1 钻石
    public int _Cost;            //购买价格
    public float SkillCD;        //技能冷却(秒)
    public string _Introduction; //英雄介绍
    public string _GiftInfo;     //天赋介绍
}
