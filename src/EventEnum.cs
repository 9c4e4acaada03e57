/// <summary>
/// Holds the string keys under which the event hub files its handlers. A publisher reaches a
/// subscriber only when both pass equal strings, so a literal with a typo matches nothing and fails
/// without any error. Most values repeat the field name. RaceEndlessSetSkyColor is the exception:
/// its key is "RaceEndlessSkyColorTween", so a literal copied from the field name would not reach
/// its handlers. A key carries no argument information. The count a handler expects is fixed by the
/// Add overload that registered it, and a Trigger on the same key reaches that handler only if it
/// passes the same number of arguments.
/// </summary>
public class EventEnum {
    /// <summary>
    /// 组装汽车
    /// </summary>
    public const string CombinationCar = "CombinationCar";
    /// <summary>
    /// 分解汽车
    /// </summary>
    public const string DestoryCar = "DestoryCar";
    /// <summary>
    /// 刷新地皮上的地块
    /// </summary>
    public const string ChangeCars = "ChangeCars";
    /// <summary>
    /// 刷新地皮上地块显示状态
    /// </summary>
    public const string LockCars = "LockCars";
    /// <summary>
    /// 拖拽开启
    /// </summary>
    public const string DragCreateCar = "DragCreateCar";
    /// <summary>
    /// 选择车
    /// </summary>
    public const string SelectCars = "SelectCars";
    /// <summary>
    /// 生成车
    /// </summary>
    public const string CreateCar = "CreateCar";
    /// <summary>
    /// 生成箱车
    /// </summary>
    public const string CreateBoxCar = "CreateBoxCar";
    /// <summary>
    /// 刷新购买武器按钮状态
    /// </summary>
    public const string RefreshBuyGunBtn = "RefreshBuyGunBtn";
    /// <summary>
    /// 刷新生成面板上钱的数量
    /// </summary>
    public const string RefreshOwnMoneyText = "RefreshOwnMoneyText";
    /// <summary>
    /// 刷新生成面板上钻石的数量
    /// </summary>
    public const string RefreshDiamondText = "RefreshDiamondText";
    /// <summary>
    /// 刷新生成面板的代币的数量
    /// </summary>
    public const string RefreshDaiBiText = "RefreshDaiBiText";
    /// <summary>
    /// 刷新生成面板上广告币的数量
    /// </summary>
    public const string RefreshAdCoinText = "RefreshAdCoinText";
    /// <summary>
    /// 刷新商店面板上钱币和钻石
    /// </summary>
    public const string RefreshMoneyDiamondText = "RefreshMoneyDiamondText";
    /// <summary>
    /// 刷新玩家名字
    /// </summary>
    public const string RefreshPlayerNameText = "RefreshPlayerNameText";
    /// <summary>
    /// 跑道上的机车跑完，刷新
    /// </summary>
    public const string RoadFinish = "RoadFinish";
    /// <summary>
    /// 刷新赚钱数量
    /// </summary>
    public const string RefreshEarnings = "RefreshEarnings";
    /// <summary>
    /// 赚钱数量文字向上动画
    /// </summary>
    public const string PlayEarningsTextUp = "PlayEarningsTextUp";
    /// <summary>
    /// 刷新商店面板上的商品列表
    /// </summary>
    public const string RefreshShopOtherList = "RefreshShopOtherList";
    
    /// <summary>
    /// 区域大小改变
    /// </summary>
    public const string ChangeLevel = "ChangeLevel";
    /// <summary>
    /// 匹配地图区域大小改变
    /// </summary>
    public const string ChangeMatchMapLevel = "ChangeMatchMapLevel";
    /// <summary>
    /// 刷新任务面板列表
    /// </summary>
    public const string RefreshTaskList = "RefreshTaskList";
    /// <summary>
    /// 免费获得一辆车
    /// </summary>
    public const string GetCar = "GetCar";
    /// <summary>
    /// 开启加速
    /// </summary>
    public const string StartSpeedUp = "StartSpeedUp";
    /// <summary>
    /// 关闭加速
    /// </summary>
    public const string StopSpeedUp = "StopSpeedUp";
    /// <summary>
    /// 购买的结果
    /// </summary>
    public const string BuyResult = "BuyResult";
    /// <summary>
    /// 购买完宝箱刷新
    /// </summary>
    public const string RefreshFreeGetCar = "RefreshFreeGetCar";

    /// <summary>
    /// 在没有免费宝箱的时候显示下一次的倒计时
    /// </summary>
    public const string ShowFreeBonusTime = "ShowFreeBonusTime";
    /// <summary>
    /// 免费宝箱时间
    /// </summary>
    public const string FreeBonusTime = "FreeBonusTime";

