using LitJson;
using UnityEngine;


/// <summary>
/// AppLog埋点打点事件管理类
/// </summary>
public class ThirdPartAppLogEventTool
{
    /// <summary>
    /// Events sent before Init are silently dropped.
    /// </summary>
    static bool IsEventInit = false;

    public static void Init()
    {
        AppLog.Init();
        IsEventInit = true;
    }

    /// <summary>
    /// 启动游戏时打点
    /// </summary>
    public static void SendLogin(int lev)
    {
        // Login uses the level passed in; the other events read the player's current level.
        JsonData param = new JsonData();
        param["lev"] = lev;
        SendEvent(AppLogEventType.gt_log_in, param);
    }

    /// <summary>
    /// 广告请求
    /// </summary>
    /// <param name="ad_type">ad_type 广告类型 枚举（rewardvideo、banner、interstitial）</param>
    /// <param name="ad_position">ad_position 广告展示位置</param>
    /// <param name="ad_reason">ad_reason 广告发送原因</param>
    /// <param name="ad_reasonid">ad_reasonid 广告发送原因对应ID</param>
    public static void SendAdRequest(string ad_type, string ad_position, string ad_reason, int ad_reasonid = 0)
    {
        JsonData param = new JsonData();
        // Each event is built as a flat JSON object and sent under the AppLogEventType name.
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ad_type"] = ad_type;
        param["ad_position"] = ad_position;
        param["ad_reason"] = ad_reason;
        param["ad_reasonid"] = ad_reasonid;
        SendEvent(AppLogEventType.gt_ad_request, param);
    }

