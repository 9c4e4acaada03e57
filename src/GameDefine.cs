/*
 * Holds shared tuning values for races, endless mode, revives and the merge economy, and reports
 * whether the device has any network reachability. The const values are fixed at compile time. The
 * public static fields can be reassigned at run time by any code that reads them.
 */
using UnityEngine;

public class GameDefine
{
    //--比赛中的相机在Z0上, 角色高度4, 相机相对于地面的下降offset
    public const float Race_Camera_Down_Offset = 4.0f;

    //--无尽比赛进入极速持续时长
    public const float Endless_High_Speed_Time = 5.0f;
    //--无尽比赛路面段的限制长度
    public const float Endless_Road_Lenght_Limit = 150;
    //--无尽比赛路面段，尾部移除限制长度
    public const float Endless_Road_Remove_Limit = 100;
    //--无尽比赛中， 摄影机经过该长度，开启换天
    public const float Endless_Sky_Switch_Duration = 3.0f;

    //--换天在Z轴上距离90的偏移
    public const float Endless_Sky_Switch_Offset_Length = 0;

    //--判断能否显示抗蚁切道路效果时sin的值
    public const float Drift_Effect_Enable_Sin = 0.05f;

    //--逆行普通单元格id
    public const string NormalGridName = "lu01";
    //--无尽赛左右侧草地和树的资源Id
    public const int Left_Normal_Grid_ResId = 1;
    public const int None_Grid_ResId = 0;
    //--赛车显示进度菜单的等级
    public const int Show_Schedules_Level = 15;
    //--是否使用实时进度条
    public const bool Use_Realtime_Schedules = true;

    public const float Victory_Ani_Duration = 1.4f;
    public const float Victory_Page_Duration = 2.4f;

    //--复活格子的偏移量
    public const int Resurgence_Offset = 1;   //--复活偏移格子 = 相同总量/4 + 左偏移格子数 + 右偏移格子数
    /// <summary>
    /// This evaluates to 9 * 8 = 72. Resurgence_Left_Length below is half of that, 72 / 2f = 36.0f,
    /// and uses float division so the half is kept exactly.
    /// </summary>
    public const int Resurgence_Right_Length = 9 * 8;   //-(20-2)/2/20*100+2/2/20*100=45(m) 
    public const int Resurgence_Right_Width_Min = 8;
    public const float Resurgence_Left_Length = 9 * 8 / 2f;
    public const int Resurgence_Start_Rate = 40;  //--复活从40%处开始
    /// <summary>
    /// It has no initializer, so it stays at 0, the int default, until something assigns it.
    /// </summary>
    public static int Edit_Grid_Gap;  //--格子g之间的间距(编辑场景， 资源的偏移)，用于判断奖励盒子的显示位置

    public static float FinalGridMinWidth = 20.0f;
    public static float FinalGridWidthRate = 1.5f;
    public static float OriginLength = -14;
    public static int ShowAdvLevel = 10000;
    public static int BuySpeedDiamond = 3;
    public static int ShowUpLevelPanelNeedLv = 1;
    public static int BuyFreeFounsDiamond = 3;
    public static int ShowNewCarEffectLevel = 5;
    public static int ShowNewCarEffectTime = 30;
    public static int FreeUpGradeCarDiamond = 3;
    public static int OfflineFreeDropCarNum = 6;
    public static int CarMaxNum = 12;
    /// <summary>
    /// Unity reports carrier data and local network as reachable alike. This only reads the
    /// device's reachability state and does not check that any server answers.
    /// </summary>
    public static bool isNetAvail
    {
        get { return (Application.internetReachability != NetworkReachability.NotReachable); }
    }
    public static float cfg_SceneY = -8;
}
