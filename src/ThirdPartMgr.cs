/*
 * Forwards rewarded and interstitial ad requests to ThirdPartTTAds through a shared, lazily
 * created instance. The optional callbacks are passed on as given, so null callbacks reach the ad
 * layer as null.
 */
using UnityEngine;
using LitJson;

using System;
using UnityEngine.Networking;

public class ThirdPartMgr
{
    private static ThirdPartMgr g_Instance = null;

    public static ThirdPartMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ThirdPartMgr();
        }
        return g_Instance;
    }

    /// <summary>
    /// 显示激励广告
    /// </summary>
    public void ShowRewardedAd(Action<bool> onRewardAdBack = null ,Action StartLoadCallBack = null)
    {
        ThirdPartTTAds.ShowRewardedAd(onRewardAdBack, StartLoadCallBack);
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void ShowInterstitialAd(Action onAdClose = null)
    {
        ThirdPartTTAds.ShowInterstitialAd(onAdClose);
    }
}
