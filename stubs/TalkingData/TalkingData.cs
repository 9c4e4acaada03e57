// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount): records and prints what it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
    // Stand-in only: every event sent, in order (name and a copy of its parameters).
    public static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingDataGA.OnStart appId=" + appId + " channel=" + channelId);
    }

    /// <summary>
    /// This returns Unity's device identifier, while the TalkingData SDK returns its own device ID.
    /// </summary>
    public static string GetDeviceId() { return SystemInfo.deviceUniqueIdentifier; }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        var copy = parameters == null ? null : new Dictionary<string, object>(parameters);
        SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, copy));
        var text = new List<string>();
        if (copy != null) foreach (var kv in copy) text.Add(kv.Key + "=" + kv.Value);
        Debug.Log("TalkingDataGA.OnEvent " + actionId + " {" + string.Join(", ", text.ToArray()) + "}");
    }
}

public enum AccountType { ANONYMOUS }

public class TDGAAccount
{
    readonly string accountId;
    AccountType type;
    TDGAAccount(string accountId) { this.accountId = accountId; }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TDGAAccount.SetAccount " + accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        this.type = type;
        Debug.Log("TDGAAccount " + accountId + " type " + type);
    }
}
