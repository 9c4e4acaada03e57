/*
 * The game's own enums. Where a caller casts a value to int, compares it with a number or sends its
 * name, the value or the name here is the one that caller needs; the others are plain sequences.
 */

/// <summary>
/// Guide steps, stored in PlayerData.iGuideId. Steps 1 to 8 keep their numbers, because callers test
/// "!= 0 && <= 4" and "< Guide08"; Complete comes after every step and Trash after Complete.
/// </summary>
public enum GuideEnum
{
    Guide01 = 1,
    Guide02 = 2,
    Guide03 = 3,
    Guide04 = 4,
    Guide05 = 5,
    Guide06 = 6,
    Guide07 = 7,
    Guide08 = 8,
    Complete = 9,
    Trash = 10,
}

public enum MoneyType
{
    Money,
    Diamond,
}

/// <summary>
/// How a car box was made: 01 shop or free car, 02 ad drop, 03 free drop, 04 big free box, 05 stage
/// free car. Saved inside CacheCarData.
/// </summary>
public enum CarBoxType
{
    Type01 = 1,
    Type02,
    Type03,
    Type04,
    Type05,
}

/// <summary>
/// The item table's type column: 1 raises earnings, 2 lowers car prices.
/// </summary>
public enum ShopItemEffectType
{
    Add = 1,
    Discount = 2,
}

public enum ShopLockEnum
{
    Coin,
    Diamond,
    UnLock,
}

public enum LocalAreaType
{
    China,
    Other,
}

/// <summary>
/// The car model table's openCondition column, 1 to 8.
/// </summary>
public enum CarModelOpenType
{
    Type01 = 1,
    Type02 = 2,
    Type03 = 3,
    Type04 = 4,
    Type05 = 5,
    Type06 = 6,
    Type07 = 7,
    Type08 = 8,
}

/// <summary>
/// The car model table's attType column, 1 to 5.
/// </summary>
public enum CarModelAttributeType
{
    Type01 = 1,
    Type02 = 2,
    Type03 = 3,
    Type04 = 4,
    Type05 = 5,
}

/// <summary>
/// 01 owned, 02 locked, 03 an empty slot on the last page.
/// </summary>
public enum CarModelLockState
{
    LockState01 = 1,
    LockState02,
    LockState03,
}

/// <summary>
/// Store products. A diamond pack's value is its diamond count (LoadingMgr tests 30 to 5700); the
/// others lie outside that range.
/// </summary>
public enum PayItemType
{
    Invail = 0,
    OffAds = 1,
    Buff = 2,
    Coin30 = 30,
    Coin180 = 180,
    Coin420 = 420,
    Coin960 = 960,
    Coin2250 = 2250,
    Coin5700 = 5700,
}

/// <summary>
/// UnLoad is 0, the default of the fields that hold it.
/// </summary>
public enum TTAdsLoadType
{
    UnLoad = 0,
    StartLoad,
    Loaded,
}

/// <summary>
/// AppLog events; the name is the event name sent.
/// </summary>
public enum AppLogEventType
{
    gt_log_in,
    gt_ad_request,
    gt_ad_send,
    gt_ad_show,
    gt_levelup,
    gt_guide,
    gt_activity,
    gt_start_play,
    gt_end_play,
    gt_revive,
    gt_get_coins,
    gt_cost_coins,
    gt_shoptrade,
    gt_get_item,
}

/// <summary>
/// Analytics events; the name is the event name sent.
/// </summary>
public enum ThirdPartEventType
{
    first_start_loading,
    Start_Loading,
    first_enter_game,
    enter_game,
    enter_endless,
    finish_guide,
    finish_guide_1,
    finish_guide_2,
    finish_guide_3,
    finish_map,
    finish_multimap,
    watch_video_win,
    watch_video_win_csj,
    get_car_model_num,
    buy_gaincard,
    buy_discount_card,
    Charge,
    TimeItem,
    unlock_new_car,
    unlock_new_car_award_csj,
    free_car_csj,
    free_speed_up_csj,
    diamond_speedup,
    levelup_video_csj,
    offline_money_csj,
    offline_three_bonus_num,
    Offline,
    endless_tichet_video_csj,
    buy_endless_tichet,
    exchange_num,
    sign_video_csj,
    diamond_wheel,
    free_wheel_csj,
    free_airdrop_csj,
    diamond_airdrop,
    free_treasure_csj,
    fourfoldGet_video_csj,
    endless_resurgence_num_csj,
    resurgence_num_csj,
    car_model_free_video_csj,
    free_car_levelup_watch_csj,
    free_car_levelup_diamond,
}

/// <summary>
/// Sent to the rank server as its number.
/// </summary>
public enum RankType
{
    EndLess = 1,
    MapLevel = 2,
}

/// <summary>
/// The task table's task_type column: 1 main tasks, 2 other tasks. None and All both ask TaskMgr for any task.
/// </summary>
public enum TaskTypeEnum
{
    None = 0,
    EveryDay = 1,
    Achievement = 2,
    Tmp = 3,
    All = 0,
}

/// <summary>
/// The task table's task_subtype column; ThirdPartTTAds tests 2 for a watched video.
/// </summary>
public enum TaskSubTypeEnum
{
    CombineTime = 1,
    WacthVideo = 2,
}

/// <summary>
/// The hint table's type column for a wheel prize.
/// </summary>
public enum SpinTypeEnum
{
    Time = 1,
    Box,
    Speed,
    Reward,
    Diamond,
}

/// <summary>
/// A race's end count; 0 is a clean finish.
/// </summary>
public enum EndResult
{
    EndResult_Win = 0,
}

/// <summary>
/// Invalid is 0, the state before a car is reset.
/// </summary>
public enum CarState
{
    Invalid = 0,
    Move,
    DriftLeft,
    DriftRight,
    Fly,
    Finish,
    Die,
    WaitDie,
}

public enum CarAIState
{
    Invail,
    Wait,
    Normal,
    CalcDrift,
    SwingsState,
}

/// <summary>
/// Invail stands for every buff in StopBuff.
/// </summary>
public enum CarBuffType
{
    Invail,
    AddSpeed,
    ChangeMoveDir,
    PingPongSpeed,
}

public enum CarWheelType
{
    Left,
    Right,
}

/// <summary>
/// The grid table's dir column: 1 a grid along -Z, 2 a grid along -X. Auto (0) is the origin grid.
/// </summary>
public enum E_MapGridDir
{
    Auto = 0,
    Forward = 1,
    Right = 2,
}

/// <summary>
/// The grid table's align column.
/// </summary>
public enum E_MapGridAligne
{
    Left = 0,
    Right = 1,
}

/// <summary>
/// Invail (0) is a free coin; Init must differ from the starting state.
/// </summary>
public enum SceneObjState
{
    Invail = 0,
    Init,
    Prepare,
    Working,
    Pause,
}

/// <summary>
/// The sceneobj table's EventType column; an SOE_Unknown event keeps its parameter as text.
/// </summary>
public enum SceneObjEventEnum
{
    SOE_Unknown = 4,
}

/// <summary>
/// The RoadModel table's type column.
/// </summary>
public enum RoadEndPointEnum
{
}

namespace PJEnum
{
    /// <summary>
    /// Saved in PlayerData.curLanguage.
    /// </summary>
    public enum E_language
    {
    }
}
