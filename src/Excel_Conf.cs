/*
 * Names the keys of the configuration table and reads their values. Each static field holds a key
 * string, and the getters look that key up through TableMgr and convert its Value text. The lookup
 * goes by the string, not the field name. The fields aren't readonly, so assigning one changes
 * every later lookup made through it.
 */
using UnityEngine;

public class Excel_Conf
{
    public static string open_timeItem_level = "open_timeItem_level";
    public static string open_spin_level = "open_spin_level";
    public static string open_member_level = "open_member_level";
    public static string open_airDrop_level = "open_airDrop_level";
    public static string end_video_num = "end_video_num";
    public static string end_video_car_num = "end_video_car_num";
    public static string money_move_interval_time = "money_move_interval_time";
    public static string money_move_time = "money_move_time";
    public static string money_delay_time = "money_delay_time";
    public static string trash_delay_time = "trash_delay_time";
    public static string trash_scale_time = "trash_scale_time";
    public static string daibi_recycle = "daibi_recycle";
    public static string sceneobj_CoinParam = "sceneobj_CoinParam";
    public static string max_speed = "max_speed";
    public static string min_speed = "min_speed";
    public static string speed_increase = "speed_increase";
    public static string speed_descend = "speed_descend";
    public static string trends_scope = "trends_scope";

    // Endless
    public static string endlessNums = "endlessNums";
    public static string endlessOpen = "endlessOpen";
    public static string endlessTichetPrice = "endlessTichetPrice";
    public static string signNums = "signNums";
    public static string drift_addSpeed_before_time = "drift_addSpeed_before_time";
    public static string drift_addSpeed_keep_time = "drift_addSpeed_keep_time";
    public static string drift_addSpeed_start_time = "drift_addSpeed_start_time";
	/// <summary>
	/// From here some fields hold strings that differ from their names (this one is "WaitDieTime"),
	/// so search the table by the string.
	/// </summary>
	public static string Wait_Die_Time = "WaitDieTime";
	public static string typeBox_4_ShowTime = "typeBox_4_ShowTime";
	public static string freeCarsTime = "freeCarsTime";
	public static string typeBox_4_frequency = "typeBox_4_frequency";
	public static string can_revive_percentage = "can_revive_percentage";
	
	public static string Off_GroupID_List = "OffGroupIDList";      //不允许在怪排列中出现的 GroupID
	public static string Max_Card_Num = "MaxCardNum";             //卡片排列最大块数限制
	public static string DoNot_Use_OffGroupID_Date = "DoNotUseOffGroupIDDate";

	public static string offline_time = "offline_time";

	public static string typeBox_4_unlock_car_level = "typeBox_4_unlock_car_level";
    public static string DailyCardNum = "DailyCardNum";

    /// <summary>
    /// Android and iOS each have separate keys for the reward and full-screen video IDs, so callers
    /// must choose by platform.
    /// </summary>
    public static string TTAds_RewardVideoID_Android = "TTAdsRewardVideoIDAndroid";
    public static string TTAds_FullScreenVideoID_Android = "TTAdsFullScreenVideoIDAndroid";
    public static string TTAds_RewardVideoID_IOS = "TTAdsRewardVideoIDIOS";
    public static string TTAds_FullScreenVideoID_IOS = "TTAdsFullScreenVideoIDIOS";

    public static string Open_DriftAddSpeed_Mode = "OpenDriftAddSpeedMode";
	//无限必须管理倍速出现的  地图块
	public static string cfg_EndlessStartReiviveLength = "cfg_EndlessStartReiviveLength";
	
	
	public static string RoleLevelMax = "RoleLevelMax";                  // 车等最大级数
	public static string RoadMax = "RoadMax";                           // 地图块最大数
	public static string matchRoadMax = "matchRoadMax";
	public static string ShowVipCellLevel = "ShowVipCellLevel";         //显示钻石vip界面的等级     客户端使用

	
	
	//老虎机使用次数
	public static string SPIN_MaxIntervalTimes = "SPIN_MaxIntervalTimes";         //每日转老虎机的初始免费次数
	public static string SPIN_RECOVER_TIME     = "SPIN_RECOVER_TIME";             //老虎机恢复次数时间
	public static string SPIN_MaxTimes         = "SPIN_MaxTimes";                 //老虎机最大次数
	
    // 车模型的
    public static string MaxCarLevel        = "MaxCarLevel";                         //最大车等级
    public static string SpeedUpTime        = "SpeedUpTime";                         //加速带加速的时间
	public static string FreeUpGradeGunTime = "FreeUpGradeGunTime";                 //武器能减级的时间间隔
	public static string ShowFreeFounsTime  = "ShowFreeFounsTime";                  //3辆车显示几次免费购币
	public static string FreeBonusTime      = "FreeBonusTime";                       //免费奖励间隔时间
	public static string FreeGetCarTime     = "FreeGetCarTime";                      //免费获取的时间
	
	//复活的等级
	public static string Resurgence_Start_Level = "Resurgence_Start_Level";               //全体复活起始大于9的百分之三十
	
	//交点开关默认开启
	public static string matchOpen = "matchOpen";
	
	//购物车引导
	public static string TrashGuideOpenLevel    = "TrashGuideOpenLevel";        //开起引导的等级
	public static string TrashGuideShowTime     = "TrashGuideShowTime";         //引导展示的时间  单位：秒
	public static string TrashGuideLoopNum      = "TrashGuideLoopNum";          // 循环次数
	public static string TrashGuideCheckTime    = "TrashGuideCheckTime";        // 检测需要删除购物车栏的时间 单位：秒

	// 对局加速参数
	public static string AIBuffSpeedPercent = "AIBuffSpeedPercent";					// 减速百分比
	public static string PlayerCarMassAdd = "PlayerCarMassAdd";						// 增加的质量
    public static string MultiCarPos = "MultiCarPos";				               	// 增速AI出生点行数
    public static string MultiCarNum = "MultiCarNum";				               	// 增速AI数量
    public static string MultiCarSelfPosIndex = "MultiCarSelfPosIndex";				// 玩家位置
    public static string open_carModel_level = "open_carModel_level"; //开启车模型的等级

    public static string Car_Model_video_time = "Car_Model_video_time";//看视频后可使用车模型的时间（分钟）
    public static string RewardDiamonds = "RewardDiamonds";//金币转钻石开关

    /// <summary>
    /// Each call repeats the TableMgr lookup and parses the text with Util.Str2Float, and nothing
    /// is cached.
    /// </summary>
    public static float GetConfigFloatValue(string key)
    {
        return Util.Str2Float(Game.TableMgr.GetInstance().GetConfDesc(key).Value);
    }

    /// <summary>
    /// It makes the same lookup as the float getter and converts with Util.Str2Int.
    /// </summary>
    public static int GetConfigIntValue(string key)
    {
        return Util.Str2Int(Game.TableMgr.GetInstance().GetConfDesc(key).Value);
    }

    /// <summary>
    /// Returns the Value text unconverted, for keys whose value isn't a single number.
    /// </summary>
    public static string GetConfigStringValue(string key)
    {
        return Game.TableMgr.GetInstance().GetConfDesc(key).Value;
    }
}
