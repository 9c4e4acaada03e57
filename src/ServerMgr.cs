/*
 * Keeps the player's progress in Global.gPlayerData and a remote game server in step, in both
 * directions, through one lazily created instance. After login, JudgeServerData picks a direction.
 * It either copies server values into local data (CompareLocalPlayerData) or pushes a full local
 * snapshot when the server record is at its starting levels or local data is ahead
 * (SendInitServerPlayerData, CompareData). The SendServer* methods push a snapshot built by
 * SendServerAlone, sometimes with one extra field. Every push shares a 60-second throttle, is
 * signed with a timestamp and signature from Encryption, and is posted as JSON. The default reply
 * handler, OnHttpBack, copies server values back when the reply's state is "fail".
 */
using Encrypt;
using Game;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GetInstance creates the single instance and fixes the endpoint in the same step, so all state
/// below is shared by every caller of GetInstance.
/// </summary>
public class ServerMgr
{
    //config版
    private const string m_cfg_CNTokenUrl = "https://appgame.game-server.example/miniGameFB/option.do";
    //20150129:新增测试config版
    private const string m_Test_cfg_CNTokenUrl = "http://test-game.game-server.example:8080/miniGameFB/option.do";

    /// <summary>
    /// Chosen once, on the first GetInstance call, from LoadingMgr.Inst.isDebug; changing that flag
    /// later does not change the endpoint used by any post.
    /// </summary>
    private static string m_cfgUrl = null;
    /// <summary>
    /// Assigned from outside after login; while it is null JudgeServerData does nothing and
    /// SendServerAlone returns before building anything.
    /// </summary>
    public ThirdPartNotifacation.TokenDesc LoginData;
    public bool IsJudgeData = false;
    public bool IsLoadingTables = false;

    /// <summary>
    /// Server-side copy of the player record read by JudgeServerData, CompareLocalPlayerData and
    /// CompareData; those methods dereference it directly, so it has to be assigned before they
    /// run.
    /// </summary>
    PlayerServerData m_PlayerServerData;
    public PlayerServerData ServerData
    {
        get
        {
            return m_PlayerServerData;
        }
        set
        {
            m_PlayerServerData = value;
        }
    }
    /// <summary>
    /// Created on the first send by either SendHttpToServer or SendServerAlone with a JSON content
    /// type, then reused for every later post.
    /// </summary>
    private Dictionary<string, string> headers;  //请求头

    /// <summary>
    /// Reused buffers for the list fields of outgoing payloads; each builder clears one before
    /// refilling it, so a buffer only holds the latest payload built. carInfoList starts as an
    /// untyped JsonData that becomes an array on its first Add, while the other buffers start as
    /// parsed empty arrays.
    /// </summary>
    private JsonData carInfoList = new JsonData();
    private JsonData taskInfoList = JsonMapper.ToObject("[]");
    private JsonData carBuyNumList = JsonMapper.ToObject("[]");
    private JsonData m_CarModelDataList = JsonMapper.ToObject("[]");
    /// <summary>
    /// Extra fields handed to SendServerAlone; each caller clears it before adding its single key,
    /// so no key from an earlier call carries over.
    /// </summary>
    private Dictionary<string, string> m_AloneDataDic = new Dictionary<string, string>();

    //发送数据间隔时间（暂定60秒）
    private const float m_SendIntervalTime = 60.0f;
    //当前发送时间
    private long m_CurSendTime = 0;

    private static ServerMgr g_Instance;
    /// <summary>
    /// The first call also decides between the test and live endpoint; later calls only return the
    /// stored instance.
    /// </summary>
    public static ServerMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ServerMgr();

