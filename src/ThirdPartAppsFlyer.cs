/*
 * Defines the AppsFlyer entry points. init and onEvent have empty bodies, so calls routed here
 * return without effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThirdPartAppsFlyer {
    //客户秘钥ID
    private const string szEventID = "埋点ID";
    //应用ID
    private const string szAppleID = "应用ID";

    /// <summary>
    /// 初始化 
    /// </summary>
    /// <param name="trans"></param>
    public static void init(Transform trans = null) {
    }

    public static void onEvent(string Event, Dictionary<string, string> dic) {
    }
}
