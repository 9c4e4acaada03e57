/*
 * Starts TalkingData with a fixed app id and channel, then registers the device id as an anonymous
 * account. onEvent hands events straight to TalkingDataGA, and ThirdPartEventTool calls init
 * before any event is sent.
 */
using LitJson;
using UnityEngine;

public class ThirdPartTalkingData : MonoBehaviour
{
    private static string appId = "埋点ID";
    private static string channelId = "TalkingData";

    public static void init()
    {
        TalkingDataGA.OnStart(appId, channelId);
        setAccount();
    }

    /// <summary>
    /// 设置账户
    /// </summary>
    private static void setAccount()
    {
        TDGAAccount account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        account.SetAccountType(AccountType.ANONYMOUS);
    }

    /**
	 * 统计事件
	 */
    public static void onEvent(string Event, System.Collections.Generic.Dictionary<string, object> dic)
    {
        TalkingDataGA.OnEvent(Event, dic);
    }
}
