// Plain stand-in of the game server: answers every action the client sends (ActionType) at
// http://127.0.0.1:8036/service.aspx with a JSON object of strings, keeps the one player's record,
// the rank list and reads its notices from notices.json, and the rewards and the prices from the game's tables copied into Data/.
// Packs go protobuf-encoded, base64, in the field "pack".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameServer.Pack;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using ProtoBuf;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
// Listens where the game looks for it: GAME_SERVER_HOST, else 127.0.0.1.
builder.WebHost.UseUrls("http://" + (Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1") + ":8036");
WebApplication app = builder.Build();
GameService service = new GameService(Path.Combine(AppContext.BaseDirectory, "notices.json"), Path.Combine(AppContext.BaseDirectory, "Data"));
app.MapGet("/service.aspx", (HttpRequest request) =>
{
    lock (service)
    {
        return Results.Json(service.Answer(request.Query));
    }
});
app.Run();

/// <summary>
/// The server's side of each action. The client applies most changes itself once it reads
/// resultStatus 0; the record here follows the same rules so that UserInfo hands them back.
/// </summary>
class GameService
{
    const int UserId = 1001;
    // As the client's ConstPreference: stage ids are out level * 10 + inner level.
    const int MaxOutSceneLevel = 5;
    const int MaxInnerSceneLevel = 5;
    // As the client's ConstPreference: heroes, equipment slots per hero, the top hero level.
    const int MaxHeroNum = 9;
    const int MaxEquipNum = 4;
    const int MaxHeroPowerLv = 9;
    // As the client's ConstPreference: the shop's gold page (diamonds paid, gold got), diamond page and free page.
    static readonly int[] ShopCostDiamonds = { 10, 30, 60, 120, 250, 500 };
    static readonly int[] ShopGetGolds = { 10000, 32000, 66000, 140000, 300000, 650000 };
    static readonly int[] ShopGetDiamonds = { 10, 65, 135, 350, 820, 1600 };
    static readonly int[] ShopGetFreeDiamonds = { 5, 10, 20 };

    readonly string m_NoticeFile;
    // The game's reward table, and its daily login rewards (Type 1 rows), day 1 first.
    readonly List<Dictionary<string, int>> m_Rewards;
    readonly List<Dictionary<string, int>> m_DailyRewards;
    // The prices: the game's hero, hero level-up, equipment level-up and item tables.
    readonly List<Dictionary<string, int>> m_Heroes;
    readonly List<Dictionary<string, int>> m_HeroLvUps;
    readonly List<Dictionary<string, int>> m_EquipLvUps;
    readonly List<Dictionary<string, int>> m_Items;
    RspUserPack m_User = NewUser();
    DateTime m_RewardDay;
    DateTime m_SurpriseDay;
    // The client counts used booms from its last UserInfo on, and reports the running total.
    int m_ReportedBoomUse;
    readonly Dictionary<string, int> m_Ranks = new Dictionary<string, int>();

    public GameService(string noticeFile, string dataFolder)
    {
        m_NoticeFile = noticeFile;
        m_Rewards = Table(Path.Combine(dataFolder, "Reward.txt"));
        m_DailyRewards = m_Rewards.Where(row => row["Type"] == 1).ToList();
        m_Heroes = Table(Path.Combine(dataFolder, "Hero.txt"));
        m_HeroLvUps = Table(Path.Combine(dataFolder, "HeroLvUp.txt"));
        m_EquipLvUps = Table(Path.Combine(dataFolder, "EquipLvUp.txt"));
        m_Items = Table(Path.Combine(dataFolder, "Item.txt"));
    }

    // The rows of a tab-separated table with a header line; cells that are not numbers read 0.
    static List<Dictionary<string, int>> Table(string file)
    {
        string[] lines = File.ReadAllLines(file);
        string[] names = lines[0].Split('\t');
        return lines.Skip(1).Where(line => line.Length > 0)
            .Select(line => names.Zip(line.Split('\t'), (name, cell) => (name, cell)).ToDictionary(p => p.name, p => int.TryParse(p.cell, out int value) ? value : 0))
            .ToList();
    }

    // A new player starts as the client does without saved data (ConstPreference's INIT_ values).
    static RspUserPack NewUser()
    {
        RspUserPack user = new RspUserPack { _UserId = UserId, _Gold = 999999, _Diamond = 99999, _BoomNum = 9, _CurMaxSceneLevelID = 11, _LimitGiftGetCounts = 7200 };
        user._OwnHeroIDList.AddRange(new ushort[] { 1, 2, 3, 4 });
        user._OwnHeroLvList.AddRange(new ushort[] { 0, 0, 0, 0 });
        user._InUseHeroIDList.AddRange(new ushort[] { 1, 2, 3 });
        // Every hero's equipment slots at level 0, hero 1's four slots first.
        for (int i = 0; i < MaxHeroNum * MaxEquipNum; i++)
            user._EquipmentList.Add(new RspEquipmentPack());
        return user;
    }

    public Dictionary<string, string> Answer(IQueryCollection query)
    {
        Func<string, int> arg = key => int.TryParse(query[key], out int value) ? value : 0;
        Dictionary<string, string> answer = new Dictionary<string, string> { ["resultStatus"] = ((int)ErrorCodeType.OK).ToString() };
        RspUserPack user = m_User;
        int index = arg("index");
        ushort heroId = (ushort)arg("heroId");
        switch ((ActionType)arg("ActionId"))
        {
            case ActionType.UserRegister:
            case ActionType.UserLogin:
                answer["userId"] = UserId.ToString();
                break;
            case ActionType.UserInfo:
                user._IsGetTodayReward = m_RewardDay == DateTime.Today;
                user._IsGetTodaySurpriseReward = m_SurpriseDay == DateTime.Today;
                m_ReportedBoomUse = 0;
                answer["pack"] = Pack(user);
                break;
            case ActionType.HeroLvUp:
                // As the client's DealHeroLvUp: the cost of the hero's current level, below the top level.
                int heroIdx = user._OwnHeroIDList.IndexOf(heroId);
                if (heroIdx >= 0 && heroIdx < user._OwnHeroLvList.Count && user._OwnHeroLvList[heroIdx] < MaxHeroPowerLv
                    && Pay(m_HeroLvUps.Find(row => row["HeroID"] == heroId && row["Level"] == user._OwnHeroLvList[heroIdx])))
                    user._OwnHeroLvList[heroIdx]++;
                break;
            case ActionType.HeroPurchase:
                Dictionary<string, int> hero = m_Heroes.Find(row => row["ID"] == heroId);
                if (!user._OwnHeroIDList.Contains(heroId) && hero != null && Pay(hero["PurchaseType"], hero["Cost"]))
                {
                    user._OwnHeroIDList.Add(heroId);
                    user._OwnHeroLvList.Add(0);
                }
                break;
            case ActionType.ItemPurchase:
                // The item id travels in heroId; as the client's DealPurchaseItem, gold is tried first,
                // then diamonds. A second 2001 is one more boom.
                answer["index"] = heroId.ToString();
                Dictionary<string, int> item = m_Items.Find(row => row["ID"] == heroId);
                if (item == null || !(item["GoldCost"] > 0 && Pay(0, item["GoldCost"]) || item["DiamondCost"] > 0 && Pay(1, item["DiamondCost"])))
                    break;
                if (!user._OwnItemIDList.Contains(heroId))
                    user._OwnItemIDList.Add(heroId);
                else if (heroId == 2001)
                    user._BoomNum++;
                break;
            case ActionType.FightResult:
                answer["fightType"] = query["fightType"];
                answer["fightResult"] = query["fightResult"];
                user._Gold += arg("getGold");
                user._BoomNum = Math.Max(user._BoomNum - (arg("usedBoomNum") - m_ReportedBoomUse), 0);
                m_ReportedBoomUse = arg("usedBoomNum");
                user._MaxScore = Math.Max(user._MaxScore, arg("curSceneScore"));
                // Every item but the boom is used up when a fight starts.
                user._OwnItemIDList.RemoveAll(id => id != 2001);
                // A passed stage opens the next one, as the client's Recv_NextSceneLevel does.
                int stage = arg("curSceneLevelID");
                int next = stage % 10 < MaxInnerSceneLevel ? stage + 1 : stage / 10 < MaxOutSceneLevel ? (stage / 10 + 1) * 10 + 1 : stage;
                if (arg("fightType") == 0 && arg("fightResult") == 1)
                    user._CurMaxSceneLevelID = Math.Max(user._CurMaxSceneLevelID, next);
                break;
            case ActionType.ShopPurchase:
                // The shop type travels in userId.
                answer["userId"] = query["userId"];
                answer["index"] = index.ToString();
                // As the client's Recv_OnShopPerchase: type 1 buys gold with diamonds, type 3 gives free diamonds.
                if (arg("userId") == 1 && index >= 0 && index < ShopCostDiamonds.Length && user._Diamond >= ShopCostDiamonds[index])
                {
                    user._Diamond -= ShopCostDiamonds[index];
                    user._Gold += ShopGetGolds[index];
                }
                else if (arg("userId") == 3 && index >= 0 && index < ShopGetFreeDiamonds.Length)
                    user._Diamond += ShopGetFreeDiamonds[index];
                break;
            case ActionType.RelivePurchase:
                if (user._Diamond >= 8)
                    user._Diamond -= 8;
                break;
            case ActionType.UpdateRank:
                string userName = query["userName"];
                m_Ranks[userName] = Math.Max(m_Ranks.TryGetValue(userName, out int best) ? best : 0, arg("Score"));
                break;
            case ActionType.GetRanking:
                List<KeyValuePair<string, int>> ranks = m_Ranks.OrderByDescending(rank => rank.Value).ToList();
                int myRank = ranks.FindIndex(rank => rank.Key == UserId.ToString()) + 1;
                RspRankingPack rankPack = new RspRankingPack { MySelfRank = myRank, MySelfScore = myRank > 0 ? ranks[myRank - 1].Value : 0 };
                rankPack.RankDataList.AddRange(Page(ranks, index, arg("PageSize")).Select(rank => new RankData { UserName = rank.Key, Score = rank.Value }));
                answer["pack"] = Pack(rankPack);
                break;
            case ActionType.GetNoticeList:
                List<NoticeData> notices = JsonSerializer.Deserialize<List<NoticeData>>(File.ReadAllText(m_NoticeFile), new JsonSerializerOptions { IncludeFields = true });
                RspNoticePack noticePack = new RspNoticePack();
                noticePack.NoticeDataList.AddRange(Page(notices, index, arg("PageSize")));
                answer["pack"] = Pack(noticePack);
                break;
            case ActionType.UpdateGuideID:
                user._CurNewbieGuideID = index;
                break;
            case ActionType.UpdateHoroInUse:
                // index 1 puts the hero last in the line-up (at most 3, the first leaves), -1 takes it out.
                user._InUseHeroIDList.Remove(heroId);
                if (index == 1)
                    user._InUseHeroIDList.Add(heroId);
                if (user._InUseHeroIDList.Count > 3)
                    user._InUseHeroIDList.RemoveAt(0);
                break;
            case ActionType.GetDailyReward:
                // The day (1 to 7) goes back in userId; index is 1 when claimed now, -1 when already claimed today.
                answer["userId"] = index.ToString();
                if (m_RewardDay == DateTime.Today)
                {
                    answer["index"] = "-1";
                }
                else
                {
                    m_RewardDay = DateTime.Today;
                    user._RewardIndex = index % 7;
                    answer["index"] = "1";
                    if (index >= 1 && index <= m_DailyRewards.Count)
                        DailyReward(m_DailyRewards[index - 1]);
                }
                break;
            case ActionType.GetGiftReward:
                // The gift id travels in index, the gold of gift 12 in itemId; the same rewards as the client's Recv_OnGiftGet.
                answer["index"] = index.ToString();
                switch (index)
                {
                    case 0:
                        Reward(10000, 20, 5);
                        user._GetSurpriseRewardTimes++;
                        m_SurpriseDay = DateTime.Today;
                        break;
                    case 1: Reward(30000, 50, 3); break;
                    case 2: Reward(60000, 0, 0); break;
                    case 3: Reward(0, 350, 0); break;
                    case 4: Reward(0, 0, 10); break;
                    case 5: Reward(30000, 200, 10); break;
                    case >= 6 and <= 11: Reward(0, ShopGetDiamonds[index - 6], 0); break;
                    case 12: Reward(arg("itemId"), 0, 0); break;
                }
                break;
            case ActionType.EquipLvUp:
                // The slot (1 to 4) travels in index; its cost is that of its current level.
                int slot = (heroId - 1) * MaxEquipNum + index - 1;
                if (slot >= 0 && slot < user._EquipmentList.Count && index >= 1 && index <= MaxEquipNum
                    && Pay(m_EquipLvUps.Find(row => row["HeroID"] == heroId && row["EquipID"] == index && row["Level"] == user._EquipmentList[slot]._Level)))
                    user._EquipmentList[slot]._Level++;
                break;
            case ActionType.GetFightReward:
                // The reward id travels in index; the client only shows the gold the server adds.
                Dictionary<string, int> reward = m_Rewards.Find(row => row["ID"] == index);
                if (reward != null)
                    user._Gold += reward["GoldNum"];
                break;
            case ActionType.MakePayOrder:
                break;
            case ActionType.DeleteUser:
                m_User = NewUser();
                m_RewardDay = m_SurpriseDay = default(DateTime);
                break;
            case ActionType.UpdateMoney:
                if (arg("MoneyTypeId") == 0)
                    user._Gold = index;
                else
                    user._Diamond = index;
                break;
            case ActionType.UpdateMaxScene:
                user._CurMaxSceneLevelID = index;
                break;
            default:
                answer["resultStatus"] = "1";
                answer["errorInfo"] = "unknown action";
                break;
        }
        return answer;
    }

    // As the client's DealMoney: gold (0) or diamonds (1) are taken only when there are enough; type 2 costs nothing here.
    bool Pay(int moneyType, int cost)
    {
        if (moneyType == 0 && m_User._Gold >= cost)
            m_User._Gold -= cost;
        else if (moneyType == 1 && m_User._Diamond >= cost)
            m_User._Diamond -= cost;
        else if (moneyType != 2)
            return false;
        return true;
    }

    // A level-up row's price; no row, no level-up.
    bool Pay(Dictionary<string, int> lvUp)
    {
        return lvUp != null && Pay(lvUp["MoneyType"], lvUp["Cost"]);
    }

    // Booms are added to the shown count, which the client caps at 9.
    void Reward(int gold, int diamond, int boom)
    {
        m_User._Gold += gold;
        m_User._Diamond += diamond;
        if (boom > 0)
            m_User._BoomNum = Math.Min(m_User._BoomNum, 9) + boom;
    }

    // One kind of the day's reward, in the client's order: gold, diamonds, item, hero.
    void DailyReward(Dictionary<string, int> row)
    {
        if (row["GoldNum"] > 0)
            m_User._Gold += row["GoldNum"];
        else if (row["DiamondNum"] > 0)
            m_User._Diamond += row["DiamondNum"];
        else if (row["ItemID"] > 0)
            m_User._OwnItemIDList.Add((ushort)row["ItemID"]);
        else if (row["HeroID"] > 0 && !m_User._OwnHeroIDList.Contains((ushort)row["HeroID"]))
        {
            m_User._OwnHeroIDList.Add((ushort)row["HeroID"]);
            m_User._OwnHeroLvList.Add(0);
        }
    }

    static List<T> Page<T>(List<T> all, int pageIndex, int pageSize)
    {
        return all.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
    }

    static string Pack<T>(T pack)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize(stream, pack);
            return Convert.ToBase64String(stream.ToArray());
        }
    }
}
