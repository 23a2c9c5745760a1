/*
 * Holds one hero's equipment slot: its level and the stat bonuses and upgrade cost for that level.
 * The level is loaded from PlayerPrefs (GetData) or a server pack (GetFromData), or raised by
 * LvUp. Each of these then refreshes the bonuses from the level-up table. Bonuses carry over
 * between refreshes on the same object, so the order of level changes matters.
 */
using UnityEngine;
using GameServer.Pack;

//对应装备数据表的各条记录
public class Equipment
{
    public ushort _BelongHeroID;
    public int _EquidId;
    public int _ID;                   //装备ID

    public string _Name;              //装备名称
    public int _Level;                //装备等级
    public int _CurMoneyType;         //升级需要的货币类型 
    public int _CurCost;              //升级需要的货币数量

    public int _CurAtkAddition;
    public int _CurSpeedAddition;
    public int _CurMagicAddition;
    public int _CurHpAddition;
    private string _Introduction;      //装备介绍

    public Equipment()
    {

    }

    public Equipment(ushort heroId, int equipId)
    {
        _BelongHeroID = heroId;
        _EquidId = equipId;
        // Combined key, e.g. hero 3, equip 2 gives 32; both ids are 1-based, since the name table
        // is indexed with id minus one.
        _ID = heroId * 10 + equipId;

        _Name = ConstString.EQUIP_NAME_LIST[heroId-1,equipId-1];
    }

    public string Introduction
    {
        get
        {
            // Rebuilt on each read from the positive attack, speed and HP bonuses only, e.g.
            // attack 5 and HP 10 give "攻击 +5,血量 +10"; the result is empty if none is positive.
            _Introduction = string.Empty;
            if (_CurAtkAddition > 0)
                _Introduction += string.Format("攻击 +{0},", _CurAtkAddition);
            if (_CurSpeedAddition > 0)
                _Introduction += string.Format("攻速 +{0},", _CurSpeedAddition);
            if (_CurHpAddition > 0)
                _Introduction += string.Format("血量 +{0},", _CurHpAddition);
            if (_Introduction.EndsWith(","))
                _Introduction = _Introduction.Substring(0, _Introduction.Length - 1);
            return _Introduction;
        }
    }

    public void LvUp()
    {
        _Level++;
        // LvUp only changes memory; SaveData must be called separately to persist the new level.
        UpdateData();
        _Introduction = Introduction;
    }

    public void GetData()
    {
        // Key looks like "Equipment3-2.Level"; an absent key reads as 0.
        _Level = PlayerPrefs.GetInt(string.Format("Equipment{0}-{1}.Level", _BelongHeroID, _EquidId));
        UpdateData();
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt(string.Format("Equipment{0}-{1}.Level", _BelongHeroID, _EquidId), _Level);
    }

    private void UpdateData()
    {
        if (_Level > -1) //默认为第一级
        {
            RLvUpData lvUpData = Global.DataMgr.GetEquipLvUpData(_BelongHeroID, _EquidId, _Level);
            // A zero in the table row keeps the bonus already held, so a level whose row lists
            // only some stats inherits the rest from earlier refreshes. The money type is always
            // taken from the row.
            _CurAtkAddition = lvUpData._AdditionAtk == 0 ? _CurAtkAddition : lvUpData._AdditionAtk;
            _CurSpeedAddition = lvUpData._AdditionSpeed == 0 ? _CurSpeedAddition : lvUpData._AdditionSpeed;
            _CurMagicAddition = lvUpData._AdditionMagic == 0 ? _CurMagicAddition : lvUpData._AdditionMagic;
            _CurHpAddition = lvUpData._AdditionHP == 0 ? _CurHpAddition : lvUpData._AdditionHP;
            _CurMoneyType = lvUpData._MoneyType;
            _CurCost = lvUpData._Cost == 0 ? _CurCost : lvUpData._Cost;
        }
    }


    public void GetFromData(RspEquipmentPack data)
    {
       
        _Level = data._Level;

        UpdateData();
    
    }
}
