/*
 * Holds one player's account state: currency, bombs, owned and selected heroes, items, stage
 * progress, equipment levels and the running fight's score. It keeps that state in step with
 * PlayerPrefs, the game server and the GUI. The constructor builds the full stage and equipment
 * tables, then GetData fills everything from PlayerPrefs; UpdateUserDataFromServer later
 * overwrites it from a server pack, and SaveData writes it back. Purchases and upgrades share one
 * pattern: check funds locally, send a request, and in the Recv_ handler start a coroutine that
 * waits a frame, deducts money with DealMoney and applies the change. Without a server connection,
 * each sender builds an ActionResult carrying ActionData_ErrorCode and passes it to its own
 * handler, which then shows the network error dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RUserData
{
    /// <summary>
    /// Server user id; UpdateUserDataFromServer also turns it into _UserName, which is the name
    /// sent with rank updates.
    /// </summary>
    private int _ID = 0;
    private string _UserName;
    private int _Gold = 0;
    private int _Diamond = 0;
    private int _MaxScore = 0;
    /// <summary>
    /// Stored bomb count. It can exceed 9 even though the BoomNum getter never reports more than 9;
    /// RealBoomNum returns the stored value.
    /// </summary>
    private int _BoomNum = 9;
    /// <summary>
    /// Bombs spent since the last server update: UseBoomItem counts them, UpdateUserDataFromServer
    /// zeroes them, and UpdateFightResultData reports them.
    /// </summary>
    private int _UsedBoomNum = 0;

    /// <summary>
    /// Highest stage id reached, encoded like _CurSceneLevelID as outer * 10 + inner. Writing this
    /// field directly skips the stage-state refresh that the CurMaxSceneLevelID setter performs.
    /// </summary>
    private int _CurMaxSceneLevelID = ConstPreference.INIT_MAX_SCENELV;
    /// <summary>
    /// Selected stage id; the CurSceneLevelID setter splits it into _CurOutSceneLevel and
    /// _CurInnerScenelevel, so 23 gives outer 2 and inner 3.
    /// </summary>
    private int _CurSceneLevelID = 0;
    /// <summary>
    /// Stays -1 until GetData or the server update assigns it through the CurNewbieGuideID setter,
    /// which also recomputes _IsNewGuideOver.
    /// </summary>
    private int _CurNewbieGuideID = -1;
    /// <summary>
    /// Both start at 1 and change only when the CurSceneLevelID setter receives a value above 10,
    /// or when Recv_NextSceneLevel advances the stage. CurSceneLevel finds the current stage by
    /// this pair.
    /// </summary>
    private int _CurOutSceneLevel = 1;
    private int _CurInnerScenelevel = 1;
    private bool _IsNewGuideOver = false;
    private bool _IsGetTodayReward = false;
    private int _RewardIndex = 0;

    /// <summary>
    /// IsCanShowGetSurpriseReward reads both values; gift index 0 in Recv_OnGiftGet sets the flag
    /// and increments the count.
    /// </summary>
    private bool _IsGetTodaySurpriseReward = false;
    private int _GetSurpriseRewardTimes = 0;

    /// <summary>
    /// When loaded from the server, this value is also copied into
    /// TimeController.Instance.TotalTimeSceonds.
    /// </summary>
    private int _LimitGiftGetCounts = 0;

    public ArrayList _MailList;

    public List<ushort> _OwnItemIDList;
    /// <summary>
    /// _OwnHeroIDList and _OwnHeroLvList are parallel: _OwnHeroLvList[i] is the level of hero
    /// _OwnHeroIDList[i]. AddOwnHero, RemoveOwnHero, GetHeroLevel and HeroLvUp all use the same
    /// index in both lists.
    /// </summary>
    public List<ushort> _OwnHeroIDList;
    public List<ushort> _OwnHeroLvList;
    /// <summary>
    /// Holds at most three ids, because AddHeroInUse evicts the first entry to make room.
    /// </summary>
    public List<ushort> _InUseHeroIDList;
    /// <summary>
    /// Built once in InitData in outer-major order; the server update copies pack entries into both
    /// tables by position.
    /// </summary>
    public List<SceneLevel> _SceneLvList;
    public List<Equipment> _EquipList;

    /// <summary>
    /// 关卡完成情况评价,0~3
    /// </summary>
    private int _CurLevelAssess = 0;

    /// <summary>
    /// Set by the CurScore setter, and true only when the most recent assignment raised _MaxScore.
    /// </summary>
    private bool _IsNewRecord = false;
    private int _CurScore = 0;
    private int _CurFightGold = 0;
    private int _KilledNum = 0;
    private int _KilledBossNum = 0;
    /// <summary>
    /// Four counters exposed through KillLevelNums; this class only stores them.
    /// </summary>
    private int[] _KillLevelNums = new int[4];
    private int _PowerLvlAddition = 0; // 英雄等级增加的攻击力分

    /// <summary>
    /// Multipliers used by FinalScore and FinalGold; 1f leaves the raw value unchanged.
    /// </summary>
    private float _ScoreAddition = 1f;
    private float _GoldAddition = 1f;

    /// <summary>
    /// Hero targeted by the pending purchase or level-up. The handlers and coroutines read it after
    /// the server replies, so it must not be reassigned before that reply is processed.
    /// </summary>
    private RHeroData m_curHero;
    /// <summary>
    /// Equipment entry, cost type and cost captured by OnStrenghEquip, and read by DealEquipLvUp
    /// once the server confirms.
    /// </summary>
    private Equipment curEquip;
    private int curEquipCostType;
    private int curEquipCost;
    
    /// <summary>
    /// The lists are created before InitData because InitData and GetData only append to them.
    /// </summary>
    public RUserData()
    {
        _OwnHeroIDList = new List<ushort>();
        _OwnItemIDList = new List<ushort>();
        _OwnHeroLvList = new List<ushort>();
        _InUseHeroIDList = new List<ushort>();

        _SceneLvList = new List<SceneLevel>();
        _EquipList = new List<Equipment>();

        InitData();
    }

    /// <summary>
    /// Item ids sold at shop positions 2, 3 and 4 through OnPurchaseItem (position minus 2). As a
    /// field initializer, it is set before the constructor body runs even though it appears after
    /// it.
    /// </summary>
    private ushort[] _SaleItemList = { 2001, 2004, 2013 };

    /// <summary>
    /// Builds one SceneLevel per outer/inner pair and one Equipment per hero/slot pair, then loads
    /// saved values. The tables must exist before GetData, because GetData calls GetData on every
    /// entry.
    /// </summary>
    public void InitData()
    {
        // Writes 11 under the key that GetData reads next, so the current stage loaded at start-up
        // is 11 (outer 1, inner 1), not the value SaveData stored.
        PlayerPrefs.SetInt("User.CurSceneLevelID", 11);
        for (int i = 1; i <= ConstPreference.Max_OutSceneLevel; i++)
        {
            for (int j = 1; j <= ConstPreference.Max_InnerSceneLevel; j++)
            {
                _SceneLvList.Add(new SceneLevel(i, j));
            }
        }
        // Hero ids run from 1 to MAX_HERO_NUM and slots from 1 to Max_Equip_Num, which is the pair
        // that GetEquipByHeroID and GetEquipListByHeroID search for.
        for (ushort i = 1; i <= ConstPreference.MAX_HERO_NUM; i++)
        {
            for (int j = 1; j <= ConstPreference.Max_Equip_Num; j++)
            {
                _EquipList.Add(new Equipment(i, j));
            }
        }

        GetData();
    }

    #region goto

    /// <summary>
    /// Shows the daily reward form at _RewardIndex only while today's reward has not been taken.
    /// </summary>
    public void OpenDailyForm()
    {
        if (!_IsGetTodayReward)
        {
            Global.GUIMgr.UpdateDailyRewardForm(_RewardIndex);
        }
    }
    #endregion

    #region Save & Get

    /// <summary>
    /// Replaces local state with the server's copy; a null pack leaves everything unchanged.
    /// </summary>
    public void UpdateUserDataFromServer(GameServer.Pack.RspUserPack userPack)
    {
        if (userPack == null) return;

        _ID = userPack._UserId;
        _UserName = _ID.ToString();
        _Gold = userPack._Gold;
        _Diamond = userPack._Diamond;
        _MaxScore = userPack._MaxScore;
        _BoomNum = userPack._BoomNum;
        // These two go through setters: the guide id recomputes _IsNewGuideOver, and the current
        // stage is set to the highest stage reached, which also splits it into outer and inner
        // numbers.
        CurNewbieGuideID = userPack._CurNewbieGuideID;
        // The maximum is written to the field before CurSceneLevelID is set, so the setter's
        // raise-the-maximum branch does not fire and stage states are not recomputed here.
        _CurMaxSceneLevelID = userPack._CurMaxSceneLevelID;
        CurSceneLevelID = userPack._CurMaxSceneLevelID;
        _IsGetTodayReward = userPack._IsGetTodayReward;
        _RewardIndex = userPack._RewardIndex;
        _IsGetTodaySurpriseReward = userPack._IsGetTodaySurpriseReward;
        _GetSurpriseRewardTimes = userPack._GetSurpriseRewardTimes;
        LimitGiftGetCounts = userPack._LimitGiftGetCounts;
        TimeController.Instance.TotalTimeSceonds = LimitGiftGetCounts;

        _UsedBoomNum = 0;
        // Each list is taken over only when it is non-empty, so an empty server list keeps the
        // values from PlayerPrefs. The pack's List objects are adopted by reference, not copied.
        if (userPack._OwnHeroIDList.Count > 0)
        {
            _OwnHeroIDList = userPack._OwnHeroIDList;
        }
        if (userPack._OwnHeroLvList.Count > 0)
        {
            _OwnHeroLvList = userPack._OwnHeroLvList;
        }
        if (userPack._InUseHeroIDList.Count > 0)
        {
            _InUseHeroIDList = userPack._InUseHeroIDList;
        }
        if (userPack._OwnItemIDList.Count > 0)
        {
            _OwnItemIDList = userPack._OwnItemIDList;
        }

        // Copies by position, so the pack's scene and equipment lists must be in the same order as
        // the tables InitData built. They must also be no longer than those tables, since a longer
        // list would index past the end and throw.
        for (int i = 0; i < userPack._SceneLvList.Count; i++)
        {
            _SceneLvList[i].GetFromData(userPack._SceneLvList[i]);
        }
        for (int i = 0; i < userPack._EquipmentList.Count; i++)
        {
            _EquipList[i].GetFromData(userPack._EquipmentList[i]);
        }

        // The daily form is offered only once the guide id held by Global.DataMgr.UserData is
        // above 15.
        if (Global.DataMgr.UserData.CurNewbieGuideID > 15)
        {
            OpenDailyForm();
        }
    }

    /// <summary>
    /// Writes the saved fields to PlayerPrefs and calls PlayerPrefs.Save once at the end. Any new
    /// persisted field needs a matching read in GetData under the same key.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt("UserGold", _Gold);
        PlayerPrefs.SetInt("UserDiamond", _Diamond);
        PlayerPrefs.SetInt("User.MaxScore", _MaxScore);
        PlayerPrefs.SetInt("User.BoomNum", _BoomNum);
        PlayerPrefs.SetInt("User.IsGuideOver", _IsNewGuideOver ? 1 : 0);
        PlayerPrefs.SetInt("User.NewbieGuideID", _CurNewbieGuideID);
        PlayerPrefs.SetInt("User.CurSceneLevelID", _CurSceneLevelID);
        PlayerPrefs.SetInt("User.CurMaxSceneLevelID", _CurMaxSceneLevelID);
        PlayerPrefs.SetInt("User.LimitGiftGetCounts", _LimitGiftGetCounts);

        // The ushort lists are widened to int arrays because PlayerPrefsUtils stores int arrays.
        int[] heroIdList = new int[_OwnHeroIDList.Count];
        for (int i = 0; i < _OwnHeroIDList.Count; i++)
        {
            heroIdList[i] = _OwnHeroIDList[i];
        }
        PlayerPrefsUtils.SetIntArray("User.HeroIDList", heroIdList);


        int[] heroLvList = new int[_OwnHeroLvList.Count];
        for (int i = 0; i < _OwnHeroLvList.Count; i++)
        {
            heroLvList[i] = _OwnHeroLvList[i];
        }
        PlayerPrefsUtils.SetIntArray("User.HeroLvList", heroLvList);

        int[] heroInUseList = new int[_InUseHeroIDList.Count];
        for (int i = 0; i < _InUseHeroIDList.Count; i++)
        {
            heroInUseList[i] = _InUseHeroIDList[i];
            // Besides saving locally, each in-use hero is reported to the server through
            // Send_UpdateHeroInUse, with 1 and no callback.
            Global.NetworkMgr.Send_UpdateHeroInUse(_InUseHeroIDList[i], 1, null);
        }
        PlayerPrefsUtils.SetIntArray("User.InUseHeroIDList", heroInUseList);

        // Each stage and equipment entry writes its own keys; the final PlayerPrefs.Save then
        // flushes everything written in this call.
        for (int i = 0; i < _SceneLvList.Count; i++)
        {
            _SceneLvList[i].SaveData();
        }
        for (int i = 0; i < _EquipList.Count; i++)
        {
            _EquipList[i].SaveData();
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads saved values and uses defaults for missing keys: 999999 gold, 99999 diamonds, 9 bombs.
    /// The hero lists are appended to rather than cleared, so this must run on empty lists, as it
    /// does from the constructor; a second call would duplicate every entry.
    /// </summary>
    public void GetData()
    {
        _Gold = PlayerPrefs.GetInt("UserGold", 999999);
        _Diamond = PlayerPrefs.GetInt("UserDiamond", 99999);
        _MaxScore = PlayerPrefs.GetInt("User.MaxScore");
        _BoomNum = PlayerPrefs.GetInt("User.BoomNum", 9);
        // The setter on the next line recomputes _IsNewGuideOver from the guide id, so the flag
        // read here is overwritten.
        _IsNewGuideOver = PlayerPrefs.GetInt("User.IsGuideOver", 0) == 1 ? true : false;
        CurNewbieGuideID = PlayerPrefs.GetInt("User.NewbieGuideID", 0);
        // The current stage is set first, so the setter can raise _CurMaxSceneLevelID. The next
        // line then overwrites the maximum with the saved value through the field, so no
        // stage-state refresh happens.
        CurSceneLevelID = PlayerPrefs.GetInt("User.CurSceneLevelID", ConstPreference.INIT_MAX_SCENELV);
        _CurMaxSceneLevelID = PlayerPrefs.GetInt("User.CurMaxSceneLevelID", ConstPreference.INIT_MAX_SCENELV);
        _LimitGiftGetCounts = PlayerPrefs.GetInt("User.LimitGiftGetCounts", ConstPreference.INIT_MAX_LIMITGIFT_TIME);

        //得到存储的英雄与英雄等级
        int[] _IdList = PlayerPrefsUtils.GetIntArray("User.HeroIDList");
        // With nothing saved, heroes 1 to 4 are owned.
        if (_IdList.Length <= 0)
        {
            for (ushort i = 1; i < 5; i++)
            {
                _OwnHeroIDList.Add(i);
            }
        }
        else
        {
            for (int i = 0; i < _IdList.Length; i++)
            {
                _OwnHeroIDList.Add((ushort)_IdList[i]);
            }
        }

        int[] _LvList = PlayerPrefsUtils.GetIntArray("User.HeroLvList");
        // With nothing saved, MAX_HERO_NUM zero levels are added. That count is independent of the
        // four default heroes above.
        if (_LvList.Length <= 0)
        {
            for (int i = 0; i < ConstPreference.MAX_HERO_NUM; i++)
            {
                _OwnHeroLvList.Add(0);
            }
        }
        else
        {
            for (int i = 0; i < _LvList.Length; i++)
            {
                _OwnHeroLvList.Add((ushort)_LvList[i]);
            }
        }

        //得到上场战斗的英雄
        int[] _HeroInUseList = PlayerPrefsUtils.GetIntArray("User.InUseHeroIDList");
        // With nothing saved, heroes 1 to 3 are in use, filling the three slots that AddHeroInUse
        // allows.
        if (_HeroInUseList.Length <= 0)
        {
            for (ushort i = 1; i < 4; i++)
            {
                _InUseHeroIDList.Add(i);
            }
        }
        else
        {
            for (int i = 0; i < _HeroInUseList.Length; i++)
            {
                _InUseHeroIDList.Add((ushort)_HeroInUseList[i]);
            }
        }

        for (int i = 0; i < _SceneLvList.Count; i++)
        {
            _SceneLvList[i].GetData();
        }
        for (int i = 0; i < _EquipList.Count; i++)
        {
            _EquipList[i].GetData();
        }
    }

    #endregion

    public int CurLevelAssess
    {
        set
        {
            _CurLevelAssess = value;
        }
        get
        {
            return _CurLevelAssess;
        }
    }

    public int GetSurpriseRewardTimes
    {
        set
        {
            _GetSurpriseRewardTimes = value;
        }
        get
        {
            return _GetSurpriseRewardTimes;
        }
    }

    public int LimitGiftGetCounts
    {
        set
        {
            _LimitGiftGetCounts = value;
        }
        get
        {
            return _LimitGiftGetCounts;
        }
    }

    public int CurMaxSceneLevelID
    {
        get
        {
            return _CurMaxSceneLevelID;
        }
        // Recomputes every stage's state from the new maximum through UpdateAllSceneLevelState.
        // Field writes elsewhere in this class do not do this.
        set
        {
            _CurMaxSceneLevelID = value;
            UpdateAllSceneLevelState(value);
        }
    }

    public int CurOutSceneLevel
    {
        get
        {
            return _CurOutSceneLevel;
        }
    }
    public int CurInnerSceneLevel
    {
        get
        {
            return _CurInnerScenelevel;
        }
    }

    public int CurSceneLevelID
    {
        get
        {
            return _CurSceneLevelID;
        }
        // Values of 10 or less only store the id; the outer and inner numbers keep their previous
        // values.
        set
        {
            _CurSceneLevelID = value;

            if (value > 10)
            {
                // Outer becomes the tens digit and inner the units digit, so 37 gives outer 3 and
                // inner 7.
                _CurOutSceneLevel = Mathf.FloorToInt(value * 0.1f) % 10; //value / 10
                _CurInnerScenelevel = value % 10;
                if (CurInnerSceneLevel > ConstPreference.MAX_SCENE_ROUND)
                {
                    // An inner number above MAX_SCENE_ROUND rolls the id over to the first stage
                    // of the next outer level by calling this setter again; outer 2 becomes 31.
                    // The outer call then continues with the rolled-over id.
                    CurSceneLevelID = (_CurOutSceneLevel + 1) * 10 + 1;
                }
            }

            // Moving past the recorded maximum raises it and opens only that one stage. The
            // CurMaxSceneLevelID setter, by contrast, recomputes all stage states.
            if (_CurSceneLevelID > _CurMaxSceneLevelID)
            {
                _CurMaxSceneLevelID = _CurSceneLevelID;
                UpdateSceneLevelStateById(_CurMaxSceneLevelID, RSceneLevelData.STATE.Open);
            }
        }
    }

    public int CurNewbieGuideID
    {
        get
        {
            return _CurNewbieGuideID;
        }
        set
        {
            _CurNewbieGuideID = value;
            // Ids above MAX_NEWBIEGUIDE_ID mark the guide as finished; any lower id, including the
            // initial -1, marks it as unfinished.
            if (value > ConstPreference.MAX_NEWBIEGUIDE_ID)
            {
                _IsNewGuideOver = true;
            }
            else
            {
                _IsNewGuideOver = false;
            }
        }
    }

    public bool IsNewGuideOver
    {
        set
        {
            _IsNewGuideOver = value;
        }
        get
        {
            return _IsNewGuideOver;
        }
    }

    /// <summary>
    /// 得到当前场景
    /// </summary>
    /// <returns></returns>
    public SceneLevel CurSceneLevel
    {
        // Searches linearly for the stage matching the current outer/inner pair and returns null
        // when none matches. UpdateFightResultData and Recv_NextSceneLevel use the result
        // directly, so the pair must name an existing stage.
        get
        {
            for (int i = 0; i < _SceneLvList.Count; i++)
            {
                if (_SceneLvList[i]._OutLevel == _CurOutSceneLevel
                    && _SceneLvList[i]._InnerLevel == _CurInnerScenelevel)
                {
                    return _SceneLvList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 是否领取了每日福利
    /// </summary>
    /// <returns></returns>
    public bool IsGetTodayReward
    {
        get
        {
            return _IsGetTodayReward;
        }
        set
        {
            // Clearing the flag also refreshes the daily reward form at _RewardIndex before the
            // value is stored.
            if (value == false)
            {
                Global.GUIMgr.UpdateDailyRewardForm(_RewardIndex);
            }
            _IsGetTodayReward = value;
        }
    }

    public int Gold
    {
        get
        {
            return _Gold;
        }
        // Every assignment refreshes the top-bar display, including the += and -= used by
        // DealMoney and the reward handlers.
        set
        {
            _Gold = value;
            Global.GUIMgr.UpdateAllTopShow();
        }
    }

    public int Diamond
    {
        get
        {
            return _Diamond;
        }
        set
        {
            _Diamond = value;
            Global.GUIMgr.UpdateAllTopShow();
        }
    }

    public int BoomNum
    {
        get
        {
            // Reports at most 9, so a stored 12 reads as 9. Code that adds bombs uses RealBoomNum
            // + n to keep the excess: with 12 stored, BoomNum = RealBoomNum + 5 stores 17, whereas
            // BoomNum + 5 would store 14.
            return _BoomNum > 9 ? 9 : _BoomNum;
        }
        set
        {
            // Zero and negative values store 0.
            if (value <= 0)
            {
                _BoomNum = 0;
            }
            else
            {
                _BoomNum = value;
            }
        }
    }

    public int RealBoomNum
    {
        get
        {
            return _BoomNum;
        }
    }

    /// <summary>
    /// 是否为历史新纪录
    /// </summary>
    public bool IsNewRecord
    {
        get
        {
            return _IsNewRecord;
        }
        set
        {
            _IsNewRecord = value;
        }
    }

    public float ScoreAddition
    {
        get
        {
            return _ScoreAddition;
        }
        set
        {
            _ScoreAddition = value;
        }
    }

    public float GoldAddition
    {
        get
        {
            return _GoldAddition;
        }
        set
        {
            _GoldAddition = value;
        }
    }

    /// <summary>
    /// 经过翻倍之后实际得到的变化了的分数
    /// </summary>
    public int FinalScore
    {
        get
        {
            // Floors the product, so 135 points with a 1.5 multiplier gives 202.
            return Mathf.FloorToInt(_CurScore * _ScoreAddition);
        }
    }

    /// <summary>
    /// 经过翻倍之后实际得到的变化了的金币得到
    /// </summary>
    public int FinalGold
    {
        get
        {
            return Mathf.FloorToInt(_CurFightGold * _GoldAddition);
        }
    }

    public int CurScore
    {
        get
        {
            return _CurScore;
        }
        set
        {
            // FinalScore uses the current _ScoreAddition, so the multiplier must be set before the
            // score for the record check to include it. Each assignment re-evaluates IsNewRecord:
            // assigning the same score again only ties the maximum it just set, so IsNewRecord
            // becomes false.
            _CurScore = value;
            if (FinalScore > _MaxScore)
            {
                _MaxScore = FinalScore;
                _IsNewRecord = true;
            }
            else
            {
                _IsNewRecord = false;
            }
            Global.GUIMgr.UpdateFightFormTopShow();
        }
    }

    public int CurFightGold
    {
        get
        {
            return _CurFightGold;
        }
        set
        {
            _CurFightGold = value;
            Global.GUIMgr.UpdateFightFormTopShow();
        }
    }

    public int MaxScore
    {
        get
        {
            return _MaxScore;
        }
        set
        {
            _MaxScore = value;
        }
    }

    public int KilledNum
    {
        get
        {
            return _KilledNum;
        }
        set
        {
            _KilledNum = value;
        }
    }

    public int[] KillLevelNums
    {
        get
        {
            return _KillLevelNums;
        }
        set
        {
            _KillLevelNums = value;
        }
    }

    public int KilledBossNum
    {
        get
        {
            return _KilledBossNum;
        }
        set
        {
            _KilledBossNum = value;
        }
    }

    public int PowerLvlAddition
    {
        get
        {
            return _PowerLvlAddition;
        }
        set
        {
            _PowerLvlAddition = value;
        }
    }


    /// <summary>
    /// 是否可以领取惊喜奖励
    /// </summary>
    /// <returns></returns>
    public bool IsCanShowGetSurpriseReward()
    {
        // The reward is not offered once it has been taken today, or after three times in total.
        if (_IsGetTodaySurpriseReward == true || _GetSurpriseRewardTimes >= 3)
        {
            return false;
        }
        return true;
    }

    #region Hero相关

    public bool IsHeroOwner(ushort pHeroID)
    {
        if (_OwnHeroIDList.Contains(pHeroID))
        {
            return true;
        }
        return false;
    }

    //返回true成功购买 powerLv英雄当前等级
    public bool AddOwnHero(ushort pHeroID,int powerLv)
    {
        // Appends the id and level together so the parallel lists stay aligned. A duplicate
        // returns false and changes neither list.
        if (!_OwnHeroIDList.Contains(pHeroID))
        {
            _OwnHeroIDList.Add(pHeroID);
            _OwnHeroLvList.Add((ushort)powerLv);
            return true;
        }
        else
        {
            Debug.Log("您已购买此英雄");
        }
        return false;
    }

    public void RemoveOwnHero(ushort pHeroID)
    {
        if (_OwnHeroIDList.Contains(pHeroID))
        {
            // Removes the same index from both lists; the level entry is removed only if that
            // index exists.
            int idx = GetHeroIdx(pHeroID);
            _OwnHeroIDList.RemoveAt(idx);
            if (idx < _OwnHeroLvList.Count)
            {
                _OwnHeroLvList.RemoveAt(idx);
            }
        }
    }

    //返回true 成功购买
    public bool AddOwnItem(ushort itemID)
    {
        // A duplicate item is not added again, and the method returns false.
        if (!_OwnItemIDList.Contains(itemID))
        {
            _OwnItemIDList.Add(itemID);
            return true;
        }
        else
        {
            // A repeat of item 2001, the id that UseBoomItem triggers, adds one bomb instead.
            if (itemID == 2001)
            {
                _BoomNum++;
            }
            Debug.Log("您已拥有此道具");
        }
        return false;
    }

    public void RemoveOwnItem(ushort itemID)
    {
        if(_OwnItemIDList.Contains(itemID))
            _OwnItemIDList.Remove(itemID);
    }

    public void UseOwnItem()
    {
        // Triggers the effect of every owned item except 2001 and removes it, leaving only 2001
        // entries. After a removal, i-- revisits the slot the next item shifted into.
        // RemoveOwnItem drops the first equal entry, which is this one, because every earlier
        // entry that is not 2001 has already been removed. For example, [2001, 2100, 2013]
        // triggers 2100 and 2013 and leaves [2001].
        for (int i = 0; i < _OwnItemIDList.Count; i++)
        {
            if (_OwnItemIDList[i] == 2001)
                //(炸弹)空格直接使用,其他只能选择
                continue;

            Global.EffectMgr.AddItemEffectByID(_OwnItemIDList[i]);
            RemoveOwnItem(_OwnItemIDList[i]);
            i--;
        }
    }

    public void UseBoomItem()
    {
        // With no bombs left, nothing is triggered and the count is only clamped to 0.
        if (_BoomNum <= 0)
        {
            _BoomNum = 0;
        }
        else
        {
            _UsedBoomNum++;
            _BoomNum--;
            Global.EffectMgr.AddItemEffectByID(2001);
        }
    }

    /// <summary>
    /// Returns -1 for a hero that is not owned.
    /// </summary>
    public int GetHeroIdx(ushort pHeroID)
    {
        for (int i = 0; i < _OwnHeroIDList.Count; i++)
        {
            if (pHeroID == _OwnHeroIDList[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 for a hero that is not owned, which is the same as an owned hero at level 0;
    /// IsHeroOwner tells the two cases apart.
    /// </summary>
    public int GetHeroLevel(ushort pHeroID)
    {
        for (int i = 0; i < _OwnHeroIDList.Count; i++)
        {
            if (pHeroID == _OwnHeroIDList[i])
            {
                return _OwnHeroLvList[i];
            }
        }
        return 0;
    }

    public int GetHeroInUseIdx(ushort pHeroID)
    {
        if (_InUseHeroIDList.Contains(pHeroID))
        {
            return _InUseHeroIDList.IndexOf(pHeroID);
        }
        return -1;
    }

    /// <summary>
    /// Returns true only when the hero was added. For a hero that is not owned, it opens a purchase
    /// confirmation whose confirm button runs OnPurchaseHero for m_curHero; the hero is not added
    /// to the in-use list even after that purchase.
    /// </summary>
    public bool AddHeroInUse(ushort pHeroID)
    {
        if (!_OwnHeroIDList.Contains(pHeroID))
        {
            Debug.Log("您尚未购买此英雄");
            m_curHero = Global.DataMgr.GetHeroDataByID(pHeroID);
            string str = string.Format("购买英雄将消耗金币{0},是否确认购买?", m_curHero._Cost);
            Global.ShowOkRoNoDialog(str, "确认", false, "确认", "取消", OnPurchaseHero);
        }
        else if (_InUseHeroIDList.Contains(pHeroID))
        {
            Debug.Log("此英雄已选中");
        }
        else
        {
            // Up to three heroes fit. When the list is full, index 0 is evicted, so [1, 2, 3] plus
            // 5 becomes [2, 3, 5].
            if (_InUseHeroIDList.Count < 3)
            {
                _InUseHeroIDList.Add(pHeroID);
                return true;
            }
            else
            {
                Debug.Log("英雄数已满,移除首位");
                RemoveHeroInUseByIdx(0);
                _InUseHeroIDList.Add(pHeroID);
                return true;
            }
        }
        return false;
    }

    public void RemoveHeroInUse(ushort pHeroID)
    {
        if (_InUseHeroIDList.Contains(pHeroID))
        {
            _InUseHeroIDList.Remove(pHeroID);
        }
    }

    public void RemoveHeroInUseByIdx(int idx)
    {
        // The GUI is notified first because it needs the id before removal; an idx outside the
        // list throws.
        Global.GUIMgr.UpdateRemoveHero(_InUseHeroIDList[idx]);
        _InUseHeroIDList.RemoveAt(idx);
    }

    //得到某个英雄的所有装备强化等级的表
    public List<Equipment> GetEquipListByHeroID(ushort heroID)
    {
        // Returns references to the table entries, so changes made through the result apply to
        // _EquipList.
        List<Equipment> retEquipList = new List<Equipment>();
        for (int i = 0; i < _EquipList.Count; i++)
        {
            if (_EquipList[i]._BelongHeroID == heroID)
            {
                retEquipList.Add(_EquipList[i]);
            }
        }

        return retEquipList;
    }

    public Equipment GetAllEquipAdditionalData(ushort heroID)
    {
        List<Equipment> equipList = GetEquipListByHeroID(heroID);
        if (equipList == null) return null;

        // Sums the four addition values across the hero's slots; a hero with no slots gets a fresh
        // Equipment with its default values.
        Equipment allEquipAdditionals = new Equipment();
        for (int i = 0; i < equipList.Count; i++)
        {
            allEquipAdditionals._CurAtkAddition += equipList[i]._CurAtkAddition;
            allEquipAdditionals._CurSpeedAddition += equipList[i]._CurSpeedAddition;
            allEquipAdditionals._CurHpAddition += equipList[i]._CurHpAddition;
            allEquipAdditionals._CurMagicAddition += equipList[i]._CurMagicAddition;
        }

        return allEquipAdditionals;
    }

    //得到某个英雄某项装备强化等级
    public Equipment GetEquipByHeroID(ushort heroID, int index)
    {
        // The last matching entry wins. With no match, it returns a new Equipment that is not in
        // _EquipList.
        Equipment retEquip = new Equipment();
        for (int i = 0; i < _EquipList.Count; i++)
        {
            if (_EquipList[i]._BelongHeroID == heroID && _EquipList[i]._EquidId == index)
            {
                retEquip = _EquipList[i];
            }
        }
        return retEquip;
    }

    public RLvUpData GetHeroLvUpDataByID(ushort heroID)
    {
        // Returns null at or above the maximum level; HeroLvChange and Recv_OnLvUp then stop.
        if (GetHeroLevel(heroID) >= ConstPreference.MAX_HERO_POWERLV)
        {
            return null;
        }

        return Global.DataMgr.GetHeroLvUpData(heroID, GetHeroLevel(heroID));
    }
    #endregion

    #region 英雄升级/购买
    /// <summary>
    /// Entry point for buying or upgrading a hero. For a hero that is not owned, an affordable
    /// price leads to a confirmation dialog and then OnPurchaseHero. For an owned hero, it checks
    /// the level cap, looks up the cost and checks funds before calling OnSendMsgHeroLvUp. No money
    /// is deducted here, because IsEnougyMoney only checks and shows a shortage dialog.
    /// </summary>
    public void HeroLvChange(ushort pHeroID)
    {
        m_curHero = Global.DataMgr.GetHeroDataByID(pHeroID);
        if (!_OwnHeroIDList.Contains(pHeroID))
        {
            Debug.Log("您尚未购买此英雄");
            if (IsEnougyMoney(m_curHero._PurchaseType, m_curHero._Cost))
            {
                string str = string.Format("购买英雄将消耗金币{0},是否确认购买?", m_curHero._Cost);
                Global.ShowOkRoNoDialog(str, "购买", false, "确认", "取消", OnPurchaseHero);
            }
        }
        else
        {
            int idx = GetHeroIdx(m_curHero._ID);
            if (_OwnHeroLvList[idx] >= ConstPreference.MAX_HERO_POWERLV)
            {
                Global.ShowOkDialog("无法升级，已达到最大等级", "确认", false, "确认");
                return;
            }

            RLvUpData lvData = GetHeroLvUpDataByID(pHeroID);
            if (lvData == null) return;

            if (IsEnougyMoney(lvData._MoneyType, lvData._Cost))
            {
                OnSendMsgHeroLvUp();

            }
        }

    }

    /// <summary>
    /// Offline, the handler receives the ActionData_ErrorCode status and shows the network error
    /// dialog.
    /// </summary>
    private void OnSendMsgHeroLvUp()
    {
        if (Global.NetworkMgr.IsConnectServer())
        {
            Global.NetworkMgr.Send_HeroLvUp(m_curHero._ID, Recv_OnLvUp);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_OnLvUp(ar);
        }
    }

    public void Recv_OnLvUp(ActionResult result)
    {
        // int.Parse throws if the reply lacks resultStatus or holds a non-numeric value.
        int status = int.Parse(result["resultStatus"]);
        if (status != (int)ErrorCodeType.OK)
        {
            // Failures split two ways: the offline status value shows the network error dialog,
            // and any other code shows the server's errorInfo text.
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
        }
        else
        {
            // The level is checked again against the current lists before the coroutine starts.
            if (GetHeroLevel(m_curHero._ID) >= ConstPreference.MAX_HERO_POWERLV)
            {
                Global.ShowOkRoNoDialog("无法升级，已达到最大等级", "购买", false, "确认");
                return;
            }

            RLvUpData lvData = GetHeroLvUpDataByID(m_curHero._ID);
            if (lvData == null) return;

            Debug.Log("升级英雄" + m_curHero._Name + "消耗" + lvData._MoneyType + ":" + lvData._Cost);
            // The deduction and the level change happen one frame later in DealHeroLvUp, while
            // effect 3123 is queued immediately.
            Main.Instance.StartCoroutine(DealHeroLvUp(lvData));

            Global.GUIMgr.AddEffect2UITop(3123, new Point(0, 120));
        }
    }

    /// <summary>
    /// In a Unity coroutine, yield return 1 waits one frame. DealMoney then checks funds again; if
    /// they are short, it shows the shortage dialog and the level is left unchanged.
    /// </summary>
    private IEnumerator DealHeroLvUp(RLvUpData lvData)
    {
        yield return 1;

        if (lvData != null && DealMoney(lvData._MoneyType, lvData._Cost) == true)
        {
            HeroLvUp();
        }
    }

    private void HeroLvUp()
    {
        int idx = GetHeroIdx(m_curHero._ID);

        // Clamps at the maximum instead of incrementing, so a hero already at MAX_HERO_POWERLV
        // stays there.
        if (_OwnHeroLvList[idx] >= ConstPreference.MAX_HERO_POWERLV)
        {
            _OwnHeroLvList[idx] = ConstPreference.MAX_HERO_POWERLV;
        }
        else
        {
            _OwnHeroLvList[idx] += 1;
        }

        //更新界面显示
        Global.GUIMgr.UpdateBuyOrLvUpHero(m_curHero._ID);
    }

    /// <summary>
    /// Acts on m_curHero, which AddHeroInUse or HeroLvChange set before opening the dialog.
    /// </summary>
    private void OnPurchaseHero()
    {
        if (Global.NetworkMgr.IsConnectServer())
        {
            Global.NetworkMgr.Send_HeroPurchase(m_curHero._ID, Recv_OnHeroPurchase);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_OnHeroPurchase(ar);
        }

    }

    public void Recv_OnHeroPurchase(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        // Success here is status 0 itself.
        if (status != 0)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        Main.Instance.StartCoroutine(DealPurchaseHero());
    }

    /// <summary>
    /// Deducts the hero's price one frame after the reply; a newly bought hero starts at level 0.
    /// </summary>
    private IEnumerator DealPurchaseHero()
    {
        yield return 1;
        Debug.Log("购买英雄" + m_curHero._Name + "消耗" + m_curHero._PurchaseType + ":" + m_curHero._Cost);

        if (DealMoney(m_curHero._PurchaseType, m_curHero._Cost) == true)
        {
            AddOwnHero(m_curHero._ID, 0);

            //更新界面显示
            Global.GUIMgr.UpdateBuyOrLvUpHero(m_curHero._ID);
        }
    }
    #endregion

    #region 装备强化
    /// <summary>
    /// Captures the target equipment and its next-level cost in fields before sending, because
    /// Recv_OnEquipLvUp and DealEquipLvUp take no parameters. It returns silently when no cost data
    /// exists for the current level.
    /// </summary>
    public void OnStrenghEquip(ushort heroId, int index)
    {
        curEquip = GetEquipByHeroID(heroId, index);
        RLvUpData curEquipData = Global.DataMgr.GetEquipLvUpData(heroId, index, curEquip._Level);
        if (curEquipData == null) return;
        curEquipCostType = curEquipData._MoneyType;
        curEquipCost = curEquipData._Cost;

        if (IsEnougyMoney(curEquipCostType, curEquipCost) == true)
        {

            if (Global.NetworkMgr.IsConnectServer())
            {
                Global.NetworkMgr.Send_EquipLvUp(heroId, index, Recv_OnEquipLvUp);
            }
            else
            {
                ActionResult ar = new ActionResult();
                ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
                Recv_OnEquipLvUp(ar);
            }
        }
    }

    public void Recv_OnEquipLvUp(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != (int)ErrorCodeType.OK)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        Main.Instance.StartCoroutine(DealEquipLvUp());
        Global.GUIMgr.AddEffect2UITop(3123, new Point(0, 120));
    }

    /// <summary>
    /// LvUp runs on the table entry that curEquip references (when GetEquipByHeroID found one), so
    /// the following UI refreshes read the new level.
    /// </summary>
    private IEnumerator DealEquipLvUp()
    {
        yield return 1;
        if (DealMoney(curEquipCostType, curEquipCost) == true)
        {
            curEquip.LvUp();

            //更新界面显示
            Global.GUIMgr.UpdateStrenghForm(curEquip._BelongHeroID);
            Global.GUIMgr.UpdateBuyOrLvUpHero(curEquip._BelongHeroID);
        }
    }
    #endregion

    #region 道具购买

    /// <summary>
    /// Position 1 picks a random id from 2100 to 2105, because Random.Range with ints excludes the
    /// upper bound. Positions 2 to 4 map to 2001, 2004 and 2013; any other position indexes outside
    /// _SaleItemList and throws.
    /// </summary>
    public void OnPurchaseItem(int index)
    {
        ushort itemID = 0;
        if (index == 1)
        {
            //为今日推荐添加随机药水
            itemID = (ushort)Random.Range(2100, 2106);
        }
        else
        {
            itemID = _SaleItemList[index - 2];
        }

        if (Global.NetworkMgr.IsConnectServer())
        {
            Global.NetworkMgr.Send_ItemPurchase(itemID, Recv_OnItemPurchase);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_OnItemPurchase(ar);
        }
    }

    public void Recv_OnItemPurchase(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != 0)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        // The item id comes from the reply's index field, not from the id chosen locally.
        ushort itemID = ushort.Parse(result["index"]);
        Main.Instance.StartCoroutine(DealPurchaseItem(itemID));
    }

    private IEnumerator DealPurchaseItem(ushort id)
    {
        yield return 1;

        RItemData ItemData = Global.DataMgr.GetItemDataById(id);
        int tempCost = ItemData._GoldCost;
        Debug.Log("购买道具" + ItemData._Name + "消耗:gold-" + tempCost + ":diamond-" + ItemData._DiamondCost + ":RMB-" + ItemData._RMBCost);
        // Gold is tried first. If the gold cost is positive and payment fails (showing a dialog),
        // diamonds are tried when the diamond cost is positive. An item with both costs 0 is not
        // added. The item form is refreshed in every case.
        if ((tempCost > 0 && DealMoney(0, tempCost) == true) || (ItemData._DiamondCost > 0 && DealMoney(1, ItemData._DiamondCost) == true))
        {
            AddOwnItem(ItemData._ID);
        }

        //更新界面显示
        Global.GUIMgr.UpdateItemFormStateShow();
    }

    /// <summary>
    /// Only checks funds and deducts nothing. Type 0 means gold and type 1 means diamonds. A
    /// shortage opens a dialog whose confirm goes to the matching pay form and whose cancel runs
    /// CancelCallback; any other type returns false with no dialog.
    /// </summary>
    public bool IsEnougyMoney(int MoneyType, int CostMoney, Tips_ComfirmForm.FunctionCallback CancelCallback = null)
    {
        bool Result = false;
        if (MoneyType == 0)
        {
            if (Gold < CostMoney)
            {
                Global.ShowOkRoNoDialog("您的金币不足,是否前往兑换?", "确认", false, "确认", "取消", OnGoGoldShop, CancelCallback);
                Result = false;
            }
            else
            {
                Result = true;
            }
        }
        else if (MoneyType == 1)
        {
            if (Diamond < CostMoney)
            {
                Global.ShowOkRoNoDialog("您的钻石不足,是否前往兑换?", "确认", false, "确认", "取消", OnGoDiamondShop, CancelCallback);
                Result = false;
            }
            else
            {
                Result = true;
            }
        }
        return Result;
    }

    /// <summary>
    /// Deducts through the Gold and Diamond properties, so the top bar refreshes. Type 2 succeeds
    /// without deducting anything; any type other than 0, 1 or 2 fails with no dialog.
    /// </summary>
    public bool DealMoney(int MoneyType, int CostMoney)
    {
        bool Result = false;
        if (MoneyType == 0)
        {
            if (Gold < CostMoney)
            {
                Global.ShowOkRoNoDialog("您的金币不足,是否前往兑换?", "确认", false, "确认", "取消", OnGoGoldShop);
                Result = false;
            }
            else
            {
                Gold -= CostMoney;
                Result = true;
            }
        }
        else if (MoneyType == 1)
        {
            if (Diamond < CostMoney)
            {
                Global.ShowOkRoNoDialog("您的钻石不足,是否前往兑换?", "确认", false, "确认", "取消", OnGoDiamondShop);
                Result = false;
            }
            else
            {
                Diamond -= CostMoney;
                Result = true;
            }
        }
        else if (MoneyType == 2)
        {
            Result = true;
        }
        return Result;
    }

    /// <summary>
    /// Confirm actions of the shortage dialogs; they open the pay form with 2 for gold and 3 for
    /// diamonds.
    /// </summary>
    public void OnGoGoldShop()
    {
        Global.GUIMgr.UpdatePayForm(2);
    }

    public void OnGoDiamondShop()
    {
        Global.GUIMgr.UpdatePayForm(3);
    }
    #endregion

    #region 场景关卡相关

    /// <summary>
    /// Returns the stages of one outer level in table order, which is ascending inner order because
    /// InitData built them that way.
    /// </summary>
    public List<SceneLevel> GetSceneLevelListByBigId(int outLevel)
    {
        List<SceneLevel> retSceneLvList = new List<SceneLevel>();

        for (int i = 0; i < _SceneLvList.Count; i++)
        {
            if (_SceneLvList[i]._OutLevel == outLevel)
            {
                retSceneLvList.Add(_SceneLvList[i]);
            }
        }

        return retSceneLvList;
    }

    /// <summary>
    /// 改变当前选择的关卡
    /// </summary>
    public void ChangeCurSelectSceneLevel(int Id)
    {
        // Ids above the current maximum are ignored, so a stage beyond the maximum cannot be
        // selected.
        if (Id <= CurMaxSceneLevelID)
        {
            CurSceneLevelID = Id;
        }
    }
    #endregion

    #region 战斗结束
    /// <summary>
    /// Fight type 0 reports the stage result, stage id, raw score and gold, kills and monster
    /// count. Any other type reports the multiplied FinalScore, raises the local maximum and
    /// submits a rank update. Both report the bombs used and FinalGold; the reply goes to
    /// Recv_NextSceneLevel, which credits the gold.
    /// </summary>
    public void UpdateFightResultData(byte fightType = 0, bool isPassLevel = false)
    {
        GameServer.Pack.ReqFightResultPack pack = new GameServer.Pack.ReqFightResultPack();
        pack._FightType = fightType;
        if (fightType == 0)
        {
            pack._FightResult = (byte)(isPassLevel ? 1 : 0);
            pack._CurScene_LevelID = CurSceneLevel._ID;
            pack._CurScene_FightGold = _CurFightGold;
            pack._CurScene_Score = CurScore;
            pack._CurScene_KilledNum = _KilledNum;
            pack._CurScene_MaxMonsterNum = Global.CharacterMgr.CurSceneMaxMonsterNum;
        }
        else
        {
            pack._CurScene_Score = FinalScore;
            pack._CurScene_KilledNum = _KilledNum;
            if (FinalScore >= _MaxScore)
            {
                _MaxScore = FinalScore;
            }

            if (Global.NetworkMgr.IsConnectServer())
            {
                Global.NetworkMgr.Send_UpdateRank(_UserName, FinalScore, null);
            }
        }
        pack._BoomUsedNum = _UsedBoomNum;
        pack._GetGold = FinalGold;
        if (Global.NetworkMgr.IsConnectServer())
        {
            Global.NetworkMgr.Send_FightResult(pack, Recv_NextSceneLevel);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_NextSceneLevel(ar);
        }
    }

    public void Recv_NextSceneLevel(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != (int)ErrorCodeType.OK)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
        }
        else
        {
            // The fight type and result are read back from the reply, not from local values. Gold
            // is credited for both fight types before they diverge.
            bool isScoreFight = byte.Parse(result["fightType"]) == 1 ? true : false;
            bool fightResult = byte.Parse(result["fightResult"]) == 1 ? true : false;

            //增加所获得的金币
            Gold += FinalGold;

            // Results are stored before the stage advances, because CurSceneLevel re-resolves from
            // the outer/inner pair once CurSceneLevelID changes.
            if (!isScoreFight)
            {
                //保存当前关卡的成绩
                CurSceneLevel._CurFightGold = _CurFightGold;
                CurSceneLevel.CurScore = FinalScore;
                CurSceneLevel._KilledNum = _KilledNum;

                // On a win, the stage is marked 2, the value UpdateAllSceneLevelState uses for
                // stages below the maximum. Stars come from kills divided by the scene's monster
                // count: 18 of 20 gives 0.9. This is float division, so kills with a zero count
                // give infinity and 3 stars, while 0/0 gives NaN and 0 stars.
                if (fightResult == true)
                {
                    //第一次通关成功 ,将当前场景的状态设置为过关状态,场景标签数量无需改变
                    if (CurSceneLevel._State != 2)
                    {
                        CurSceneLevel._State = 2;
                    }

                    //计算杀敌评级
                    int assess = CountAssess((float)_KilledNum / Global.CharacterMgr.CurSceneMaxMonsterNum);
                    Debug.Log(_KilledNum + "----/----" + Global.CharacterMgr.CurSceneMaxMonsterNum);
                    CurSceneLevel.LevelAssess = assess;
                    CurLevelAssess = CurSceneLevel.LevelAssess;

                    //更改记录通关数据最大值
                    if (_CurInnerScenelevel >= ConstPreference.Max_InnerSceneLevel)
                    {
                        // On the final stage, the current stage stays and the fight result form
                        // opens.
                        if (_CurOutSceneLevel >= ConstPreference.Max_OutSceneLevel)
                        {
                            Global.GUIMgr.OpenFightResult(fightResult);
                            return;
                        }
                        else
                        {
                            // After the last inner stage of an outer level that is not the final
                            // one, play moves to inner 1 of the next outer level. With five inner
                            // stages, 15 becomes 21, and the setter raises the maximum and opens
                            // that stage.
                            _CurOutSceneLevel++;
                            _CurInnerScenelevel = 1;
                            CurSceneLevelID = _CurOutSceneLevel * 10 + _CurInnerScenelevel;
                        }
                    }
                    else
                    {
                        // Otherwise play moves to the next inner stage, so 13 becomes 14.
                        CurSceneLevelID += 1;
                    }

                    //将下一关设置为进行状态
                    if (CurSceneLevel._State != 2)
                    {
                        // CurSceneLevel now refers to the next stage, which is opened unless
                        // already cleared, so replaying an earlier stage keeps a later cleared
                        // stage cleared.
                        CurSceneLevel._State = RSceneLevelData.STATE.Open;
                    }
                }
                else
                {
                    // A loss leaves the current stage selected and resets the star rating to 0.
                    CurLevelAssess = 0;
                }
                Global.GUIMgr.OpenFightResult(fightResult);
            }
            else
            {
                // Score fights skip all stage bookkeeping and open the result form.
                Global.GUIMgr.OpenResultForm();
            }
        }
    }

    /// <summary>
    /// Gives 0 to 3 stars against threshold S = Star_AssessLevel: at least S gives 1, S + 0.1 gives
    /// 2, and S + 0.2 gives 3. Each test overwrites the previous one, so with S = 0.5 a ratio of
    /// 0.65 passes the first two tests and fails the third, giving 2. The middle test compares in
    /// decimal, while the others add in float.
    /// </summary>
    private int CountAssess(float percent)
    {
        int assess = 0;
        assess = (percent >= ConstPreference.Star_AssessLevel) ? 1 : assess;
        assess = ((decimal)percent >= (decimal)ConstPreference.Star_AssessLevel + 0.1m) ? 2 : assess;
        assess = (percent >= ConstPreference.Star_AssessLevel + 0.2f) ? 3 : assess;
        return assess;
    }
    #endregion

    #region 私有函数

    /// <summary>
    /// Compares encoded ids numerically, so ordering follows outer, then inner. With a maximum of
    /// 23, ids below 23 get 2, stage 23 is Open and every higher stage is Lock.
    /// </summary>
    private void UpdateAllSceneLevelState(int curMaxSceneId)
    {
        for (int i = 0; i < _SceneLvList.Count; i++)
        {
            if (curMaxSceneId > _SceneLvList[i]._ID)
            {
                _SceneLvList[i]._State = 2;
            }
            else if (curMaxSceneId == _SceneLvList[i]._ID)
            {
                _SceneLvList[i]._State = RSceneLevelData.STATE.Open;
            }
            else
            {
                _SceneLvList[i]._State = RSceneLevelData.STATE.Lock;
            }
        }
    }

    /// <summary>
    /// Sets the state of every entry with that id; an id that matches nothing changes nothing.
    /// </summary>
    private void UpdateSceneLevelStateById(int id, int state)
    {
        for (int i = 0; i < _SceneLvList.Count; i++)
        {
            if (_SceneLvList[i]._ID == id)
            {
                _SceneLvList[i]._State = state;
            }
        }
    }

    #endregion

    #region Rank

    public void Send_GetRankingList()
    {
        if (Global.NetworkMgr.IsConnectServer())
        {
            // Sends 1 and 20 with the request; Recv_GetRankList decodes an RspRankingPack from the
            // reply and passes it to the ranking form.
            Global.NetworkMgr.Send_GetRanking(1, 20, Recv_GetRankList);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_GetRankList(ar);
        }
    }

    public void Recv_GetRankList(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != (int)ErrorCodeType.OK)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        Global.GUIMgr.UpdateRankingForm(NetworkManager.ReadPack<GameServer.Pack.RspRankingPack>(result));
    }
    #endregion

    #region Notice

    public void Send_GetNoticeList()
    {
        if (Global.NetworkMgr.IsConnectServer())
        {
            // Sends 1 and 6 with the request; Recv_GetNoticeList decodes an RspNoticePack from the
            // reply and passes it to the mail form.
            Global.NetworkMgr.Send_GetNoticeList(1, 6, Recv_GetNoticeList);
        }
        else
        {
            ActionResult ar = new ActionResult();
            ar["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Recv_GetNoticeList(ar);
        }
    }

    public void Recv_GetNoticeList(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != (int)ErrorCodeType.OK)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }
        Global.GUIMgr.UpdateMailForm(NetworkManager.ReadPack<GameServer.Pack.RspNoticePack>(result));
    }
    #endregion

    #region shop
    public void Recv_OnShopPerchase(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != 0)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }

        // The shop type is read from the reply's userId field, and the position within that shop
        // from its index field.
        int shopType = int.Parse(result["userId"]); //购买类型
        int index = int.Parse(result["index"]);   //物品ID

        if (shopType == 1)
        {
            //钻石金币购买
            if (index < 0 || index >= ConstPreference.SHOP_CostDiamonds.Length || index >= ConstPreference.SHOP_GetGolds.Length)
            {
                return;
            }
            int costDiamond = ConstPreference.SHOP_CostDiamonds[index];
            int giftGold = ConstPreference.SHOP_GetGolds[index];
            if (DealMoney(1, costDiamond))
            {
                Gold += giftGold;
            }
        }
        else if (shopType == 2)
        {
            //钻石充值,人民币购买
            if (index < 0 || index >= ConstPreference.SHOP_CostRMBs.Length || index >= ConstPreference.SHOP_GetDiamonds.Length)
            {
                return;
            }
            int costRmb = ConstPreference.SHOP_CostRMBs[index];
            int giftDiamond = ConstPreference.SHOP_GetDiamonds[index];
            // DealMoney with type 2 always succeeds without a deduction, so the diamonds are
            // credited outright.
            if (DealMoney(2, costRmb))
            {
                Diamond += giftDiamond;
            }
        }
        else if (shopType == 3)
        {
            // Type 3 credits diamonds with no cost; any other shop type changes nothing.
            if (index < 0 || index >= ConstPreference.SHOP_GetFreeDiamonds.Length)
            {
                return;
            }
            int giftDiamond = ConstPreference.SHOP_GetFreeDiamonds[index];
            Diamond += giftDiamond;
        }
    }

    /// <summary>
    /// Credits a gift chosen by the reply's index. Bomb additions build on RealBoomNum so the
    /// stored count is not capped at 9, and an unknown index credits nothing.
    /// </summary>
    public void Recv_OnGiftGet(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        if (status != 0)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            else
            {
                Global.ShowOkRoNoDialog(result["errorInfo"], "服务器提示", false, "确认");
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }

        int index = int.Parse(result["index"]);

        switch (index)
        {
            // Only gift 0 counts toward the surprise limit and marks today's surprise reward as
            // taken, after which IsCanShowGetSurpriseReward returns false.
            case 0:
                //精彩礼包
                Gold += 10000;
                Diamond += 20;
                BoomNum = RealBoomNum + 5;
                GetSurpriseRewardTimes++;
                _IsGetTodaySurpriseReward = true;
                break;
            case 1:
                //保险礼包
                Gold += 30000;
                Diamond += 50;
                BoomNum = RealBoomNum + 3;
                break;
            case 2:
                //金币礼包
                Gold += 60000;
                break;
            case 3:
                //钻石礼包
                Diamond += 350;
                break;
            case 4:
                //炸弹礼包
                BoomNum = RealBoomNum + 10;
                break;
            case 5:
                //全套礼包
                Gold += 30000;
                Diamond += 200;
                BoomNum = RealBoomNum + 10;
                break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                // Indices 6 to 11 map to SHOP_GetDiamonds[0] through [5]; an index past the
                // array's length credits nothing.
                if (index - 6 < ConstPreference.SHOP_GetDiamonds.Length)
                {
                    Diamond += ConstPreference.SHOP_GetDiamonds[index - 6];
                }
                break;
            case 12:
                // Credits whatever FightRewardGold AndroidPurchaseManager holds when the reply
                // arrives.
                Gold += AndroidPurchaseManager.Instance.FightRewardGold;
                break;
            default:
                break;
        }
    }
    #endregion
}
