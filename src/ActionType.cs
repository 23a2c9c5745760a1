/// <summary>
/// The actions the client asks of the game server, sent as the int ActionId of each request.
/// </summary>
public enum ActionType
{
    UserRegister = 1001,
    UserLogin = 1002,
    UserInfo = 1003,
    HeroLvUp = 1004,
    EquipLvUp = 1005,
    HeroPurchase = 1006,
    ItemPurchase = 1007,
    FightResult = 1008,
    ShopPurchase = 1009,
    RelivePurchase = 1010,
    UpdateRank = 1011,
    GetRanking = 1012,
    GetNoticeList = 1013,
    UpdateGuideID = 1014,
    UpdateHoroInUse = 1015,
    GetDailyReward = 1016,
    GetFightReward = 1017,
    GetGiftReward = 1018,
    MakePayOrder = 1019,
    DeleteUser = 1020,
    UpdateMoney = 1021,
    UpdateMaxScene = 1022,
}
