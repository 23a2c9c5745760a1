using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Loads the data tables (Resources/Data/*.txt) and holds the player's data and settings.
/// A table is tab-separated: the first line names the fields of its row class without the
/// leading underscore, array values are joined by '|'.
/// </summary>
public class DataManager
{
    private static DataManager m_Instance;

    private RUserData m_UserData;
    private RSettingData m_SettingData;

    private ArrayList m_HeroDataList = new ArrayList();
    private List<RLvUpData> m_HeroLvUpList = new List<RLvUpData>();
    private List<RLvUpData> m_EquipLvUpList = new List<RLvUpData>();
    private List<RItemData> m_ItemList = new List<RItemData>();
    private List<RMonsterData> m_MonsterList = new List<RMonsterData>();
    private List<RBulletData> m_BulletList = new List<RBulletData>();
    private List<RBulletEmitterData> m_BulletEmitterList = new List<RBulletEmitterData>();
    private List<RMonsterEmitterData> m_MonsterEmitterList = new List<RMonsterEmitterData>();
    private List<RDropData> m_DropList = new List<RDropData>();
    private ArrayList m_SceneLevelDataList = new ArrayList();
    private List<RPlotData> m_PlotList = new List<RPlotData>();
    private List<RRewardData> m_RewardList = new List<RRewardData>();

    private DataManager()
    {
    }

    public static DataManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new DataManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Loads every table, then the settings and the user data, which read the tables.
    /// </summary>
    public IEnumerator Init()
    {
        m_HeroDataList = new ArrayList(LoadTable<RHeroData>("Hero"));
        m_HeroLvUpList = LoadTable<RLvUpData>("HeroLvUp");
        m_EquipLvUpList = LoadTable<RLvUpData>("EquipLvUp");
        m_ItemList = LoadTable<RItemData>("Item");
        m_MonsterList = LoadTable<RMonsterData>("Monster");
        m_BulletList = LoadTable<RBulletData>("Bullet");
        m_BulletEmitterList = LoadTable<RBulletEmitterData>("BulletEmitter");
        m_MonsterEmitterList = LoadTable<RMonsterEmitterData>("MonsterEmitter");
        m_DropList = LoadTable<RDropData>("Drop");
        m_SceneLevelDataList = new ArrayList(LoadTable<RSceneLevelData>("SceneLevel"));
        m_PlotList = LoadTable<RPlotData>("Plot");
        m_RewardList = LoadTable<RRewardData>("Reward");

        m_SettingData = LoadSettingData();
        m_UserData = new RUserData();
        Global.DataLoadFinished = true;
        // Everything is ready before the first yield, so the components starting in the same
        // frame as Main already find the user data.
        yield return null;
    }

    #region 表格读取
    private List<T> LoadTable<T>(string tableName) where T : new()
    {
        List<T> rows = new List<T>();
        TextAsset asset = Resources.Load("Data/" + tableName, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Data table not found: " + tableName);
            return rows;
        }

        string[] lines = asset.text.Split('\n');
        string[] names = lines[0].TrimEnd('\r').Split('\t');
        // A column fills the field named with a leading underscore, or else the field of its own name.
        FieldInfo[] fields = new FieldInfo[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            fields[i] = typeof(T).GetField("_" + names[i]);
            if (fields[i] == null)
            {
                fields[i] = typeof(T).GetField(names[i]);
            }
        }

        for (int l = 1; l < lines.Length; l++)
        {
            string line = lines[l].TrimEnd('\r');
            if (line.Length == 0)
            {
                continue;
            }
            string[] cells = line.Split('\t');
            T row = new T();
            for (int i = 0; i < fields.Length && i < cells.Length; i++)
            {
                if (fields[i] != null)
                {
                    fields[i].SetValue(row, ParseValue(fields[i].FieldType, cells[i]));
                }
            }
            rows.Add(row);
        }
        return rows;
    }

    private static object ParseValue(Type type, string text)
    {
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            string[] parts = text.Length == 0 ? new string[0] : text.Split('|');
            Array array = Array.CreateInstance(elementType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(ParseValue(elementType, parts[i]), i);
            }
            return array;
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(bool))
        {
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (text.Length == 0)
        {
            return Activator.CreateInstance(type);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
    #endregion

    #region 玩家数据与设置
    public RUserData UserData
    {
        get { return m_UserData; }
    }

    public RSettingData SettingData
    {
        get { return m_SettingData; }
    }

    /// <summary>
    /// The setting table's row gives the defaults; values saved by SetPlayerPrefs override them.
    /// </summary>
    private RSettingData LoadSettingData()
    {
        List<RSettingData> rows = LoadTable<RSettingData>("Setting");
        RSettingData data = rows.Count > 0 ? rows[0] : new RSettingData();
        data.IsOpenBGM = PlayerPrefs.GetInt("Setting.IsOpenBGM", data.IsOpenBGM);
        data.IsPlotClose = PlayerPrefs.GetInt("Setting.IsPlotClose", data.IsPlotClose);
        // The volume is kept in percent.
        data.Volume = PlayerPrefs.GetInt("Setting.Volume", Mathf.RoundToInt(data.Volume * 100)) * 0.01f;
        return data;
    }

    public void SetPlayerPrefs(RSettingData data)
    {
        m_SettingData = data;
        PlayerPrefs.SetInt("Setting.IsOpenBGM", data.IsOpenBGM);
        PlayerPrefs.SetInt("Setting.IsPlotClose", data.IsPlotClose);
        PlayerPrefs.SetInt("Setting.Volume", Mathf.RoundToInt(data.Volume * 100));
        PlayerPrefs.Save();
    }
    #endregion

    #region 英雄
    /// <summary>
    /// All heroes in table order (ids 1 to MAX_HERO_NUM).
    /// </summary>
    public ArrayList HeroDataList
    {
        get { return m_HeroDataList; }
    }

    public RHeroData GetHeroDataByID(ushort id)
    {
        foreach (RHeroData data in m_HeroDataList)
        {
            if (data._ID == id)
            {
                return data;
            }
        }
        return null;
    }

    public RLvUpData GetHeroLvUpData(ushort heroId, int level)
    {
        return m_HeroLvUpList.Find(data => data._HeroID == heroId && data._Level == level);
    }

    public RLvUpData GetEquipLvUpData(ushort heroId, int equipId, int level)
    {
        return m_EquipLvUpList.Find(data => data._HeroID == heroId && data._EquipID == equipId && data._Level == level);
    }
    #endregion

    #region 道具
    public RItemData GetItemDataById(ushort id)
    {
        return m_ItemList.Find(data => data._ID == id);
    }

    /// <summary>
    /// The items of one belong type, in table order.
    /// </summary>
    public ArrayList GetItemDataByBelongType(int belongType)
    {
        return new ArrayList(m_ItemList.FindAll(data => data._BelongType == belongType));
    }

    public ArrayList GetDropListByGroupID(ushort groupId)
    {
        return new ArrayList(m_DropList.FindAll(data => data._GroupID == groupId));
    }

    public ArrayList GetRewardDataByType(ushort type)
    {
        return new ArrayList(m_RewardList.FindAll(data => data._Type == type));
    }
    #endregion

    #region 怪物与子弹
    public RMonsterData GetMonsterDataById(ushort id)
    {
        return m_MonsterList.Find(data => data._ID == id);
    }

    public RBulletData GetBulletDataByID(ushort id)
    {
        return m_BulletList.Find(data => data._ID == id);
    }

    /// <summary>
    /// The bullet emitters (RBulletEmitterData) of a group; empty for an unknown group.
    /// </summary>
    public ArrayList GetEmitterGroup(ushort groupId)
    {
        return new ArrayList(m_BulletEmitterList.FindAll(data => data._GroupID == groupId));
    }

    /// <summary>
    /// The monster emitters (RMonsterEmitterData) of a group; empty for an unknown group.
    /// </summary>
    public ArrayList GetMonsterEmitterGroup(int groupId)
    {
        return new ArrayList(m_MonsterEmitterList.FindAll(data => data._GroupID == groupId));
    }
    #endregion

    #region 关卡、剧情与引导
    /// <summary>
    /// All stages in table order (11 to 55).
    /// </summary>
    public ArrayList SceneLevelDataList
    {
        get { return m_SceneLevelDataList; }
    }

    public RSceneLevelData GetSceneLevelDataByID(int id)
    {
        foreach (RSceneLevelData data in m_SceneLevelDataList)
        {
            if (data._ID == id)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// The lines of one plot group of a stage.
    /// </summary>
    public List<RPlotData> GetPlotGroupBySceneId(ushort sceneId, ushort groupId)
    {
        return m_PlotList.FindAll(data => data._SceneID == sceneId && data._GroupID == groupId);
    }

    #endregion
}
