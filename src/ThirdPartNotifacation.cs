/*
 * Handles the game's backend traffic for one device. When the component starts, it picks the
 * backend host and sends a login request. The reply fills player, sign-in, country, event and
 * saved-progress state in several shared managers. Static helpers report chip counts, offline-time
 * requests, data clearing, endless-mode start, rank queries, sign-in changes and renames. Every
 * request follows the same steps: build a JSON body keyed by the device identifier, pass that text
 * to Encryption to get a timestamp and a signature, add both to the body, serialize again and POST
 * it. Because the static helpers read the host chosen in Start, they need the component to have
 * started first.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Tools;
using UnityEngine;

/// <summary>
/// Works as a single registered component; the static members hold the one instance and the host
/// URL that every request shares.
/// </summary>
public class ThirdPartNotifacation : MonoBehaviour
{
    /// <summary>
    /// Release host; SelectUrl uses it when LoadingMgr is not in debug mode.
    /// </summary>
    private const string m_cfg_CNTokenUrl = "https://appgame.example/miniGameFB/";

    /// <summary>
    /// Test host; SelectUrl uses it in debug mode, and SendClearServerData always posts to it
    /// whatever SelectUrl chose.
    /// </summary>
    private const string m_cfg_TestCNTokenUrl = "http://test-game.example:8080/miniGameFB/";

    private bool isRecivingNotification;

    private bool tokenSent = true;

    /// <summary>
    /// Set only by RegNotification; while it is non-null, further registrations are refused.
    /// </summary>
    private static ThirdPartNotifacation g_Notice;

    /// <summary>
    /// Stays null until Start runs SelectUrl. In C#, concatenating a null string gives an empty
    /// string, so a request sent earlier goes to the bare endpoint name, such as "option.do", with
    /// no host.
    /// </summary>
    private static string cfg_TokenUrl;

    /// <summary>
    /// Endpoint name appended to cfg_TokenUrl by most requests, including login.
    /// </summary>
    private static string option = "option.do";

    /// <summary>
    /// Endpoint name used only by SendEndLessTime.
    /// </summary>
    private static string enter = "enter.do";
    /// <summary>
    /// Filled by hand in OnHttpLoginBack and stored in ServerMgr.LoginData; the shown code fills
    /// only result, never response or desc.
    /// </summary>
    [Serializable]
    public class TokenDesc
    {
        public ResultDesc result;

        public string response;

        public string desc;
    }
    /// <summary>
    /// OnHttpLoginBack copies playerName, contextID, offLineTime, username and roledata into this;
    /// the country and sign values in the reply go to StorageTool and SignInMgr instead.
    /// </summary>
    [Serializable]
    public class ResultDesc
    {
        public string country;

        public int sign;
        public string username;
        public string playerName;
        public string contextID;

        public PlayerServerData roledata;

        public string STATE;

        public int offLineTime;
    }
    [Serializable]
    public class RoleDataDesc
    {
        public string signTime;
        public string saveDBTime;   // 保存数据时间
        public string token;
    }

    private struct SendLogOutDesc
    {
        public string opType;
        public string sync;
        public string playerID;
        public string score;
        public string delayTime;
        public string gameID;
        public string gains;
        public string currentTime;
        public string timestamp;
        public string signature;
    }
    /// <summary>
    /// JsonMapper writes these fields as JSON keys under their exact names, so renaming a field
    /// changes the request the server receives.
    /// </summary>
    private struct SendRenameDesc
    {
        public string opType; // 任务类型标签
        public string sync;
        public string playerID;
        public string gameID;
        public string playerName;
        public string timestamp;
        public string signature;
    }
    /// <summary>
    /// sign carries "1" or "0"; ReportTurnSign sets it from a bool.
    /// </summary>
    private struct SendSignDesc
    {
        public string opType;
        public string sync;
        public string playerID;
        public string gameID;
        public string sign;
        public string timestamp;
        public string signature;
    }
    /// <summary>
    /// Body of the login request built in SendAndroidLogin; token is sent empty there.
    /// </summary>
    private struct SendTokenDesc
    {
        public string opType;
        public string sync;
        public string playerID;
        public string playerName;
        public string gameID;
        public string os;
        public string device; // 传个固定值（android、iphone），区分是否为安卓版本或ios版本
        public string token;
        public string timestamp;
        public string signature;
        public string version;
    }
    /// <summary>
    /// Registers the component on the given object's GameObject the first time it is called. If
    /// trans is null, nothing is stored, so a later call can still register.
    /// </summary>
    public static void RegNotification(Transform trans = null)
    {
        if (g_Notice != null)
        {
            Debugger.LogWarning("已经注册过了");
            return;
        }
        if (trans != null)
        {
            g_Notice = trans.gameObject.AddMissingComponent<ThirdPartNotifacation>();
        }
    }

    #region 芯片改变
    /// <summary>
    /// 发送次数
    /// </summary>
    /// <param name="join_count"></param>
    /// <param name="join_state"></param>
    public static void SendChipNum(int join_count, int join_state, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        JsonData tempData = new JsonData();
        tempData["opType"] = "CHIP";
        // sync is written as a JSON boolean here, while ReportTurnSign and RequestRankData send it
        // as the string "true".
        tempData["sync"] = false;

        tempData["playerID"] = SystemInfo.deviceUniqueIdentifier;
        tempData["gameID"] = "YOUR_GAME_ID";

        tempData["join_count"] = join_count;
        tempData["join_state"] = join_state;
        try
        {
            //加密
            string encryptionData = tempData.ToJson();
            // The signature covers the body before timestamp and signature are added; ar[0] is
            // used as the timestamp and ar[1] as the signature, and both are then added and the
            // body serialized again. Any field added after this point is sent but not signed.
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = tempData.ToJson();
            Debugger.Log("SendJson:{0} url={1}", jsonData, cfg_TokenUrl + option);
            // A null callback falls back to OnHttpBack or OnHttpFail, which only log, so the
            // caller gets no reply unless it passes its own handlers.
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("发送抽奖次数数据有问题 error={0}", e);
        }
    }
    #endregion
    #region 获取离线时间
    /// <summary>
    /// 获取离线时间
    /// </summary>
    public static void GetOffLineTime(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        JsonData tempData = new JsonData();
        // Uses opType CALLBACK with sync true; the reply text reaches SuccessCallback unparsed, so
        // reading the offline time is up to the caller.
        tempData["opType"] = "CALLBACK";
        tempData["sync"] = true;

        tempData["playerID"] = SystemInfo.deviceUniqueIdentifier;
        tempData["gameID"] = "YOUR_GAME_ID";

        try
        {
            //加密
            string encryptionData = tempData.ToJson();
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = tempData.ToJson();
            Debugger.Log("SendJson:{0} url={1}", jsonData, cfg_TokenUrl + option);
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,           
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("请求离线时间数据有问题 error={0}", e);
        }
    }
    #endregion
    #region 清库
    /// <summary>
    /// 清库
    /// </summary>
    public static void SendClearServerData(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        // Unlike the option.do requests, this body has no opType or sync field; only playerID and
        // gameID are signed.
        JsonData tempData = new JsonData();

        tempData["playerID"] = SystemInfo.deviceUniqueIdentifier;
        tempData["gameID"] = "YOUR_GAME_ID";

        try
        {
            //加密
            string encryptionData = tempData.ToJson();
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = tempData.ToJson();
            Debugger.Log("SendJson:" + jsonData);
            // Posted to the test host's clear.do, whatever cfg_TokenUrl holds.
            HttpTool.GetInstance().Post(m_cfg_TestCNTokenUrl + "clear.do",
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("清库有问题 error={0}", e);
        }
    }
    #endregion

    #region 记录无尽模式的开始时间
    /// <summary>
    /// 发送玩家进入无尽模式的开始时间
    /// </summary>
    /// <param name="SuccessCallback"></param>
    /// <param name="ErrorCallBack"></param>
    public static void SendEndLessTime(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        // The body carries no start time; only the player and game ids are signed and posted to
        // enter.do.
        JsonData tempData = new JsonData();

        tempData["playerID"] = SystemInfo.deviceUniqueIdentifier;
        tempData["gameID"] = "YOUR_GAME_ID";

        try
        {
            //加密
            string encryptionData = tempData.ToJson();
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = tempData.ToJson();
            Debugger.Log("SendJson:" + jsonData);
            HttpTool.GetInstance().Post(cfg_TokenUrl + enter,
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("记录无尽模式的开始时间有问题 error={0}", e);
        }
    }
    #endregion

    #region 排行榜数据请求
    /// <summary>
    /// 排行榜数据请求
    /// </summary>
    /// <param name="SuccessCallback"></param>
    /// <param name="ErrorCallBack"></param>
    public static void RequestRankData(RankType type, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        JsonData tempData = new JsonData();
        tempData["opType"] = "RANK";
        tempData["playerID"] = SystemInfo.deviceUniqueIdentifier;
        // The RankType value is sent as its integer, so reordering the enum changes which ranking
        // the server returns.
        tempData["type"] = (int)type;
        tempData["gameID"] = "YOUR_GAME_ID";
        // sync is the string "true" here, not a JSON boolean.
        tempData["sync"] = "true";

        try
        {
            //加密
            string encryptionData = tempData.ToJson();
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = tempData.ToJson();
            Debugger.Log("SendJson:" + jsonData);
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError(" 请求排行榜信息有问题 error={0}", e);
        }
    }
    #endregion

    public void IosDeviceTokenCallBack(string state)
    {
        // Strips angle brackets and spaces, then lowercases; for example "<AB12 CD34>" becomes
        // "ab12cd34".
        string data = state.Replace("<", string.Empty).Replace(">", string.Empty).Replace(" ", string.Empty).ToLower();
        JsonData tempData = new JsonData();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        tempData["opType"] = "TOKEN";
        // playerID comes from TalkingDataGA.GetDeviceId here, while every other request uses
        // SystemInfo.deviceUniqueIdentifier.
        tempData["playerID"] = TalkingDataGA.GetDeviceId();
        tempData["gameID"] = "YOUR_GAME_ID";
        tempData["sync"] = "false";
        tempData["token"] = data;
        try
        {
            //加密
            string encryptionData = JsonMapper.ToJson(tempData);
            ArrayList ar = Encryption.getEncryptionResults(encryptionData);
            tempData["timestamp"] = ar[0].ToString();
            tempData["signature"] = ar[1].ToString();

            string jsonData = JsonMapper.ToJson(tempData);
            // The result is posted with the log-only default handlers, so nothing here reacts to
            // the server's reply.
            Debugger.Log("IosDeviceTokenCallBack={0},json={1}", state, jsonData);
            Tools.HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                OnHttpBack, OnHttpFail, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("获取iostoken回调有问题 error={0}", e);
        }
    }

    /// <summary>
    /// SelectUrl must run before SendAndroidLogin, because the login URL is built from
    /// cfg_TokenUrl.
    /// </summary>
    private void Start()
    {

        SelectUrl();
        SendAndroidLogin();
    }

    private void SelectUrl()
    {
        // Reads LoadingMgr.Inst, so that instance must exist before this component starts.
        if (LoadingMgr.Inst.isDebug)
        {
            cfg_TokenUrl = m_cfg_TestCNTokenUrl;
        }
        else
        {
            cfg_TokenUrl = m_cfg_CNTokenUrl;
        }
    }

    private void SendAndroidLogin()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        SendTokenDesc sendData = new SendTokenDesc();
        sendData.opType = "LOGIN";
        sendData.sync = "true";
        sendData.playerID = SystemInfo.deviceUniqueIdentifier;
        // The installer name is sent as playerName; the name the server returns in its reply
        // overwrites Global.gPlayerData.sPlayerName.
        sendData.playerName = Application.installerName;
        sendData.gameID = "YOUR_GAME_ID";
        sendData.os = "android";
        // Builds model, a slash, then width*height, e.g. "ModelX/1080*1920".
        sendData.device = SystemInfo.deviceModel + "/" + Screen.width + "*" + Screen.height;
        sendData.token = string.Empty;
        sendData.version = Application.version;
        // The signed text is the struct serialized while timestamp and signature are still unset.
        string msg = JsonMapper.ToJson(sendData);
        try
        {
            //加密
            ArrayList ar = Encryption.getEncryptionResults(msg);
            sendData.timestamp = ar[0].ToString();
            sendData.signature = ar[1].ToString();

            string jsonData = JsonMapper.ToJson(sendData);
            Debugger.Log("SendJson:" + jsonData + "----cfg_TokenUrl=" + cfg_TokenUrl);
            // Unlike the other requests, this uses dedicated handlers: OnHttpLoginBack fills game
            // state and OnHttpLoginFail only logs.
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                OnHttpLoginBack, OnHttpLoginFail, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("安卓登录有问题  error={0}", e);
        }
    }

    /// <summary>
    /// Parses the login reply into shared state. Every field inside result is optional: only keys
    /// that are present are copied, and absent ones keep their defaults. ServerMgr.LoginData is
    /// always set after the reply is parsed, but ServerMgr.ServerData is replaced only when
    /// roledata is present. No try block surrounds this parsing.
    /// </summary>
    private static void OnHttpLoginBack(string www)
    {
        Debugger.Log("OnHttpLoginBack:" + www);
        // The code indexes tempData["result"] without checking for it, so it expects a result
        // object in every reply.
        JsonData tempData = JsonMapper.ToObject(www);
        TokenDesc tokenDesc = new TokenDesc();
        tokenDesc.result = new ResultDesc();
        // Only an exact match with the literal in the check stores that value; any other country
        // stores the alternative value, and a missing key leaves StorageTool.g_Country unchanged.
        if (((IDictionary)tempData["result"]).Contains("country"))
        {
            string country = tempData["result"]["country"].ToString();
            if (country == "中国")
            {
                StorageTool.g_Country = "中国";
            }
            else
            {
                StorageTool.g_Country = "其他";
            }
        }
        if (((IDictionary)tempData["result"]).Contains("playerName"))
        {
            string playerName = tempData["result"]["playerName"].ToString();
            tokenDesc.result.playerName = playerName;
            Global.gPlayerData.sPlayerName = playerName;
        }
        if (((IDictionary)tempData["result"]).Contains("contextID"))
        {
            string contextID = tempData["result"]["contextID"].ToString();
            tokenDesc.result.contextID = contextID;
            // contextID becomes the player's sPlayerID, while requests keep identifying the player
            // by device identifier.
            Global.gPlayerData.sPlayerID = contextID;
        }
        if (((IDictionary)tempData["result"]).Contains("offLineTime"))
        {
            // Kept only in LoginData.result; nothing here acts on the offline time directly.
            int offLineTime = Util.Str2Int(tempData["result"]["offLineTime"].ToString());
            tokenDesc.result.offLineTime = offLineTime;
        }
        if (((IDictionary)tempData["result"]).Contains("username"))
        {
            string useName = tempData["result"]["username"].ToString();
            tokenDesc.result.username = useName;
        }
        if (((IDictionary)tempData["result"]).Contains("sign"))
        {
            int isSign = Util.Str2Int(tempData["result"]["sign"].ToString());
            // Only the value 1 marks the player as signed in. The RefreshSignState event fires
            // after the flag is set, so listeners read the new value.
            SignInMgr.GetInstance().IsSignIn = isSign == 1;

            EventManager.Trigger("RefreshSignState");
        }
        if (((IDictionary)tempData["result"]).Contains("roledata"))
        {
            // Serializes the roledata node and parses it again, giving a separate JsonData that
            // the Contains checks below run against.
            string roleDataString = tempData["result"]["roledata"].ToJson();
            JsonData roleDataJson = JsonMapper.ToObject(roleDataString);
            // Starts from a fresh PlayerServerData, so any field missing from the reply keeps its
            // default and does not merge with earlier server data.
            PlayerServerData roleData = new PlayerServerData();
            if (((IDictionary)roleDataJson).Contains("distanceMax"))
            {
                float distanceMax = Util.Str2Float(roleDataJson["distanceMax"].ToString());
                roleData.distanceMax = distanceMax;
            }

            if (((IDictionary)roleDataJson).Contains("playerLevel"))
            {
                int playerLevel = Util.Str2Int(roleDataJson["playerLevel"].ToString());
                roleData.playerLevel = playerLevel;
            }
            if (((IDictionary)roleDataJson).Contains("taskInfoList"))
            {
                // Task, car, car-buy and car-model lists are kept as the node's ToString text;
                // they are stored as strings, not parsed here.
                string taskInfoList = roleDataJson["taskInfoList"].ToString();
                roleData.taskInfoList = taskInfoList;
            }
            if (((IDictionary)roleDataJson).Contains("carReducePriceLevel"))
            {
                int carReducePriceLevel = Util.Str2Int(roleDataJson["carReducePriceLevel"].ToString());
                roleData.carReducePriceLevel = carReducePriceLevel;
            }
            if (((IDictionary)roleDataJson).Contains("maxLockedCarId"))
            {
                int maxLockedCarId = Util.Str2Int(roleDataJson["maxLockedCarId"].ToString());
                roleData.maxLockedCarId = maxLockedCarId;
            }
            if (((IDictionary)roleDataJson).Contains("fiveEarningTime"))
            {
                int fiveEarningTime = Util.Str2Int(roleDataJson["fiveEarningTime"].ToString());
                roleData.fiveEarningTime = fiveEarningTime;
            }
            if (((IDictionary)roleDataJson).Contains("carInfoList"))
            {
                JsonData carInfoList = roleDataJson["carInfoList"];
                roleData.carInfoList = carInfoList.ToString();
            }
            if (((IDictionary)roleDataJson).Contains("carAddBuffLevel"))
            {
                int carAddBuffLevel = Util.Str2Int(roleDataJson["carAddBuffLevel"].ToString());
                roleData.carAddBuffLevel = carAddBuffLevel;
            }
            if (((IDictionary)roleDataJson).Contains("mapLevel"))
            {
                int mapLevel = Util.Str2Int(roleDataJson["mapLevel"].ToString());
                roleData.mapLevel = mapLevel;
            }
            if (((IDictionary)roleDataJson).Contains("matchMapLevel"))
            {
                int matchMapLevel = Util.Str2Int(roleDataJson["matchMapLevel"].ToString());
                roleData.matchMapLevel = matchMapLevel;
            }

            if (((IDictionary)roleDataJson).Contains("diamond"))
            {
                int diamond = Util.Str2Int(roleDataJson["diamond"].ToString());
                roleData.diamond = diamond;
            }
            if (((IDictionary)roleDataJson).Contains("adCoin"))
            {
                int adCoin = Util.Str2Int(roleDataJson["adCoin"].ToString());
                roleData.adCoin = adCoin;
            }
            if (((IDictionary)roleDataJson).Contains("join_count"))
            {
                int join_count = Util.Str2Int(roleDataJson["join_count"].ToString());
                roleData.join_count = join_count;
            }
            // join_state goes straight to UniWebViewMgr and is not stored in roleData, unlike
            // join_count.
            if (((IDictionary)roleDataJson).Contains("join_state"))
            {
                int join_state = Util.Str2Int(roleDataJson["join_state"].ToString());
                UniWebViewMgr.GetInstance().join_state = join_state;
            }
            if (((IDictionary)roleDataJson).Contains("spinFreeNum"))
            {
                int spinFreeNum = Util.Str2Int(roleDataJson["spinFreeNum"].ToString());
                roleData.spinFreeNum = spinFreeNum;
            }
            // event is stored in roleData and also opens UniWebViewMgr when it equals 1; any other
            // value closes it.
            if (((IDictionary)roleDataJson).Contains("event"))
            {
                int state = Util.Str2Int(roleDataJson["event"].ToString());
                roleData.eventOpen = state;
                UniWebViewMgr.GetInstance().IsOpen = state == 1 ? true : false;
            }
            if (((IDictionary)roleDataJson).Contains("distanceRaceNum"))
            {
                int distanceRaceNum = Util.Str2Int(roleDataJson["distanceRaceNum"].ToString());
                roleData.distanceRaceNum = distanceRaceNum;
            }
            if (((IDictionary)roleDataJson).Contains("money"))
            {
                // The money value is kept as a string.
                string money = roleDataJson["money"].ToString();
                roleData.money = money;
            }
            if (((IDictionary)roleDataJson).Contains("twoSpeedTime"))
            {
                int twoSpeedTime = Util.Str2Int(roleDataJson["twoSpeedTime"].ToString());
                roleData.twoSpeedTime = twoSpeedTime;
            }
            if (((IDictionary)roleDataJson).Contains("carBuyNumList"))
            {
                string carBuyNumList = roleDataJson["carBuyNumList"].ToString();
                roleData.carBuyNumList = carBuyNumList;
            }

            if (((IDictionary)roleDataJson).Contains("parkingPlace"))
            {
                int parkingPlace = Util.Str2Int(roleDataJson["parkingPlace"].ToString());
                roleData.parkingPlace = parkingPlace;
            }

            if (((IDictionary)roleDataJson).Contains("carModelUseId"))
            {
                int carModelUseId = Util.Str2Int(roleDataJson["carModelUseId"].ToString());
                roleData.carModelUseId = carModelUseId;
            }
            if (((IDictionary)roleDataJson).Contains("carModelDataList"))
            {
                JsonData carModelDataList = roleDataJson["carModelDataList"];
                roleData.carModelDataList = carModelDataList.ToString();
            }

            // The same roleData object goes into both LoginData.result.roledata and
            // ServerMgr.ServerData.
            tokenDesc.result.roledata = roleData;

            ServerMgr.GetInstance().ServerData = roleData;
        }

        // Ads are set up after every parsed login reply, whether or not roledata was present; a
        // failed login never reaches this call.
        LoadingMgr.InitAds();
        ServerMgr.GetInstance().LoginData = tokenDesc;

        // JudgeServerData runs at most once: the flag is set before the call. If tables are not
        // loaded yet, this reply leaves the judgement undone.
        if (!ServerMgr.GetInstance().IsJudgeData && ServerMgr.GetInstance().IsLoadingTables)
        {
            ServerMgr.GetInstance().IsJudgeData = true;
            ServerMgr.GetInstance().JudgeServerData();
        }
    }

    /// <summary>
    /// A failed login is only logged; no state is set and no retry is made, so LoginData and
    /// ServerData keep their earlier values.
    /// </summary>
    private static void OnHttpLoginFail(string error)
    {
        Debugger.Log("OnHttpLoginFail" + error);
    }

    /// <summary>
    /// Default success handler for requests sent without a callback; it only logs the reply.
    /// </summary>
    private static void OnHttpBack(string www)
    {
        Debugger.Log("Http Back:" + www);

    }
    private static void OnHttpFail(string error)
    {
        Debugger.Log("Http fail" + error);
    }

    #region 回合更改签到状态记录
    /// <summary>
    /// 回合更改签到状态记录
    /// 该条命令用于修改玩家的签到状态
    /// </summary>
    /// <param name="isSign"></param>
    /// <param name="SuccessCallback"></param>
    /// <param name="ErrorCallBack"></param>
    public static void ReportTurnSign(bool isSign, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";


        SendSignDesc predata;
        predata = new SendSignDesc();
        predata.opType = "SIGN";
        predata.playerID = SystemInfo.deviceUniqueIdentifier;
        predata.sync = "true";
        predata.gameID = "YOUR_GAME_ID";
        // A bool becomes "1" or "0", matching the value 1 that OnHttpLoginBack treats as signed
        // in.
        predata.sign = isSign ? "1" : "0";

        try
        {
            // Serialized while timestamp and signature are still unset; that text is what
            // Encryption signs.
            string msg = JsonMapper.ToJson(predata);
            //加密
            ArrayList ar = Encryption.getEncryptionResults(msg);
            predata.timestamp = ar[0].ToString();
            predata.signature = ar[1].ToString();

            string jsonData = JsonMapper.ToJson(predata);
            Debugger.Log("SendJson:" + jsonData);
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("ReportTurnSign有问题 error={0}", e);
        }
    }
    #endregion

    #region 改名
    public static void SendRename(string name, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";

        SendRenameDesc predata;
        predata = new SendRenameDesc();
        predata.opType = "RENAME";
        predata.playerID = SystemInfo.deviceUniqueIdentifier;
        // Sent with sync "false", while the sign-in report sends "true".
        predata.sync = "false";
        predata.gameID = "YOUR_GAME_ID";
        // The name is sent as given; no empty or length check is made here, and
        // Global.gPlayerData.sPlayerName is not updated.
        predata.playerName = name;

        try
        {
            string msg = JsonMapper.ToJson(predata);
            //加密
            ArrayList ar = Encryption.getEncryptionResults(msg);
            predata.timestamp = ar[0].ToString();
            predata.signature = ar[1].ToString();

            string jsonData = JsonMapper.ToJson(predata);
            // Logs through Unity's Debug.Log, not Debugger.Log as the other requests do.
            Debug.Log("SendJson:" + jsonData);
            HttpTool.GetInstance().Post(cfg_TokenUrl + option,
                System.Text.Encoding.Default.GetBytes(jsonData),
                SuccessCallback == null ? OnHttpBack : SuccessCallback,
                ErrorCallBack == null ? OnHttpFail : ErrorCallBack, headers);
        }
        catch (Exception e)
        {
            Debugger.LogError("改名有问题  error = {0}", e);
        }
    }
    #endregion 改名

    #region 回合更改转盘时间记录
    /// <summary>
    /// 回合更改转盘时间记录
    /// </summary>
    /// <param name="fLastTime"></param>
    /// <param name="gains"></param>
    /// <param name="SuccessCallback"></param>
    /// <param name="ErrorCallBack"></param>
    public static void ReportTurnTableLastTime(float fLastTime, decimal gains, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
    {
    }
    #endregion

}
