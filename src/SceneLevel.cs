/*
 * Tracks one dungeon stage's progress: gold, kills, unlock state, score and assessment, plus
 * in-memory bests. State is filled from PlayerPrefs (GetData) or a server pack (GetFromData), and
 * SaveData writes it back to PlayerPrefs. Score and assessment go through property setters, so the
 * in-memory best values rise whenever a higher value is loaded or set. Both load paths then apply
 * the same overrides to the state.
 */
using UnityEngine;
using GameServer.Pack;

//副本场景关卡，下层信息
public class SceneLevel
{
    public int _ID;
    public int _OutLevel;       //出关
    public int _InnerLevel;     //入关
    private int _CurScore;
    public int _MaxScore;       //达成的历史最高分数
    public int _CurFightGold;   //获得的金币
    public int _KilledNum;      //消灭敌人数
    public int _State;          //0：未开启；1：开启；2：通过      
    public int _LevelAssess;    //当前得分
    public int _MaxLevelAssess; //历史最高得分

    public SceneLevel()
    {

    }

    public SceneLevel(int outLevel,int innerLevel)
    {
        _OutLevel = outLevel;
        _InnerLevel = innerLevel;
        // For example, stage 1-1 gives 11, the id that the load methods treat specially.
        _ID = outLevel * 10 + innerLevel;                   
    }

    public int CurScore
    {
        get { return _CurScore; }
        set 
        {
            _CurScore = value;
            // The best score is only ever raised here, never lowered; a lower current score leaves
            // it unchanged.
            if (_CurScore > _MaxScore)
            {
                _MaxScore = _CurScore;
            }
        }
    }

    public int LevelAssess
    {
        get { return _LevelAssess; }
        set
        {
            _LevelAssess = value;
            if (_LevelAssess > _MaxLevelAssess)
            {
                _MaxLevelAssess = _LevelAssess;
            }
        }
    }

    public void GetData()
    {
        _CurFightGold = PlayerPrefs.GetInt(string.Format("SceneLv{0}-{1}.CurFightGold", _OutLevel, _InnerLevel));
        _KilledNum = PlayerPrefs.GetInt(string.Format("SceneLv{0}-{1}.KilledNum", _OutLevel, _InnerLevel));
        _State = PlayerPrefs.GetInt(string.Format("SceneLv{0}-{1}.State", _OutLevel, _InnerLevel));
        // Assigned through the properties rather than the fields so the best values update on
        // load.
        CurScore = PlayerPrefs.GetInt(string.Format("SceneLv{0}-{1}.CurScore", _OutLevel, _InnerLevel));
        LevelAssess = PlayerPrefs.GetInt(string.Format("SceneLv{0}-{1}.LevelAssess", _OutLevel, _InnerLevel));
        // Stage 11 is never left below Open, even with no saved or sent data, where the state is
        // 0.
        if (_ID == 11 && _State < RSceneLevelData.STATE.Open)
            _State = RSceneLevelData.STATE.Open;

        // When this constant equals 48, every stage loads as state 2 regardless of stored data.
        if (ConstPreference.INIT_MAX_SCENELV == 48)
            _State = 2;
    }

    public void SaveData()
    {
        // Only these five values are written; the best score and the best assessment are not
        // saved.
        PlayerPrefs.SetInt(string.Format("SceneLv{0}-{1}.CurFightGold", _OutLevel, _InnerLevel), _CurFightGold);
        PlayerPrefs.SetInt(string.Format("SceneLv{0}-{1}.KilledNum", _OutLevel, _InnerLevel), _KilledNum);
        PlayerPrefs.SetInt(string.Format("SceneLv{0}-{1}.State", _OutLevel, _InnerLevel), _State);
        PlayerPrefs.SetInt(string.Format("SceneLv{0}-{1}.CurScore", _OutLevel, _InnerLevel), _CurScore);
        PlayerPrefs.SetInt(string.Format("SceneLv{0}-{1}.LevelAssess", _OutLevel, _InnerLevel), _LevelAssess);
    }

    //Get Data From SERVER 
    public void GetFromData(RspSceneLevelPack data)
    {
        _CurFightGold = data._CurFightGold;
        _KilledNum = data._KilledNum;
        _State = data._State;
        // Mirrors GetData, including its two overrides, so both load paths give stage 11 and the
        // constant check the same result.
        CurScore = data._CurScore;
        LevelAssess = data._LevelAssess;
        if (_ID == 11 && _State < RSceneLevelData.STATE.Open)
            _State = RSceneLevelData.STATE.Open;

        if (ConstPreference.INIT_MAX_SCENELV == 48)
            _State = 2;
    }
}
