/*
 * Rows of the tables that TableMgr reads, one struct per table, with exactly the fields TableMgr
 * assigns. They are structs because TableMgr fills an unassigned local field by field, and callers
 * test a missed lookup by its zero ID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of the car table.
/// </summary>
public struct CarDesc
{
    public int add_diamond;
    public float add_gold;
    public int buy_diamond;
    public decimal buy_gold;
    public int diamond;
    public string displayname;
    public decimal gold;
    public float gold_interval;
    public int icon;
    public int ID;
    public int level;
    public int loadScene;
    public string model;
    public string name;
    public decimal output_gold;
    public decimal output_gold_second;
    public decimal sell_gold;
    public int share_diamond;
    public int unlock_buy_diamond_level;
    public int unlock_buy_gold_level;
    public float speed;
    public float driftSpeed;
    public float driftSpeed_percentage;
    public float mass;
    public float driftTime;
    public float flyTime;
    public float flyScale;
    public int bonusCar_level;
    public string desccontrol;
    public float control;
    public float turnFwdDuration;
    public float turnFwdAngleRate;
    public float turnTiltAngle;
    public int merge_exp;
    public float uiScale;
    public float mapScale;
    public float acc_speed;
    public float add_speed;
}

/// <summary>
/// A row of the sound table.
/// </summary>
public struct SoundDesc
{
    public AudioType eType;
    public string Name;
    public string Debug;
}

/// <summary>
/// A row of the conf table: a setting's key and its value as text.
/// </summary>
public struct ConfDesc
{
    public string Key;
    public string Value;
}

/// <summary>
/// A row of the road table (also of match_road).
/// </summary>
public struct RoadDesc
{
    public int ID;
    public int reward;
    public int sceneColor;
    public int diamonds;
    public int carreward;
    public float speedmax;
    public int weatherID;
    public int style;
    public List<int> blocks;
    public string szSpeedAddPercent;
    public float speedAddPercent;
    public float speedSubPercent;
}

/// <summary>
/// A row of the grid table.
/// </summary>
public struct GridDesc
{
    public int ID;
    public int resId;
    public int dir;
    public int align;
    public int length;
    public int width;
    public int height;
    public int liftHeight;
    public int block;
}

/// <summary>
/// A row of the gridres table.
/// </summary>
public struct GridResDesc
{
    public int ID;
    public string name;
    public int length;
    public int width;
}

/// <summary>
/// A row of the gridgroup table.
/// </summary>
public struct GridGroupDesc
{
    public int ID;
    public string desc;
    public int showInEditor;
    public List<int> blocks;
    public List<int> SceneObjIDs;
}

/// <summary>
/// A row of the scenecolor table.
/// </summary>
public struct SceneColorDesc
{
    public int ID;
    public string texture;
    public int R;
    public int G;
    public int B;
    public int groundR;
    public int groundG;
    public int groundB;
}

/// <summary>
/// A row of the RoadModel table.
/// </summary>
public struct RoadModelDesc
{
    public int ID;
    public string desc;
    public string name;
    public RoadEndPointEnum type;
}

/// <summary>
/// A row of the translation table.
/// </summary>
public struct TranslationDesc
{
    public string key;
    public string chinese;
    public string english;
    public string french;
    public string russian;
}

/// <summary>
/// A row of the item table.
/// </summary>
public struct ItemDesc
{
    public int ID;
    public string name;
    public int level;
    public string desc;
    public int type;
    public int value;
    public decimal price;
    public string icon;
}

/// <summary>
/// A row of the missions table.
/// </summary>
public struct TaskDesc
{
    public int ID;
    public int task_id;
    public int task_type;
    public int task_subtype;
    public int task_logic;
    public string task_name;
    public string task_desc;
    public int accept_level;
    public string complete_condition;
    public string comm_award;
    public string mission_icon;
    public string task_name_eng;
    public string task_desc_eng;
}

/// <summary>
/// A row of the BoostPrice table.
/// </summary>
public struct BoostPriceDesc
{
    public int boost_id;
    public int time_hour;
    public int diamond_price;
    public string text_name;
    public string text_desc;
    public string icon;
}

/// <summary>
/// A row of the daysLogin table.
/// </summary>
public struct daysloginDesc
{
    public int day;
    public int type;
    public int reward;
    public int multiple_reward;
    public int extra_reward;
}

/// <summary>
/// A row of the prize table.
/// </summary>
public struct PrizeDesc
{
    public int ID;
    public int type;
    public int num;
    public int weight;
    public string icon;
    public string text;
}

/// <summary>
/// A row of the ADCars table.
/// </summary>
public struct ADCarsDesc
{
    public int id;
    public List<int> random_levelList;
    public List<int> random_weightList;
}

/// <summary>
/// A row of the FreeCars table.
/// </summary>
public struct FreeCarsDesc
{
    public int id;
    public List<int> random_levelList;
    public List<int> random_weightList;
}

/// <summary>
/// A row of the FreeBonus table.
/// </summary>
public struct FreeFonusDesc
{
    public int id;
    public int type;
    public int rate;
    public int time;
    public int weigth;
    public string desc;
    public string hintImage;
    public string hintText;
}

/// <summary>
/// A row of the FreeCarsLevelUp table.
/// </summary>
public struct FreeCarsLevelUpDesc
{
    public int minus_level;
    public int freelevelup_chance;
    public int plus_level;
}

/// <summary>
/// A row of the offlinereward table.
/// </summary>
public struct OfflineRewardDesc
{
    public int min_time;
    public int max_time;
    public float revenue_multiple;
}

/// <summary>
/// A row of the Effect table.
/// </summary>
public struct EffectDesc
{
    public int id;
    public string Name;
    public string Debug;
}

/// <summary>
/// A row of the UserLevelData table.
/// </summary>
public struct UserLevelDataDesc
{
    public int user_level;
    public int level_up_exp;
    public int max_plane;
    public decimal level_up_reward;
    public int reward_diamond;
}

/// <summary>
/// A row of the weather table. FogColor is a field, because TableMgr passes it as out.
/// </summary>
public struct WeatherDesc
{
    public int ID;
    public string desc;
    public string CameraPrefab;
    public string LightPrefab;
    public string color;
    public float intensity;
    public Color FogColor;
    public int FogType;
    public float FogStart;
    public float FogEnd;
    public float CarControlParam;
    public float CarTurnFwdDuration;
    public string _ambientLightColor;
}

/// <summary>
/// A row of the hint table.
/// </summary>
public struct HintDesc
{
    public int ID;
    public int type;
    public int num;
    public string icon;
    public string text;
}

/// <summary>
/// A row of the stagefreecar table.
/// </summary>
public struct StageFreeCarDesc
{
    public int id;
    public int random_level_01;
    public int num;
}

/// <summary>
/// A row of the car_model table. attType, attValue and attDesc pair up by position.
/// </summary>
public struct CarModelDesc
{
    public int id;
    public string modelName;
    public string model;
    public int openCondition;
    public int openValue;
    public int[] attType;
    public float[] attValue;
    public float animationTime01;
    public float animationTime02;
    public float animationTime03;
    public float hudong;
    public float hudong2;
    public string icon;
    public string iconShadow;
    public string openDesc;
    public string[] attDesc;
}
