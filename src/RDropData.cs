/// <summary>
/// A row of the drop table (Data/Drop): with _Percent chance (added up over the group) drops
/// _itemsNum[i] of item _itemsID[i], Max_DropItem_Num slots.
/// </summary>
public class RDropData
{
    public ushort _ID;
    public ushort _GroupID;
    public int _Percent;
    public ushort[] _itemsID;
    public ushort[] _itemsNum;
}