    /// <summary>
    /// 关闭离线奖励
    /// </summary>
    public const string CloseUIOfflineMoney = "CloseUIOfflineMoney";

    /// <summary>
    /// 刷新右侧活动面板六选一
    /// </summary>
    public const string RefreshLineReward = "RefreshLineReward";

    /// <summary>
    /// 开始拖拽
    /// </summary>
    public const string OnBeginDrag = "OnBeginDrag";
    /// <summary>
    /// 拖拽结束
    /// </summary>
    public const string OnEndDrag = "OnEndDrag";

    /// <summary>
    /// 彩金转盘红点
    /// </summary>
    public const string RefreshSpinRedPoint = "RefreshSpinRedPoint";
    /// <summary>
    /// 每日登录红点
    /// </summary>
    public const string RefreshLoginRedPoint = "RefreshLoginRedPoint";
    /// <summary>
    /// 商店红点
    /// </summary>
    public const string RefreshShopRedPoint = "RefreshShopRedPoint";
    /// <summary>
    /// 任务红点
    /// </summary>
    public const string RefreshTaskRedPoint = "RefreshTaskRedPoint";

    /// <summary>
    /// 调整加速按钮状态
    /// </summary>
    public const string Refresh_5_SpeedUp = "Refresh_5_SpeedUp";
    /// <summary>
    /// 时间超时
    /// </summary>
    public const string LoadSceneTimeOut = "LoadSceneTimeOut";
    /// <summary>
    /// 彩金转盘
    /// </summary>
    public const string SpinTimeComplete = "SpinTimeComplete";
    /// <summary>
    /// 刷新经验
    /// </summary>
    public const string RefreshPlayerExp = "RefreshPlayerExp";
    /// <summary>
    /// 刷新车库列表
    /// </summary>
    public const string RefreshCarList = "RefreshCarList";
    /// <summary>
    /// Like every key here, the number and types of arguments that go with it are set by whoever
    /// registers handlers for it, not by this value.
    /// </summary>
    public const string RefreshPlayerLevelUp = "RefreshPlayerLevelUp";

    /// <summary>
    /// 刷新商店里已拥有列表
    /// </summary>
    public const string RefreshShopCarList = "RefreshShopCarList";
    /// <summary>
    /// This key and the next one are distinct strings, so handlers added under one are never called
    /// by a Trigger of the other.
    /// </summary>
    public const string MoneyEffectPlayComplete = "MoneyEffectPlayComplete";
    /// <summary>
    /// One key can hold handlers with different argument counts, and each Trigger calls only the
    /// ones whose count matches the arguments it passes.
    /// </summary>
    public const string MoneyEffectPlayUpdate = "MoneyEffectPlayUpdate";

    /// <summary>
    /// 天空颜色刷新
    /// </summary>
    public const string RaceEndlessSetSkyColor = "RaceEndlessSkyColorTween";

    /// <summary>
    /// 无尽竞速  刷新木桩显示
    /// </summary>
    public const string RefreshEndlessNum = "RefreshEndlessNum";
    /// <summary>
    /// 无尽竞速  刷新 到达距离
    /// </summary>
    public const string RefreshEndlessMaxDistance = "RefreshEndlessMaxDistance";

    /// <summary>
    /// 刷新签到状态
    /// </summary>
    public const string RefreshSignState = "RefreshSignState";
    /// <summary>
    /// 刷新加入社群任务状态
    /// </summary>
    public const string RefreshJoinState = "RefreshJoinState";

    /// <summary>
    /// 触发收回手指引导
    /// </summary>
    public const string EndTrashGuide = "EndTrashGuide";

    /// <summary>
    /// 触发手指引导循环
    /// </summary>
    public const string ResetTrashGuide = "ResetTrashGuide";

    /// <summary>
    ///选择车模生成车
    /// </summary>
    public const string ChooseCarModel = "ChooseCarModel";
    /// <summary>
    ///放置车按钮变化
    /// </summary>
    public const string UpdateOpenCarModel = "UpdateOpenCarModel";
    /// <summary>
    ///刷新车模广告次数
    /// </summary>
    public const string RefreshModelVideoNum = "RefreshModelVideoNum";

    /// <summary>
    ///车模解锁限制
    /// </summary>
    public const string CarModelVideoClick = "CarModelVideoClick";

    /// <summary>
    /// Unlike the constants above, this is a static field. It is read at run time and can be
    /// reassigned, and any later Add, Remove or Trigger that uses it sees the new key, so handlers
    /// added under the old value are no longer reached through it. Being a field and not a
    /// constant, it also can't be used as a switch case label.
    /// </summary>
    public static string GetFeedBackReward = "GetFeedBackReward";
}
