/*
 * Wraps a third-party screen-recording and video-share SDK behind a lazily created singleton.
 * StartRecordVideo checks device support and starts recording with two callbacks, and within this
 * class only those callbacks set m_IsRecordSucceed and m_LastPath. EndRecordVideo stops the
 * recording. ShareVideoToDouYin shares the last recorded file with a title and a launch scheme,
 * and it refuses until a finish callback has marked a success. The order is therefore start, end,
 * wait for the finish callback, then share.
 */
using System.Linq;
using UnityEngine;

public class DouYinShareMgr
{
    private static DouYinShareMgr g_Instance = null;
    public static DouYinShareMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new DouYinShareMgr();
        }
        return g_Instance;
    }

    private string m_LastPath;
    private bool m_IsRecordSucceed = false;

    public string Key = "YOUR_AES_KEY";

    public DouYinShareMgr()
    {
    }

    /// <summary>
    /// Returns whether recording started. On devices that cannot record, it only logs and returns
    /// false.
    /// </summary>
    public bool StartRecordVideo()
    {
        bool isCanRecord = ThirdPartDouYinShare.GetInstance().IsCanRecord();
        if (isCanRecord)
        {
            ThirdPartDouYinShare.GetInstance().Record(ThirdPartDouYinShare.RecordType.Start, FinishCallBack, FailCallBack);
        }
        else
        {
            Debugger.Log("无法录屏，当前设备不支持");
        }
        return isCanRecord;
    }

    public void EndRecordVideo()
    {
        ThirdPartDouYinShare.GetInstance().Record(ThirdPartDouYinShare.RecordType.Finish, null, null);
    }

    public void ShareVideoToDouYin()
    {
        // The flag stays true after a share, so the same file can be shared again until a later
        // recording fails.
        if (!m_IsRecordSucceed)
        {
            Debugger.Log("录制失败，无法分享！");
            return;
        }
        string title = "全民漂移游戏站";
        string content = string.Empty;
        string app_id = "YOUR_DOUYIN_APP_ID";
        string game_id = "YOUR_GAME_ID";
        string game_device_id = SystemInfo.deviceUniqueIdentifier;

        string start_page = "pages/share/returns/index?from=client_game&game_id={0}&game_device_id={1}&ttgame_showcase_mgr_obj_id=3001&entrance_id=2";
        string subStart_page = string.Format(start_page, game_id, game_device_id);
        // The inner page path is escaped so that its own ?, & and = characters stay inside the
        // start_page value rather than becoming parameters of the outer scheme.
        subStart_page = WWW.EscapeURL(subStart_page);
        string subScheme = "sslocal://microapp?app_id={0}&launch_from=feed_ad&start_page=";
        string scheme = string.Format(subScheme, app_id);
        scheme += subStart_page;

        ThirdPartDouYinShare.GetInstance().ShareVideoToDouYin(m_LastPath, ShareSucceedCallback, ShareFailCallBack, title, content, app_id, scheme);
    }

    private void ShareFailCallBack(int code, string msg)
    {
        Debugger.Log("ShareFailCallBack code={0},msg={1}", code, msg);
    }

    private void ShareSucceedCallback(bool isSucceed)
    {
        Debugger.Log("ShareSucceedCallback isSucceed={0}", isSucceed);
    }

    private void FailCallBack(int code, string msg)
    {
        m_IsRecordSucceed = false;
        Debugger.Log("FailCallBack code={0},msg={1}", code, msg);
    }

    private void FinishCallBack(string path)
    {
        Debugger.Log("FinishCallBack path={0}", path);
        m_IsRecordSucceed = true;
        m_LastPath = path;
    }
}