            //是否开启DEBUG请求
            if (LoadingMgr.Inst.isDebug)
            {
                //Debug请求
                m_cfgUrl = m_Test_cfg_CNTokenUrl;
            }
            else
            {
                //正式请求
                m_cfgUrl = m_cfg_CNTokenUrl;
            }
        }
        return g_Instance;
    }

    //判断本地数据和服务器数据（以服务器数据为主）
    public void JudgeServerData()
    {
        // Skipped until login data exists. The first test reads the login reply's roledata, while
        // the later tests read ServerData.
        if (LoginData != null)
        {
            // A server record still at map level 1 and player level 1 is treated as fresh, so the
            // local snapshot is pushed instead of pulling values; for example a local player level
            // of 8 against roledata 1/1 sends level 8 up.
            if (LoginData.result.roledata.mapLevel == 1 && LoginData.result.roledata.playerLevel == 1)
            {
                SendInitServerPlayerData("UP");
            }
            else if (Global.gPlayerData.IMapLevel < ServerData.mapLevel ||
                Global.gPlayerData.iPlayerLv < ServerData.playerLevel)
            {
                // Local data is behind on map or player level, so server values overwrite local
                // ones field by field; for example local map 3 against server map 5 takes this
                // branch even if the local player level is higher.
                CompareLocalPlayerData();
            }
            else
            {
                // Local levels are equal or ahead, so CompareData pushes only when a tracked value
                // is higher locally or money or diamonds differ.
                CompareData();
            }
        }
    }

    /// <summary>
    /// 和本地数据进行比较
    /// </summary>
    public void CompareLocalPlayerData()
    {
        PlayerData tempPlayerData = Global.gPlayerData;
        // Each field is copied inside its own try/catch, so a missing or malformed value is logged
        // and the remaining fields are still applied; SaveData runs at the end either way.
        try
        {
            // Server money arrives as a string and is parsed to decimal; the refresh event fires
            // only when the value actually changes, passing the new amount and 0.
            decimal money = Util.Str2Decimal(ServerData.money);
            if (money != tempPlayerData.nOwnMoney)
            {
                tempPlayerData.nOwnMoney = money;
                EventManager.Trigger("RefreshOwnMoneyText", money, 0m);
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            if (ServerData.diamond != tempPlayerData.iOwnDiamond)
            {
                tempPlayerData.iOwnDiamond = ServerData.diamond;
                EventManager.Trigger("RefreshDiamondText", ServerData.diamond, ServerData.diamond);
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            if (ServerData.adCoin != tempPlayerData.iAdCoin)
            {
                tempPlayerData.iAdCoin = ServerData.adCoin;
                EventManager.Trigger("RefreshAdCoinText");
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            if (ServerData.join_count != tempPlayerData.join_count)
            {
                tempPlayerData.join_count = ServerData.join_count;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // A different server player level first forces the guide to its complete state, then
            // adopts the level, raises the level-up refresh and flags the bag so a new car is
            // shown.
            if (ServerData.playerLevel != tempPlayerData.iPlayerLv)
            {
                //升级带盲盒bug
                tempPlayerData.iGuideId = GuideEnum.Complete;
                GuideMgr.Inst.InitGuide(tempPlayerData.iGuideId);

                tempPlayerData.iPlayerLv = ServerData.playerLevel;
                EventManager.Trigger("RefreshPlayerLevelUp");

                //冲了钻，升级给新车背包红点
                Global.gPlayerData.NewBag = true;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }

        try
        {
            // First attempt reads the car list as typed CarInfo objects, using list position as
            // the slot index. SkipNonMembers = false makes LitJson throw on members CarInfo lacks,
            // so a payload in the slot-string shape lands in the catch below instead of producing
            // default objects.
            List<CarInfo> carInfoList = JsonMapper.ToObject<List<CarInfo>>(new JsonReader(ServerData.carInfoList) { SkipNonMembers = false });

            if (carInfoList != null)
            {
                for (int i = 0; i < carInfoList.Count; i++)
                {
                    Global.gPlayerData.curItemCarId[i] = carInfoList[i].level;
                }
            }
        }
        catch (Exception e)
        {
            // 加的兼容新版本的代码
            Debugger.Log(e);

            try
            {
                // Fallback for the shape the senders write: an array of one-member objects whose
                // value is "slot;level", read through the first member of each entry. For example
                // {"pos":"3;7"} sets curItemCarId[3] to 7.
                JsonData carInfoList = JsonMapper.ToObject(ServerData.carInfoList);
                if (carInfoList != null)
                {
                    for (int i = 0; i < carInfoList.Count; i++)
                    {
                        JsonData curCarInfo = carInfoList[i][0];
                        int[] carInfo = Util.Str2IntArray(curCarInfo.ToString(), ';');
                        Global.gPlayerData.curItemCarId[carInfo[0]] = carInfo[1];
                    }
                }
            }
            catch (Exception err)
            {
                Debugger.Log(err);
            }
        }

        try
        {
            tempPlayerData.SpinRewardNum = ServerData.spinFreeNum;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            Global.gPlayerData.iCurEndlessNum = ServerData.distanceRaceNum;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // The server distance is cast to float for local storage.
            Global.gPlayerData.iMaxEndlessDistance = (float)ServerData.distanceMax;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // The map level is adopted unconditionally here; above level 1 the guide is also
            // marked complete.
            Global.gPlayerData.IMapLevel = ServerData.mapLevel;

            //升级带盲盒bug
            if (ServerData.mapLevel > 1)
            {
                tempPlayerData.iGuideId = GuideEnum.Complete;
                GuideMgr.Inst.InitGuide(tempPlayerData.iGuideId);
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            Global.gPlayerData.IMatchMapLevel = ServerData.matchMapLevel;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // The highest unlocked car also becomes the car in use.
            Global.gPlayerData.iMaxLockedCarId = ServerData.maxLockedCarId;
            Global.gPlayerData.iCurUsedCarId = ServerData.maxLockedCarId;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // Typed task read. Each task's start and end counts come from its table entry, whose
            // complete_condition is "start|end". For example "0|10" with isComplate 1 gives
            // progress 10; otherwise progress is curNum.
            List<TaskInfo> taskInfoList = JsonMapper.ToObject<List<TaskInfo>>(ServerData.taskInfoList);
            int starNum, endNum, nowProgress, taskID;
            string[] strProgress = null;
            bool isGet;
            if (taskInfoList != null)
            {
                for (int i = 0; i < taskInfoList.Count; i++)
                {
                    TaskInfo curTaskInfo = taskInfoList[i];
                    TaskDesc td = Game.TableMgr.GetInstance().GetTaskDesc(curTaskInfo.taskID);
                    taskID = curTaskInfo.taskID;
                    strProgress = td.complete_condition.Split('|');
                    starNum = int.Parse(strProgress[0]);
                    endNum = int.Parse(strProgress[1]);
                    if (curTaskInfo.isComplate == 1)
                    {
                        nowProgress = endNum;
                    }
                    else
                    {
                        nowProgress = curTaskInfo.curNum;
                    }
                    isGet = curTaskInfo.isGet == 1 ? true : false;
                    // Tasks already present locally are left as they are; only task IDs missing
                    // from TaskInfoDic are added.
                    if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
                    {
                        TaskProgressInfo tpi = new TaskProgressInfo(td.task_id, td.task_type, td.task_subtype, starNum, endNum, nowProgress, isGet);
                        Global.gPlayerData.TaskInfoDic.Add(taskID, tpi);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
            try
            {
                int starNum, endNum, nowProgress, taskID;
                string[] strProgress = null;
                bool isGet;
                // Fallback for the "taskID;isGet;flag;currentNum" strings the senders write. For
                // example "5;1;1;3" gives task 5 with isGet true, and because field 2 is 1,
                // progress is set to endNum rather than 3.
                JsonData taskInfoList = JsonMapper.ToObject(ServerData.taskInfoList);
                if (taskInfoList != null)
                {
                    for (int i = 0; i < taskInfoList.Count; i++)
                    {
                        JsonData taskInfo = taskInfoList[i][0];
                        int[] curTaskInfo = Util.Str2IntArray(taskInfo.ToString(), ';');

                        TaskDesc td = Game.TableMgr.GetInstance().GetTaskDesc(curTaskInfo[0]);
                        taskID = curTaskInfo[0];
                        strProgress = td.complete_condition.Split('|');
                        starNum = int.Parse(strProgress[0]);
                        endNum = int.Parse(strProgress[1]);
                        if (curTaskInfo[2] == 1)
                        {
                            nowProgress = endNum;
                        }
                        else
                        {
                            nowProgress = curTaskInfo[3];
                        }
                        isGet = curTaskInfo[1] == 1 ? true : false;

                        if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
                        {
                            TaskProgressInfo tpi = new TaskProgressInfo(td.task_id, td.task_type, td.task_subtype, starNum, endNum, nowProgress, isGet);
                            Global.gPlayerData.TaskInfoDic.Add(taskID, tpi);
                        }
                    }
                }
            }
            catch(Exception err)
            {
                Debugger.Log(err);
            }
        }
        try
        {
            // Server car IDs are 1-based while buyCarsNum is 0-based, hence carID - 1; for example
            // carID 1 with buyNum 2 sets buyCarsNum[0] to 2.
            List<CarBuyNum> carBuyNumList = JsonMapper.ToObject<List<CarBuyNum>>(ServerData.carBuyNumList);

            if (carBuyNumList != null)
            {
                for (int i = 0; i < carBuyNumList.Count; i++)
                {
                    Global.gPlayerData.buyCarsNum[carBuyNumList[i].carID - 1] = carBuyNumList[i].buyNum;
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
            try
            {
                // Fallback for "carID;buyNum" strings; for example "4;3" sets buyCarsNum[3] to 3.
                JsonData carBuyNumList = JsonMapper.ToObject(ServerData.carBuyNumList);
                if (carBuyNumList != null)
                {
                    for (int i = 0; i < carBuyNumList.Count; i++)
                    {
                        JsonData buyNum = carBuyNumList[i][0];
                        int[] curBuyNum = Util.Str2IntArray(buyNum.ToString(), ';');
                        Global.gPlayerData.buyCarsNum[curBuyNum[0] - 1] = curBuyNum[1];
                    }
                }
            }
            catch (Exception err)
            {
                Debugger.Log(err);
            }
        }
        try
        {
            // Each item ID ShopMgr returns for the server's buff level is marked bought with value
            // 1; no entry is cleared, so items already marked locally stay marked.
            List<int> carAddBuffItemIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(ServerData.carAddBuffLevel, ShopItemEffectType.Add);
            for (int i = 0; i < carAddBuffItemIDList.Count; i++)
            {
                Global.gPlayerData.buyItemDic[carAddBuffItemIDList[i]] = 1;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            List<int> carReducePriceItemIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(ServerData.carReducePriceLevel, ShopItemEffectType.Discount);
            for (int i = 0; i < carReducePriceItemIDList.Count; i++)
            {
                Global.gPlayerData.buyItemDic[carReducePriceItemIDList[i]] = 1;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // Speed-up time goes through ChangeSpeedUp rather than a direct field assignment.
            Global.gPlayerData.ChangeSpeedUp(ServerData.twoSpeedTime);
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            Global.gPlayerData.Money5Time = ServerData.fiveEarningTime;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            Global.gPlayerData.CarModelUseId = ServerData.carModelUseId;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }
        try
        {
            // Only the "id;level;videoNum" string form is read here, with no typed attempt first.
            // For example "4;2;1" builds CarModelInfo(4, 2, 1), and an ID already in
            // CarModelDataDic keeps its local entry.
            JsonData carModelDataList = JsonMapper.ToObject(ServerData.carModelDataList);
            if (carModelDataList != null)
            {
                for (int i = 0; i < carModelDataList.Count; i++)
                {
                    JsonData curCarModel = carModelDataList[i][0];
                    int[] carModelInfo = Util.Str2IntArray(curCarModel.ToString(), ';');
                    CarModelInfo cmi = new CarModelInfo(carModelInfo[0], carModelInfo[1], carModelInfo[2]);

                    if (!Global.gPlayerData.CarModelDataDic.ContainsKey(cmi.ID))
                    {
                        Global.gPlayerData.CarModelDataDic.Add(cmi.ID, cmi);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }

        //保存本地数据
        Global.gPlayerData.SaveData();
    }

    //是否发送到服务器定成60秒
    //发数据到服务器
    public void SendInitServerPlayerData(string type = "UP", Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        // Builds a full snapshot from local data and hands it to SendHttpToServer, where the
        // 60-second throttle may still drop it; type becomes the payload's opType.
        PlayerServerData data = new PlayerServerData();
        // Money is formatted with "0", which rounds to a whole number; for example 1234.6 is sent
        // as "1235".
        data.money = Global.gPlayerData.nOwnMoney.ToString("0");
        data.diamond = Global.gPlayerData.iOwnDiamond;
        data.adCoin = Global.gPlayerData.iAdCoin;
        data.playerLevel = Global.gPlayerData.iPlayerLv;
        data.maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
        // The parking place count is not stored locally; it is the max_plane of the level table
        // row for the current player level.
        int iParkingPlace = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
        data.parkingPlace = iParkingPlace;
        int itemLength = Global.gPlayerData.curItemCarId.Length;
        // Every slot is written, empty ones included, as "slot;carId" under "pos"; for example
        // slot 2 holding car 5 becomes {"pos":"2;5"}.
        carInfoList.Clear();
        for (int i = 0; i < itemLength; i++)
        {
            JsonData jd = new JsonData();
            jd["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
            carInfoList.Add(jd);
        }
        string jsonCarInfoList = LitJson.JsonMapper.ToJson(carInfoList);
        data.carInfoList = jsonCarInfoList;
        data.spinFreeNum = Global.gPlayerData.SpinRewardNum;
        data.distanceRaceNum = Global.gPlayerData.iCurEndlessNum;
        data.distanceMax = Global.gPlayerData.iMaxEndlessDistance;
        data.mapLevel = Global.gPlayerData.IMapLevel;
        data.matchMapLevel = Global.gPlayerData.IMatchMapLevel;

        Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
        taskInfoList.Clear();
        //					taskID 	 isGet		isRedPoint 	currentNum
        //				   "0;      0;         1;          3
        string strTask = "{0};{1};{2};{3}";
        int isGet = 0;
        int isRedPoint = 0;
        int currentNum = 0;
        foreach (KeyValuePair<int, TaskProgressInfo> item in taskInfoDic)
        {
            // Only tasks that are collected, showing a red point, or with progress above zero are
            // included; other tasks are left out of the list.
            if (item.Value.IsGet || item.Value.JudgeShowRedPoint() || item.Value.currentNum > 0)
            {
                JsonData jd = new JsonData();

                isGet = 0;
                isRedPoint = 0;
                if (item.Value.IsGet)
                {
                    isGet = 1;
                }
                if (item.Value.JudgeShowRedPoint())
                {
                    isRedPoint = 1;
                }
                currentNum = item.Value.currentNum;
                // For example task 12, not collected, with a red point and progress 3, becomes
                // "12;0;1;3".
                string str = string.Format(strTask, item.Key, isGet, isRedPoint, currentNum);
                jd["taskID"] = str;
                taskInfoList.Add(jd);
            }
        }

        string jsonTaskInfoList = LitJson.JsonMapper.ToJson(taskInfoList);
        data.taskInfoList = jsonTaskInfoList;


        carBuyNumList.Clear();
        string strBuy = "{0};{1}";
        int carID = 0;
        int buyNum = 0;
        for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
        {
            // Only cars bought at least once are listed, with the index shifted to a 1-based
            // carID; buyCarsNum[0] = 2 becomes "1;2".
            if (Global.gPlayerData.buyCarsNum[i] > 0)
            {
                JsonData jd = new JsonData();

                carID = i + 1;
                buyNum = Global.gPlayerData.buyCarsNum[i];
                string str = string.Format(strBuy, carID, buyNum);
                jd["carID"] = str;
                carBuyNumList.Add(jd);
            }
        }

        string jsonCarBuyNumList = LitJson.JsonMapper.ToJson(carBuyNumList);
        data.carBuyNumList = jsonCarBuyNumList;
        // Buff levels are derived from ItemMgr's bought items rather than read from a stored
        // field.
        data.carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);
        data.carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);
        // Both timers are truncated to whole ints.
        data.twoSpeedTime = (int)Global.gPlayerData.SpeedUpTime;
        data.fiveEarningTime = (int)Global.gPlayerData.Money5Time;
        data.carModelUseId = Global.gPlayerData.CarModelUseId;

        m_CarModelDataList.Clear();
        Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
        foreach (KeyValuePair<int, CarModelInfo> item in carModelDataDic)
        {
            JsonData jd = new JsonData();
            // One "id;level;videoNum" string per car model, the form that CompareLocalPlayerData
            // and OnHttpBack parse.
            jd["carModelData"] = item.Value.ID + ";" + item.Value.Level + ";" + item.Value.VideoNum;
            m_CarModelDataList.Add(jd);
        }

        string jsonCarModelDataList = LitJson.JsonMapper.ToJson(m_CarModelDataList);
        data.carModelDataList = jsonCarModelDataList;

        SendHttpToServer(data, type, SuccessCallback, ErrorCallBack);
    }

    //Plus Diamond
    public void SendServerDiamond(int diamond)
    {
        // The SendServerAlone snapshot already carries the local diamond count.
        SendServerAlone(null);
    }

    //Plus PlayerLevel
    public void SendServerPlayerLevel(int playerLevel)
    {
        SendServerAlone(null);
    }

    //Plus ParkingPlaceNum
    public void SendServerParkingPlace(int num)
    {
        // parkingPlace is derived from the player level inside the SendServerAlone snapshot.
        SendServerAlone(null);
    }

    //Buy Car (Change CarLevel)
    public void SendServerCarInfoList()
    {
        // carInfoList is not part of the SendServerAlone snapshot, so it travels as an extra
        // field, using the same slot strings as SendInitServerPlayerData.
        carInfoList.Clear();

        int itemLength = Global.gPlayerData.curItemCarId.Length;

        for (int i = 0; i < itemLength; i++)
        {
            JsonData jd = new JsonData();
            jd["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
            carInfoList.Add(jd);
        }

        string jsonCarInfoList = LitJson.JsonMapper.ToJson(carInfoList);

        m_AloneDataDic.Clear();
        m_AloneDataDic["carInfoList"] = jsonCarInfoList;
        SendServerAlone(m_AloneDataDic);
    }

    //Buy New Car Model
    public void SendServerCarModelData()
    {
        // Car model data and the model in use are already inside the SendServerAlone snapshot.
        SendServerAlone(null);
    }

    //发数据到服务器(比较数据)
    public void CompareData(string type = "UP", Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        // Buff levels are computed up front for the comparison below and computed again when the
        // payload is built.
        int carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);
        int carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);
        // Pushes when a progress value is higher locally, or when money or diamonds differ in
        // either direction. Values outside this test, such as adCoin, task progress and car slots,
        // never cause a push on their own. For example, with everything equal except local money
        // 500 against server "480", the payload is sent.
        if (Global.gPlayerData.iPlayerLv > ServerData.playerLevel
            || Global.gPlayerData.iMaxEndlessDistance > ServerData.distanceMax
            || Global.gPlayerData.IMapLevel > ServerData.mapLevel
            || Global.gPlayerData.SpeedUpTime > ServerData.twoSpeedTime
            || Global.gPlayerData.Money5Time > ServerData.fiveEarningTime
            || carAddBuffLevel > ServerData.carAddBuffLevel
            || carReducePriceLevel > ServerData.carReducePriceLevel
            || Global.gPlayerData.nOwnMoney != Util.Str2Decimal(ServerData.money)
            || Global.gPlayerData.iOwnDiamond != ServerData.diamond
            || Global.gPlayerData.IMatchMapLevel > ServerData.matchMapLevel)
        {

            // Same payload as SendInitServerPlayerData, built inline here.
            PlayerServerData data = new PlayerServerData();
            data.money = Global.gPlayerData.nOwnMoney.ToString("0");
            data.diamond = Global.gPlayerData.iOwnDiamond;
            data.adCoin = Global.gPlayerData.iAdCoin;
            data.playerLevel = Global.gPlayerData.iPlayerLv;
            data.maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
            int iParkingPlace = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
            data.parkingPlace = iParkingPlace;
            int itemLength = Global.gPlayerData.curItemCarId.Length;
            carInfoList.Clear();
            for (int i = 0; i < itemLength; i++)
            {
                JsonData jd = new JsonData();
                jd["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
                carInfoList.Add(jd);
            }
            string jsonCarInfoList = LitJson.JsonMapper.ToJson(carInfoList);
            data.carInfoList = jsonCarInfoList;
            data.spinFreeNum = Global.gPlayerData.SpinRewardNum;
            data.distanceRaceNum = Global.gPlayerData.iCurEndlessNum;
            data.distanceMax = Global.gPlayerData.iMaxEndlessDistance;
            data.mapLevel = Global.gPlayerData.IMapLevel;
            data.matchMapLevel = Global.gPlayerData.IMatchMapLevel;

            Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
            taskInfoList.Clear();
            //					taskID 	 isGet		isRedPoint 	currentNum
            //				   "0;      0;         1;          3
            string strTask = "{0};{1};{2};{3}";
            int isGet = 0;
            int isRedPoint = 0;
            int currentNum = 0;
            foreach (KeyValuePair<int, TaskProgressInfo> item in taskInfoDic)
            {
                if (item.Value.IsGet || item.Value.JudgeShowRedPoint() || item.Value.currentNum > 0)
                {
                    JsonData jd = new JsonData();

                    isGet = 0;
                    isRedPoint = 0;
                    if (item.Value.IsGet)
                    {
                        isGet = 1;
                    }
                    if (item.Value.JudgeShowRedPoint())
                    {
                        isRedPoint = 1;
                    }
                    currentNum = item.Value.currentNum;
                    string str = string.Format(strTask, item.Key, isGet, isRedPoint, currentNum);
                    jd["taskID"] = str;
                    taskInfoList.Add(jd);
                }
            }

            string jsonTaskInfoList = LitJson.JsonMapper.ToJson(taskInfoList);
            data.taskInfoList = jsonTaskInfoList;

            carBuyNumList.Clear();
            string strBuy = "{0};{1}";
            int carID = 0;
            int buyNum = 0;
            for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
            {
                if (Global.gPlayerData.buyCarsNum[i] > 0)
                {
                    JsonData jd = new JsonData();

                    carID = i + 1;
                    buyNum = Global.gPlayerData.buyCarsNum[i];
                    string str = string.Format(strBuy, carID, buyNum);
                    jd["carID"] = str;
                    carBuyNumList.Add(jd);
                }
            }

            string jsonCarBuyNumList = LitJson.JsonMapper.ToJson(carBuyNumList);
            data.carBuyNumList = jsonCarBuyNumList;
            data.carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);
            data.carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);
            data.twoSpeedTime = (int)Global.gPlayerData.SpeedUpTime;
            data.fiveEarningTime = (int)Global.gPlayerData.Money5Time;
            data.carModelUseId = Global.gPlayerData.CarModelUseId;

            m_CarModelDataList.Clear();
            Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
            foreach (KeyValuePair<int, CarModelInfo> item in carModelDataDic)
            {
                JsonData jd = new JsonData();
                jd["carModelData"] = item.Value.ID + ";" + item.Value.Level + ";" + item.Value.VideoNum;
                m_CarModelDataList.Add(jd);
            }

            string jsonCarModelDataList = LitJson.JsonMapper.ToJson(m_CarModelDataList);
            data.carModelDataList = jsonCarModelDataList;

            SendHttpToServer(data, type, SuccessCallback, ErrorCallBack);
        }
        else if (ErrorCallBack != null)
        {
            // With nothing changed, the error callback receives a no-change message; without a
            // callback the call simply returns.
            ErrorCallBack("没有数据变化");
        }
    }
    //SpinRewardNum
    public void SendServerSpinFreeNum()
    {
        m_AloneDataDic.Clear();
        SendServerAlone(null);
    }

    //DistanceCountNum
    public void SendServerDistanceRaceNum()
    {
        SendServerAlone(null);
    }

    //DistanceMax
    public void SendServerDistanceMax()
    {
        SendServerAlone(null);
    }

    //MapLevel
    public void SendServerMapLevel()
    {
        SendServerAlone(null);
    }

    //对任务信息表进行处理
    public void SendServerTaskInfoList()
    {
        // Task progress is already serialized inside the SendServerAlone snapshot as taskInfoList.
        SendServerAlone(null);
    }

    //Buy buyCarsNum
    public void SendServerCarBuyNumList()
    {
        // Car purchase counts are already in the snapshot as carBuyNumList.
        SendServerAlone(null);
    }

    //carAddBuffLevel
    public void SendServerCarAddBuffLevel(int carAddBuffLevel)
    {
        SendServerAlone(null);
    }

    //carReducePriceLevel
    public void SendServerCarReducePriceLevel(int carReducePriceLevel)
    {
        SendServerAlone(null);
    }

    //SpeedUpTime

    public void SendServerTwoSpeedTime()
    {
        m_AloneDataDic.Clear();
        // twoSpeedTime reaches the server only through this extra field, as a string of
        // SpeedUpTime truncated to a whole number.
        m_AloneDataDic["twoSpeedTime"] = ((int)Global.gPlayerData.SpeedUpTime).ToString();
        SendServerAlone(m_AloneDataDic);
    }

    //Money5Time
    public void SendServerFiveEarningTime()
    {
        m_AloneDataDic.Clear();
        // fiveEarningTime likewise reaches the server only through this extra field, as Money5Time
        // truncated to a whole number.
        m_AloneDataDic["fiveEarningTime"] = ((int)Global.gPlayerData.Money5Time).ToString();
        SendServerAlone(m_AloneDataDic);
    }

    //发送默认数据
    private void SendHttpToServer(PlayerServerData data, string type = "UP", Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        //判断数据间隔时间
        long curSendTime = System.DateTime.Now.Ticks;
        // Whole seconds since the last send recorded in m_CurSendTime. SendServerAlone uses the
        // same field, so both paths share one throttle. Integer division truncates, so 60.9 s
        // gives 60, which fails the > 60 test; a send needs at least 61 s. The starting value 0
        // lets the first send through.
        long curIntervalTime = (curSendTime - m_CurSendTime) / TimeSpan.TicksPerSecond;

        Debugger.Log("curIntervalTime=" + curIntervalTime);

        // A negative interval, from the clock moving backwards, lets the send through rather than
        // blocking it.
        if (curIntervalTime < 0 || curIntervalTime > m_SendIntervalTime)
        {
            // The time is recorded before posting, so a post that later fails still holds off
            // further sends for the interval.
            m_CurSendTime = System.DateTime.Now.Ticks;

            if (headers == null)
            {
                headers = new Dictionary<string, string>();
                headers["Content-Type"] = "application/json";
            }

            // Identity and sync fields are filled here, so callers set only game data; playerID is
            // Unity's device identifier.
            data.opType = type;

            data.playerID = SystemInfo.deviceUniqueIdentifier;
            data.gameID = "YOUR_GAME_ID";
            data.sync = "true";

            try
            {
                //这里作些数据处理
                string json = LitJson.JsonMapper.ToJson(data);
                // Encryption returns a timestamp and a signature computed over the JSON before
                // either field is filled in. The payload is then serialized again with both added,
                // so the signed text and the sent text differ by those two fields.
                ArrayList result = Encryption.getEncryptionResults(json);
                //(第一个对象是时间戳， 第二个对象是签名)
                data.timestamp = result[0].ToString();
                data.signature = result[1].ToString();
                string sendJson = LitJson.JsonMapper.ToJson(data);
                Debugger.Log("SendHttpToServer-->SendJson:" + sendJson + "-->url=" + m_cfgUrl);

                // A caller's callbacks replace OnHttpBack and OnHttpFail entirely, so a custom
                // success callback also skips the server-value sync that OnHttpBack performs.
                HttpTool.GetInstance().Post(m_cfgUrl, System.Text.Encoding.Default.GetBytes(sendJson),
           SuccessCallback == null ? OnHttpBack : SuccessCallback,
           ErrorCallBack == null ? OnHttpFail : ErrorCallBack,
           headers);
            }
            catch (System.Exception e)
            {
                // Serialization or signing failures are only logged, and neither callback is
                // invoked.
                Debugger.LogError("上传数据有问题  error={0}", e);
            }
        }
        else if (ErrorCallBack != null)
        {
            // A throttled send is reported through the error callback when one is given.
            ErrorCallBack("上传失败，小于间隔时间");
        }
    }

    //发送改变的数据
    private void SendServerAlone(Dictionary<string, string> dic, string type = "UP", Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        // Nothing is sent before login, and the caller gets no callback either.
        if (GetInstance().LoginData == null)
        {
            return;
        }
        //判断数据间隔时间
        long curSendTime = System.DateTime.Now.Ticks;
        long curIntervalTime = (curSendTime - m_CurSendTime) / TimeSpan.TicksPerSecond;

        Debugger.Log("curIntervalTime=" + curIntervalTime);

        // Same shared throttle as SendHttpToServer, but a throttled call here is dropped without
        // any callback.
        if (curIntervalTime < 0 || curIntervalTime > m_SendIntervalTime)
        {
            m_CurSendTime = System.DateTime.Now.Ticks;

            // Built as a JsonData object rather than PlayerServerData. It carries no carInfoList,
            // twoSpeedTime or fiveEarningTime; those fields appear only when supplied through dic.
            JsonData data = new JsonData();

            if (headers == null)
            {
                headers = new Dictionary<string, string>();
                headers["Content-Type"] = "application/json";
            }

            data["opType"] = type;

            data["playerID"] = SystemInfo.deviceUniqueIdentifier;
            data["gameID"] = "YOUR_GAME_ID";

            data["money"] = Global.gPlayerData.nOwnMoney.ToString("0");
            data["diamond"] = Global.gPlayerData.iOwnDiamond;
            data["adCoin"] = Global.gPlayerData.iAdCoin;
            data["playerLevel"] = Global.gPlayerData.iPlayerLv;
            int iParkingPlace = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
            data["parkingPlace"] = iParkingPlace;
            data["sync"] = "true";
            data["distanceMax"] = Global.gPlayerData.iMaxEndlessDistance;
            data["distanceRaceNum"] = Global.gPlayerData.iCurEndlessNum;
            data["spinFreeNum"] = Global.gPlayerData.SpinRewardNum;
            data["mapLevel"] = Global.gPlayerData.IMapLevel;
            data["matchMapLevel"] = Global.gPlayerData.IMatchMapLevel;
            data["maxLockedCarId"] = Global.gPlayerData.iMaxLockedCarId;


            carBuyNumList.Clear();
            string strBuy = "{0};{1}";
            int carID = 0;
            int buyNum = 0;
            for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
            {
                if (Global.gPlayerData.buyCarsNum[i] > 0)
                {
                    JsonData jd = new JsonData();

                    carID = i + 1;
                    buyNum = Global.gPlayerData.buyCarsNum[i];
                    string str = string.Format(strBuy, carID, buyNum);
                    jd["carID"] = str;
                    carBuyNumList.Add(jd);
                }
            }

            string jsonCarBuyNumList = LitJson.JsonMapper.ToJson(carBuyNumList);
            data["carBuyNumList"] = jsonCarBuyNumList;
            data["carAddBuffLevel"] = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);
            data["carReducePriceLevel"] = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);

            Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
            taskInfoList.Clear();
            //					taskID 	 isGet		isRedPoint 	currentNum
            //				   "0;      0;         1;          3
            string strTask = "{0};{1};{2};{3}";
            int isGet = 0;
            int isRedPoint = 0;
            int currentNum = 0;
            foreach (KeyValuePair<int, TaskProgressInfo> item in taskInfoDic)
            {
                if (item.Value.IsGet || item.Value.JudgeShowRedPoint() || item.Value.currentNum > 0)
                {
                    JsonData jd = new JsonData();

                    isGet = 0;
                    isRedPoint = 0;
                    if (item.Value.IsGet)
                    {
                        isGet = 1;
                    }
                    if (item.Value.JudgeShowRedPoint())
                    {
                        isRedPoint = 1;
                    }
                    currentNum = item.Value.currentNum;
                    string str = string.Format(strTask, item.Key, isGet, isRedPoint, currentNum);
                    jd["taskID"] = str;
                    taskInfoList.Add(jd);
                }
            }

            string jsonTaskInfoList = LitJson.JsonMapper.ToJson(taskInfoList);
            data["taskInfoList"] = jsonTaskInfoList;
            data["carModelUseId"] = Global.gPlayerData.CarModelUseId;

            m_CarModelDataList.Clear();
            Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
            foreach (KeyValuePair<int, CarModelInfo> item in carModelDataDic)
            {
                JsonData jd = new JsonData();
                jd["carModelData"] = item.Value.ID + ";" + item.Value.Level + ";" + item.Value.VideoNum;
                m_CarModelDataList.Add(jd);
            }

            string jsonCarModelDataList = LitJson.JsonMapper.ToJson(m_CarModelDataList);
            data["carModelDataList"] = jsonCarModelDataList;

            // Extra fields are applied last, so a key in dic replaces a snapshot value of the same
            // name, always as a string.
            if (dic != null)
            {
                foreach (KeyValuePair<string, string> pair in dic)
                {
                    data[pair.Key] = pair.Value;
                }
            }

            try
            {
                //这里作些数据处理
                string json = data.ToJson();
                ArrayList result = Encryption.getEncryptionResults(json);
                //(第一个对象是时间戳， 第二个对象是签名)
                data["timestamp"] = result[0].ToString();
                data["signature"] = result[1].ToString();
                string sendJson = data.ToJson();
                Debugger.Log("SendServerAlone-->" + sendJson + "-->url=" + m_cfgUrl);

                HttpTool.GetInstance().Post(m_cfgUrl, System.Text.Encoding.Default.GetBytes(sendJson),
                    SuccessCallback == null ? OnHttpBack : SuccessCallback,
                    ErrorCallBack == null ? OnHttpFail : ErrorCallBack,
                    headers);

                // Local data is saved as soon as the post is issued, before any reply arrives.
                Global.gPlayerData.SaveData();
            }
            catch (System.Exception e)
            {
                Debugger.Log("上传数据有问题 error={0}", e);
            }
        }
    }

    /// <summary>
    /// Default error handler; it only logs the message.
    /// </summary>
    private void OnHttpFail(string obj)
    {
        Debugger.Log("ServerMgr --> OnHttpFail:" + obj);
    }

    /// <summary>
    /// Default success handler. It acts only when the reply's result contains STATE, and only on
    /// the value "fail", in which case server roledata values overwrite local ones. The changes are
    /// not saved by this method.
    /// </summary>
    private void OnHttpBack(string www)
    {
        Debugger.Log("ServerMgr --> OnHttpBack:" + www);
        JsonData dataHttp = JsonMapper.ToObject(www);

        if (!((IDictionary)dataHttp["result"]).Contains("STATE"))
        {
            return;
        }
        string state = dataHttp["result"]["STATE"].ToString();
        // Each roledata key is optional and checked with Contains before it is read. Values are
        // read through ToString and converted with Util, and refresh events fire only on an actual
        // change.
        if (state == "fail")
        {
            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("playerLevel"))
            {
                int playerLevel = Util.Str2Int(dataHttp["result"]["roledata"]["playerLevel"].ToString());
                if (playerLevel != Global.gPlayerData.iPlayerLv)
                {
                    // Above level 1 the guide is forced complete, but only when the player level
                    // actually changed.
                    Global.gPlayerData.iPlayerLv = playerLevel;

                    //修改遮罩问题
                    if (playerLevel > 1)
                    {
                        Global.gPlayerData.iGuideId = GuideEnum.Complete;
                        GuideMgr.Inst.InitGuide(Global.gPlayerData.iGuideId);
                    }

                    EventManager.Trigger("RefreshPlayerLevelUp");
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("mapLevel"))
            {
                int mapLevel = Util.Str2Int(dataHttp["result"]["roledata"]["mapLevel"].ToString());
                if (Global.gPlayerData.IMapLevel != mapLevel)
                {
                    Global.gPlayerData.IMapLevel = mapLevel;
                }

                //修改遮罩问题
                if (mapLevel > 1)
                {
                    // Unlike the player-level branch, this runs whenever the reply carries a map
                    // level above 1, changed or not.
                    Global.gPlayerData.iGuideId = GuideEnum.Complete;
                    GuideMgr.Inst.InitGuide(Global.gPlayerData.iGuideId);
                }
            }

            //天天比赛
            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("matchMapLevel"))
            {
                int matchMapLevel = Util.Str2Int(dataHttp["result"]["roledata"]["matchMapLevel"].ToString());
                if (Global.gPlayerData.IMatchMapLevel != matchMapLevel)
                {
                    Global.gPlayerData.IMatchMapLevel = matchMapLevel;
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("diamond"))
            {
                int diamond = Util.Str2Int(dataHttp["result"]["roledata"]["diamond"].ToString());
                if (Global.gPlayerData.iOwnDiamond != diamond)
                {
                    Global.gPlayerData.iOwnDiamond = diamond;

                    EventManager.Trigger("RefreshDiamondText");
                }
            }

            //AdCoin
            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("adCoin"))
            {
                int adCoin = Util.Str2Int(dataHttp["result"]["roledata"]["adCoin"].ToString());
                if (Global.gPlayerData.iAdCoin != adCoin)
                {
                    Global.gPlayerData.iAdCoin = adCoin;
                    EventManager.Trigger("RefreshAdCoinText");
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("distanceMax"))
            {
                float distanceMax = Util.Str2Float(dataHttp["result"]["roledata"]["distanceMax"].ToString());
                if (Global.gPlayerData.iMaxEndlessDistance != distanceMax)
                {
                    Global.gPlayerData.iMaxEndlessDistance = distanceMax;
                    EventManager.Trigger("RefreshEndlessMaxDistance");
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("carAddBuffLevel"))
            {
                int carAddBuffLevel = Util.Str2Int(dataHttp["result"]["roledata"]["carAddBuffLevel"].ToString());

                int maxCarAddBuffLevel = ShopMgr.GetInstance().GetBuyMaxLevelItemByType(ShopItemEffectType.Add);
                int carAddBuffItemID = ShopMgr.GetInstance().GetItemIDByLevelAndType(carAddBuffLevel, ShopItemEffectType.Add);
                // When the item ID for the server's level differs from what
                // GetBuyMaxLevelItemByType returns, every item ID in the level list and the
                // level's own item are marked bought, and the shop list is refreshed.
                if (carAddBuffItemID != maxCarAddBuffLevel)
                {
                    List<int> carAddBuffItemIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(carAddBuffLevel, ShopItemEffectType.Add);
                    for (int i = 0; i < carAddBuffItemIDList.Count; i++)
                    {
                        Global.gPlayerData.buyItemDic[carAddBuffItemIDList[i]] = 1;
                    }
                    Global.gPlayerData.buyItemDic[carAddBuffItemID] = 1;
                    EventManager.Trigger("RefreshShopOtherList");
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("carReducePriceLevel"))
            {
                int carReducePriceLevel = Util.Str2Int(dataHttp["result"]["roledata"]["carReducePriceLevel"].ToString());

                int maxCarReducePriceLevel = ShopMgr.GetInstance().GetBuyMaxLevelItemByType(ShopItemEffectType.Discount);
                int carReducePriceItemID = ShopMgr.GetInstance().GetItemIDByLevelAndType(carReducePriceLevel, ShopItemEffectType.Discount);
                // Same test as the buff branch, but here only the IDs in the level list are marked
                // bought.
                if (carReducePriceItemID != maxCarReducePriceLevel)
                {
                    List<int> carReducePriceItemIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(carReducePriceLevel, ShopItemEffectType.Discount);
                    for (int i = 0; i < carReducePriceItemIDList.Count; i++)
                    {
                        Global.gPlayerData.buyItemDic[carReducePriceItemIDList[i]] = 1;
                    }
                    EventManager.Trigger("RefreshShopOtherList");
                }
            }

            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("maxLockedCarId"))
            {
                // Unlike CompareLocalPlayerData, this does not change the car in use.
                int maxLockedCarId = Util.Str2Int(dataHttp["result"]["roledata"]["maxLockedCarId"].ToString());
                if (Global.gPlayerData.iMaxLockedCarId != maxLockedCarId)
                {
                    Global.gPlayerData.iMaxLockedCarId = maxLockedCarId;
                }
            }

            //获取服务器保存的使用的模型ID
            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("carModelUseId"))
            {
                // The model in use is overwritten with no change check and no refresh event.
                int carModelUseId = Util.Str2Int(dataHttp["result"]["roledata"]["carModelUseId"].ToString());
                Global.gPlayerData.CarModelUseId = carModelUseId;
            }

            //获取服务器保存的车辆模型配车信息
            if (((IDictionary)dataHttp["result"]["roledata"]).Contains("carModelDataList"))
            {
                // The server list arrives as a JSON string of "id;level;videoNum" entries and is
                // parsed as in CompareLocalPlayerData; model IDs already held locally keep their
                // local entry.
                string carModelDataList = dataHttp["result"]["roledata"]["carModelDataList"].ToString();

                JsonData carModelDataListJsonData = LitJson.JsonMapper.ToObject(carModelDataList);
                if (carModelDataListJsonData != null)
                {
                    for (int i = 0; i < carModelDataListJsonData.Count; i++)
                    {
                        JsonData curCarModel = carModelDataListJsonData[i][0];
                        int[] carModelInfo = Util.Str2IntArray(curCarModel.ToString(), ';');
                        CarModelInfo cmi = new CarModelInfo(carModelInfo[0], carModelInfo[1], carModelInfo[2]);

                        if (!Global.gPlayerData.CarModelDataDic.ContainsKey(cmi.ID))
                        {
                            Global.gPlayerData.CarModelDataDic.Add(cmi.ID, cmi);
                        }
                    }
                }
            }
        }
    }
}
