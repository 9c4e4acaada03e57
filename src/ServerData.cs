/*
 * Data sent to and read from the game server and the purchase check. The field names are the JSON
 * keys: LitJson's JsonMapper maps public fields by name, and JsonUtility reads [Serializable] public
 * fields by name.
 */
using System;

/// <summary>
/// The player's record on the server. The lists (carInfoList, taskInfoList, carBuyNumList,
/// carModelDataList) are JSON text inside the record. opType to signature are filled by
/// ServerMgr.SendHttpToServer just before sending.
/// </summary>
public class PlayerServerData
{
    public string money;
    public int diamond;
    public int adCoin;
    public int join_count;
    public int playerLevel;
    public int maxLockedCarId;
    public int parkingPlace;
    public string carInfoList;
    public int spinFreeNum;
    public int distanceRaceNum;
    public double distanceMax;
    public int mapLevel;
    public int matchMapLevel;
    public string taskInfoList;
    public string carBuyNumList;
    public int carAddBuffLevel;
    public int carReducePriceLevel;
    public int twoSpeedTime;
    public int fiveEarningTime;
    public int carModelUseId;
    public string carModelDataList;
    public int eventOpen;

    public string opType;
    public string playerID;
    public string gameID;
    public string sync;
    public string timestamp;
    public string signature;
}

/// <summary>
/// One parking slot in the old carInfoList form: the level of the car in it.
/// </summary>
public class CarInfo
{
    public int level;
}

/// <summary>
/// One task in the old taskInfoList form; isComplate and isGet are 1 for yes.
/// </summary>
public class TaskInfo
{
    public int taskID;
    public int isComplate;
    public int curNum;
    public int isGet;
}

/// <summary>
/// One car in the old carBuyNumList form: how many times car carID was bought.
/// </summary>
public class CarBuyNum
{
    public int carID;
    public int buyNum;
}

/// <summary>
/// A store receipt; Payload is the platform's receipt text.
/// </summary>
[Serializable]
public class IAPReceipts
{
    public string Payload;
}

/// <summary>
/// The payload of a Google Play receipt.
/// </summary>
[Serializable]
public class GooglePayload
{
    public string json;
    public string signature;
}

/// <summary>
/// The purchase check sent for a Google Play receipt.
/// </summary>
[Serializable]
public class GoogleSendJson
{
    public string sid;
    public string uid;
    public string code;
    public string role_name;
    public string purchase_data;
    public string receipt;
}

/// <summary>
/// The purchase check sent for an App Store receipt.
/// </summary>
[Serializable]
public class AppleSendJson
{
    public string sid;
    public string uid;
    public string code;
    public string role_name;
    public string receipt;
}
