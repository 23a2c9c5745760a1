/// <summary>
/// A row of the item table (Data/Item). Picking or using the item plays effect _EffectID with
/// amount _EffectNum (EffectManager.AddItemEffect).
/// </summary>
public class RItemData
{
    public ushort _ID;
    public string _Name;
    public int _PicID;
    public int _BelongType;      //1: sold on the item select screen
    public ushort _EffectID;
    public int _EffectNum;
    public int _GoldCost;
    public int _DiamondCost;
    public int _RMBCost;
    public string _Introduction;
}
