/*
 * Loads the game's static balance data once and serves it through a lazily created shared
 * instance. Each loader first tries a text file on external storage and falls back to a bundled
 * Resources text asset. It then deserializes the XML with XmlSerializer. Towers, enemies, heroes
 * and tower skills become dictionaries keyed by the enum name; towers add a level and skills add
 * an index. Missions stay a list and constants a single object. All loading runs in the
 * constructor, so the first GetInstance call bears the whole cost.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Firebase.Analytics;


public class GameData
{
    /// <summary>
    /// Created by the first GetInstance call and kept afterwards.
    /// </summary>
    static GameData instance;
    /// <summary>
    /// Keyed by tower type name followed by level, e.g. ARCHER with level 2 gives "ARCHER2".
    /// </summary>
    public IDictionary<string, TowerData> towerDic;
    /// <summary>
    /// Keyed by enemy type name alone, so each type can hold only one entry.
    /// </summary>
    public IDictionary<string, EnemyData> enemyDic;
    public IDictionary<string, HeroData> heroDic;
    /// <summary>
    /// Keyed by skill type name followed by its index, the same format GetTowerSkillData builds.
    /// </summary>
    public IDictionary<string, TowerSkill> towerSkillDic;
    public List<MissionData> listMission;
    public ConstantValue listValues;
    public GameData()
    {
        LoadTowerData();
        LoadEnemyData();
        LoadHeroData();
        LoadTowerSkillData();
        LoadConstantValue();
        LoadMissionData();
    }

    /// <summary>
    /// Lazy creation: the first call runs every loader through the constructor.
    /// </summary>
    public static GameData GetInstance()
    {
        if (instance == null)
            instance = new GameData();
        return instance;
    }

    /// <summary>
    /// Builds the same type-plus-level key that LoadTowerData stores; a pair with no entry makes
    /// the indexer throw KeyNotFoundException.
    /// </summary>
    public TowerData GetTowerData(Constant.TOWER_TYPE aType, int index)
    {
        return towerDic[aType.ToString() + index];
    }

    void LoadMissionData()
    {
        // The external file wins when it exists and has text; an empty file falls through to the
        // bundled asset.
        string resData = string.Empty;
        if (File.Exists("/sdcard/missiondata.txt"))
        {
            resData = File.ReadAllText("/sdcard/missiondata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/missiondata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }
        // With no text from either source, missions get an empty list instead of being
        // deserialized.
        if (resData != string.Empty)
        {
            XmlSerializer ser = new XmlSerializer(typeof(List<MissionData>));

            using (TextReader reader = new StringReader(resData))
            {
                listMission = (List<MissionData>)ser.Deserialize(reader);
            }
        }
        else
        {
            listMission = new List<MissionData>();
        }
    }

    void LoadEnemyData()
    {
        string resData = string.Empty;
        if (File.Exists("/sdcard/enemydata.txt"))
        {
            resData = File.ReadAllText("/sdcard/enemydata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/enemydata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }
        XmlSerializer ser = new XmlSerializer(typeof(List<EnemyData>));
        List<EnemyData> datas;
        using (TextReader reader = new StringReader(resData))
        {
            datas = (List<EnemyData>)ser.Deserialize(reader);
        }
        enemyDic = new Dictionary<string, EnemyData>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so the data may list each enemy type only
            // once.
            enemyDic.Add(datas[i].type.ToString(), datas[i]);
        }
        datas = null;
    }

    void LoadHeroData()
    {
        string resData = string.Empty;
        if (File.Exists("/sdcard/herodata.txt"))
        {
            resData = File.ReadAllText("/sdcard/herodata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/herodata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }
        XmlSerializer ser = new XmlSerializer(typeof(List<HeroData>));
        List<HeroData> datas;
        using (TextReader reader = new StringReader(resData))
        {
            datas = (List<HeroData>)ser.Deserialize(reader);
        }
        heroDic = new Dictionary<string, HeroData>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Same rule as enemies: one entry per hero type, or Add throws.
            heroDic.Add(datas[i].type.ToString(), datas[i]);
        }
        datas = null;
    }

    void LoadTowerData()
    {
        string resData = string.Empty;
        if (File.Exists("/sdcard/towerdata.txt"))
        {
            resData = File.ReadAllText("/sdcard/towerdata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/towerdata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }        
        XmlSerializer ser = new XmlSerializer(typeof(List<TowerData>));
        List<TowerData> datas;
        using (TextReader reader = new StringReader(resData))
        {
            datas = (List<TowerData>)ser.Deserialize(reader);            
        }
        towerDic = new Dictionary<string, TowerData>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Type name plus level; a repeated type and level pair in the data makes Add throw.
            towerDic.Add(datas[i].type.ToString() + datas[i].level, datas[i]);
        }
        datas = null;        
    }

    void LoadTowerSkillData()
    {
        string resData = string.Empty;
        if (File.Exists("/sdcard/skilldata.txt"))
        {
            resData = File.ReadAllText("/sdcard/skilldata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/skilldata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }
        XmlSerializer ser = new XmlSerializer(typeof(List<TowerSkill>));
        List<TowerSkill> datas;
        using (TextReader reader = new StringReader(resData))
        {
            datas = (List<TowerSkill>)ser.Deserialize(reader);
        }
        towerSkillDic = new Dictionary<string, TowerSkill>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Key format must stay in step with GetTowerSkillData, which concatenates the same
            // way.
            towerSkillDic.Add(datas[i].type.ToString() + datas[i].index, datas[i]);
        }
        datas = null;
    }

    /// <summary>
    /// Static shortcut; it also triggers loading if no instance exists yet.
    /// </summary>
    public static TowerSkill GetTowerSkillData(Constant.TOWER_SKILL type, int index)
    {
        return GetInstance().towerSkillDic[type.ToString() + index];
    }

    void LoadConstantValue()
    {
        string resData = string.Empty;
        if (File.Exists("/sdcard/otherdata.txt"))
        {
            resData = File.ReadAllText("/sdcard/otherdata.txt");
        }
        if (resData == string.Empty)
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Datas/otherdata", typeof(TextAsset));
            if (textAsset != null)
                resData = textAsset.text;
        }
        // As with missions, empty text yields a default ConstantValue instead of a deserialize
        // attempt.
        if (resData != string.Empty)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ConstantValue));

            using (TextReader reader = new StringReader(resData))
            {
                listValues = (ConstantValue)ser.Deserialize(reader);
            }
        }
        else
        {
            listValues = new ConstantValue();
        }
    }
}