    /// <summary>
    /// 广告发送
    /// </summary>
    /// <param name="ad_type">ad_type 广告类型 枚举（rewardvideo、banner、interstitial）</param>
    /// <param name="ad_position">ad_position 广告展示位置</param>
    /// <param name="ad_reason">ad_reason 广告发送原因</param>
    /// <param name="ad_reasonid">ad_reasonid 广告发送原因对应ID</param>
    public static void SendAdSend(string ad_type, string ad_position, string ad_reason, int ad_reasonid = 0)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ad_type"] = ad_type;
        param["ad_position"] = ad_position;
        param["ad_reason"] = ad_reason;
        param["ad_reasonid"] = ad_reasonid;
        SendEvent(AppLogEventType.gt_ad_send, param);
    }

    /// <summary>
    /// 广告展示
    /// </summary>
    /// <param name="ad_type">ad_type 广告类型 枚举（rewardvideo、banner、interstitial）</param>
    /// <param name="ad_position">ad_position 广告展示位置</param>
    /// <param name="ad_reason">ad_reason 广告发送原因</param>
    /// <param name="ad_reasonid">ad_reasonid 广告发送原因对应ID</param>
    public static void SendAdShow(string ad_type, string ad_position, string ad_reason, int ad_reasonid = 0)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ad_type"] = ad_type;
        param["ad_position"] = ad_position;
        param["ad_reason"] = ad_reason;
        param["ad_reasonid"] = ad_reasonid;
        SendEvent(AppLogEventType.gt_ad_show, param);
    }

    /// <summary>
    /// 升级打点
    /// </summary>
    /// <param name="belev">升级前等级</param>
    /// <param name="get_exp">升级经验</param>
    /// <param name="method">获取渠道</param>
    /// <param name="aflev">升级后等级</param>
    public static void SendLevelUp(int belev, int get_exp, string method, int aflev)
    {
        JsonData param = new JsonData();
        // Unlike the other events this one has no lev key; the before and after levels stand in
        // for it.
        param["belev"] = belev;
        param["get_exp"] = get_exp;
        param["method"] = method;
        param["aflev"] = aflev;
        SendEvent(AppLogEventType.gt_levelup, param);
    }

    /// <summary>
    /// 新手引导打点
    /// </summary>
    /// <param name="guide_id">guide_id: 引导步骤 ID</param>
    /// <param name="guide_name">guide_name :引导名</param>
    public static void SendGuide(int guide_id, string guide_name)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["guide_id"] = guide_id;
        param["guide_name"] = guide_name;
        SendEvent(AppLogEventType.gt_guide, param);
    }

    /// <summary>
    /// 获取道具奖励打点
    /// </summary>
    /// <param name="reward_type">reward_type:类别（枚举类型 taskreward,activityreward,biginningreward,levelupgift,idleincome,ecyearcomplete,missionreward）</param>
    /// <param name="reward_name">reward_name: 道具名称（reward_type=taskreward则为taskname;reward_type=activityreward则为activityname）</param>
    /// <param name="method">method :获取来源 （枚举类型:task,turntable,main-ad-res,activity,beginningpack,giftbrick,idle,idlead,past_present,monthlycard,salebox）</param>
    public static void SendActivity(string reward_type, string reward_name, string method)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["reward_type"] = reward_type;
        param["reward_name"] = reward_name;
        param["method"] = method;
        SendEvent(AppLogEventType.gt_activity, param);
    }

    /// <summary>
    /// 赛道开始打点
    /// </summary>
    /// <param name="ectype_type">ectype_type:赛道类型（normal,match,boss,invade,special,gift,event）</param>
    /// <param name="ectype_id">ectype_id: 赛道id</param>
    public static void SendStartPlay(string ectype_type, int ectype_id)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ectype_type"] = ectype_type;
        param["ectype_id"] = ectype_id;
        SendEvent(AppLogEventType.gt_start_play, param);
    }

    /// <summary>
    /// 完成赛道打点
    /// * 1.  gt_end_play 跑图完成（普通地图，工作日活动地图，boss，入侵，消消乐，礼包地图）
    /// 打点信息要求:
    /// lev: 用户等级
    /// ectype_type:赛道类型（normal,match,boss,invade,special,gift）
    /// ectype_id: 赛道id
    /// result :完成结果 (win,fail)
    /// score :比赛分数(竞速地图对应跑图里的spd值,boss地图和入侵地图为0)
    /// duration :跑图时间(单位秒)
    /// kill_num :击杀个数（只有入侵和boss地图才有次数据）
    /// passed :是否顺利通关(yes,no，boss和入侵地图一直都为yes)
    /// </summary>
    /// <param name="ectype_type">ectype_type: 副本类型（normal,match,tournament,boss,invade,rescue）- 与code_ectype保持一致 </param>
    /// <param name="ectype_id">ectype_id: 副本id</param>
    /// <param name="result">result：赛结果</param>
    /// <param name="score">score：赛道分数</param>
    /// <param name="duration">duration：赛道时间</param>
    /// <param name="kill_num">kill_num：击杀数</param>
    /// <param name="passed">passed：是否通关</param>
    public static void SendEndPlay(string ectype_type, int ectype_id, string result, int score, int duration, int kill_num = 0, string passed = "no")
    {
        // kill_num defaults to 0 and passed to "no", so callers must set both for boss and invade
        // tracks.
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ectype_type"] = ectype_type;
        param["ectype_id"] = ectype_id;
        param["result"] = result;
        // score goes out as a number, while SendShopTrade sends coin_num as a string.
        param["score"] = score;
        param["duration"] = duration;
        param["kill_num"] = kill_num;
        param["passed"] = passed;
        SendEvent(AppLogEventType.gt_end_play, param);
    }

    /// <summary>
    /// 复活打点
    /// </summary>
    /// <param name="ectype_type">ectype_type: 副本类型（normal,match,tournament,boss,invade,rescue）- 与code_ectype保持一致 </param>
    /// <param name="ectype_id">ectype_id: 副本id</param>
    /// <param name="method">method:复活方式(video,500diamond)</param>
    public static void SendRevive(string ectype_type, int ectype_id, string method)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["ectype_type"] = ectype_type;
        param["ectype_id"] = ectype_id;
        param["method"] = method;
        SendEvent(AppLogEventType.gt_revive, param);
    }

    /// <summary>
    /// 获取金币打点
    /// </summary>
    /// <param name="coin_type">coin_type:货币类型（gold,diamond）</param>
    /// <param name="method">method :获取来源（转盘获取：turntable、任务：task、每日领取：give_away、礼物转盘：gift_turntable、背包出售：sell）</param>
    /// <param name="coin_num">coin_num: 获取数量</param>
    /// <param name="coin_left">coin_left: 剩余数量</param>
    public static void SendGetCoins(string coin_type, string method, int coin_num, int coin_left)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["coin_type"] = coin_type;
        param["method"] = method;
        param["coin_num"] = coin_num;
        param["coin_left"] = coin_left;
        SendEvent(AppLogEventType.gt_get_coins, param);
    }

    /// <summary>
    /// 消费金币打点
    /// </summary>
    /// <param name="coin_type">coin_type:货币类型（gold,diamond）</param>
    /// <param name="method">method :消费地点（转盘：turntable,商店/购物视窗：shop,建筑供电升级/建筑提收益升级/建筑加额度升级/建筑解锁:building,签到：signin,好友助力奖励:fripower,视频额度领取:output,背包出售物品:sell, 消消乐:match3, 砸墙:shattered, 消消乐金币兑换:match_trade）</param>
    /// <param name="coin_num">coin_num: 获取数量</param>
    /// <param name="coin_left">coin_left: 剩余数量</param>
    public static void SendCostCoins(string coin_type, string method, int coin_num, int coin_left)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["coin_type"] = coin_type;
        param["method"] = method;
        param["coin_num"] = coin_num;
        param["coin_left"] = coin_left;
        SendEvent(AppLogEventType.gt_cost_coins, param);
    }

    /// <summary>
    /// 商城购买下单打点
    /// </summary>
    /// <param name="shop_type">商城类型：gold、diamond、custom、bdgold、gift</param>
    /// <param name="item_type">购买的商品类别</param>
    /// <param name="item_name">购买的商品ID</param>
    /// <param name="item_num">购买数量</param>
    /// <param name="coin_type">货币类型：现金，钻石和积分兑换货币</param>
    /// <param name="coin_num">货币数量</param>
    public static void SendShopTrade(string shop_type, string item_type, string item_name, int item_num, string coin_type, string coin_num)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["shop_type"] = shop_type;
        param["item_type"] = item_type;
        param["item_name"] = item_name;
        param["item_num"] = item_num;
        param["coin_type"] = coin_type;
        // Passed through as a string, so the analytics side receives text rather than a number.
        param["coin_num"] = coin_num;
        SendEvent(AppLogEventType.gt_shoptrade, param);
    }

    /// <summary>
    /// 获取道具打点
    /// </summary>
    /// <param name="item_type">item_type: 道具类型</param>
    /// <param name="item_name">item_name: 道具名称</param>
    /// <param name="method">method: 获取道具途径（比赛,boss,装备强化,升级,消消乐）</param>
    /// <param name="item_num">获取个数</param>
    public static void SendGetItem(string item_type, string item_name, string method, int item_num)
    {
        JsonData param = new JsonData();
        param["lev"] = Global.gPlayerData.iPlayerLv;
        param["item_type"] = item_type;
        param["item_name"] = item_name;
        param["method"] = method;
        param["item_num"] = item_num;
        SendEvent(AppLogEventType.gt_get_item, param);
    }


    private static void SendEvent(AppLogEventType eType, LitJson.JsonData param)
    {
        if (!IsEventInit)
            return;
        // Serialized once so the logged text matches exactly what AppLog receives.
        string eventstr = param.ToJson();
        AppLog.OnEvent(eType.ToString(), eventstr);
        Debugger.Log("type={0} param={1}", eType, eventstr);
    }
}
