/// <summary>
/// Page index of Tips_ShopForm (0 gold, 1 diamond, 2 free); the stone page sells diamonds.
/// </summary>
public enum ShopType
{
    ShopStone = 1,
}
