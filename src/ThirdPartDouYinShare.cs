/*
 * A DontDestroyOnLoad singleton that drives screen recording and DouYin sharing through the Java
 * class cfg_ClassName, using an AndroidJavaObject created in Awake. Record checks a local state
 * machine in CanDoRecordAction, advances the state and calls the matching Java method. The
 * one-string handlers (ShareSuccess, ShareFail, VideoSave, RecordFail, RecordFinish) split their
 * message on '|' and forward the parts to the stored callbacks. Callbacks are kept per request, so
 * a new share or recording start replaces the ones before it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ThirdPartDouYinShare : MonoBehaviour
{
    static ThirdPartDouYinShare g_Instance = null;

    /// <summary>
    /// The action a caller asks for; RecordState tracks what the recorder is doing.
    /// </summary>
    public enum RecordType
    {
        Start,      //开始录制
        Pause,      //暂停录制
        Resume,     //继续录制
        Finish      //结束录制

    }

    enum RecordState
    {
        Invail,     //无法进行录制内容
        Running,    //正在录制
        Pause,      //暂停录制
        Finish      //结束录制
    }

    RecordState m_RecordState = RecordState.Invail;

    Action<bool> m_ShareSuccessAction = null;
    Action<int, string> m_ShareFailAction = null;
    Action<string> m_RecordFinishAction = null;
    Action<int, string> m_RecordFailAction = null;
    /// <summary>
    /// Separator for "code|message" results and for lists of saved video paths.
    /// </summary>
    const char SplitSignal = '|';

    AndroidJavaObject m_Java = null;

    const string cfg_ClassName = "com.quararix.douyinshare.MainActivity";

    /// <summary>
    /// VideoSave appends to this list, and nothing here removes entries.
    /// </summary>
    List<string> m_VideoSavePaths = new List<string>();

    /// <summary>
    /// 单例
    /// </summary>
    /// <returns></returns>
    public static ThirdPartDouYinShare GetInstance()
    {
        // Creates the instance lazily. Calling Init directly always builds a new GameObject and
        // replaces g_Instance.
        if (g_Instance == null)
        {
            Init();
        }
        return g_Instance;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static ThirdPartDouYinShare Init()
    {
        GameObject go = new GameObject("ThirdPartDouYinShare");
        g_Instance = go.AddComponent<ThirdPartDouYinShare>();
        // Keeping the object across scene loads keeps the stored callbacks alive while a recording
        // or share is still running.
        GameObject.DontDestroyOnLoad(go);
        return g_Instance;
    }


    /// <summary>
    /// 录制操作
    /// </summary>
    public void Record(RecordType eType, Action<string> FinishCallBack = null, Action<int, string> FailCallBack = null)
    {
        // Callbacks are taken only on Start, and Pause, Resume and Finish reuse them. A rejected
        // transition reports (-1, "RecordType Invail") to this call's FailCallBack instead of the
        // stored one.
        if (CanDoRecordAction(eType))
        {
            if (eType == RecordType.Start)
            {
                m_RecordFinishAction = FinishCallBack;
                m_RecordFailAction = FailCallBack;
            }
            RecordAndroid(eType);
        }
        else
        {
            if (FailCallBack != null)
                FailCallBack(-1, "RecordType Invail");
        }
    }

    /// <summary>
    /// 分享图片
    /// </summary>
    /// <param name="PicPathList"></param>
    /// <param name="ShareCallback"></param>
    public void SharePicToDouYin(string[] PicPathList, Action<bool> ShareCallback = null, Action<int, string> FailCallBack = null, string AppName = "", string AppDesc = "", string AppID = "", string AppUrl = "")
    {
        // Overwrites any pending share callbacks, so only the latest share hears the result.
        m_ShareSuccessAction = ShareCallback;
        m_ShareFailAction = FailCallBack;

        SharePicAndroid(PicPathList, AppName, AppDesc, AppID, AppUrl);
    }

    /// <summary>
    /// 分享视频
    /// </summary>
    /// <param name="VideoPath"></param>
    /// <param name="ShareCallback"></param>
    public void ShareVideoToDouYin(string VideoPath, Action<bool> ShareCallback = null, Action<int, string> FailCallBack = null, string AppName = "", string AppDesc = "", string AppID = "", string AppUrl = "")
    {
        m_ShareSuccessAction = ShareCallback;
        m_ShareFailAction = FailCallBack;

        ShareVideoAndroid(VideoPath, AppName, AppDesc, AppID, AppUrl);
    }

    /// <summary>
    /// 是否可以录制
    /// </summary>
    public bool IsCanRecord()
    {
        return IsCanRecordAndroid();
    }

    /// <summary>
    /// 获取视频保存路径
    /// </summary>
    /// <returns></returns>
    public string GetDouYinShareDir()
    {
        return GetDouYinShareDirAndroid();
    }

    /// <summary>
    /// Allowed transitions: Invail or Finish to Start, Running to Pause or Finish, Pause to Resume
    /// only. For example, Finish while paused returns false.
    /// </summary>
    bool CanDoRecordAction(RecordType eType)
    {
        bool bRes = false;
        switch (m_RecordState)
        {
            case RecordState.Invail:
            case RecordState.Finish:
                if (eType == RecordType.Start)
                    bRes = true;
                break;
            case RecordState.Running:
                if (eType == RecordType.Pause || eType == RecordType.Finish)
                    bRes = true;
                break;
            case RecordState.Pause:
                if (eType == RecordType.Resume)
                    bRes = true;
                break;
        }
        return bRes;
    }



    void Awake()
    {
        // m_Java is created here, when the component is added, so share and record calls made
        // right after GetInstance find it.
        InitAndroid();
    }


    void ShareSuccess(string StayInDouYin)
    {
        Debug.Log("ShareSuccess");
        bool bSuccess = false;
        // The callback runs only if the message parses as "True" or "False"; any other text is
        // ignored.
        if (bool.TryParse(StayInDouYin, out bSuccess))
        {
            if (m_ShareSuccessAction != null)
            {
                m_ShareSuccessAction(bSuccess);
            }
        }
    }

    void ShareFail(string result)
    {
        Debug.Log("ShareFail:" + result);
        // Expects exactly "code|message", so "3|denied" becomes (3, "denied"). Other shapes are
        // dropped, and a non-numeric code makes Convert.ToInt32 throw.
        string[] strList = result.Split(SplitSignal);
        if (strList != null && strList.Length == 2)
        {
            int nCode = Convert.ToInt32(strList[0]);
            string strMsg = strList[1];

            if (m_ShareFailAction != null)
                m_ShareFailAction(nCode, strMsg);
        }
    }

    void VideoSave(string pathArray)
    {
        Debug.Log("VideoSave:" + pathArray);
        string[] strList = pathArray.Split(SplitSignal);
        // Split always returns at least one element, so every piece is added, including an empty
        // string when the message is empty.
        if (strList != null && strList.Length > 0)
        {
            m_VideoSavePaths.AddRange(strList);
        }
    }

    void RecordFail(string result)
    {
        Debug.Log("RecordFail:" + result);
        // Any failure resets the state to Invail, so Start is accepted again.
        m_RecordState = RecordState.Invail;
        string[] strList = result.Split(SplitSignal);
        if (strList != null)
        {
            int nCode = -1;
            string strMsg = string.Empty;
            // One part gives a message with code -1 and two parts give a code and a message. With
            // three or more parts the callback still runs, but with code -1 and an empty message.
            if (strList.Length == 1)
            {
                strMsg = strList[0];
            }
            else if (strList.Length == 2)
            {
                nCode = Convert.ToInt32(strList[0]);
                strMsg = strList[1];
            }

            if (m_RecordFailAction != null)
                m_RecordFailAction(nCode, strMsg);
        }
    }

    void RecordFinish(string path)
    {
        Debug.Log("RecordFinish:" + path);
        // The state is not changed here because RecordAndroid already set it to Finish when
        // StopRecord was called.
        if (m_RecordFinishAction != null)
            m_RecordFinishAction(path);
    }

    /// <summary>
    /// 安卓初始化
    /// </summary>
    void InitAndroid()
    {
        m_Java = new AndroidJavaObject(cfg_ClassName);
        m_RecordState = RecordState.Invail;
    }

    void RecordAndroid(RecordType eType)
    {
        string functionName = string.Empty;
        // Defaults to the current state. functionName stays empty only for a value outside the
        // four RecordType members, and then no call is made.
        RecordState eChangeState = m_RecordState;
        switch (eType)
        {
            case RecordType.Start:
                functionName = "StartRecord";
                eChangeState = RecordState.Running;
                break;
            case RecordType.Finish:
                functionName = "StopRecord";
                eChangeState = RecordState.Finish;
                break;
            case RecordType.Pause:
                functionName = "PauseRecord";
                eChangeState = RecordState.Pause;
                break;
            case RecordType.Resume:
                functionName = "ResumeRecord";
                eChangeState = RecordState.Running;
                break;
        }

        if (!string.IsNullOrEmpty(functionName))
        {
            // State changes before the Java call; a failure the Java side reports back through
            // RecordFail sets it to Invail.
            m_RecordState = eChangeState;
            m_Java.Call(functionName);
        }

    }

    void SharePicAndroid(string[] PicPathList, string AppName = "", string AppDesc = "", string AppID = "", string AppUrl = "")
    {
        m_Java.Call("DouYinSharePic", javaArrayFromCS(PicPathList), AppName, AppDesc, AppID, AppUrl);
    }

    void ShareVideoAndroid(string VideoPath, string AppName = "", string AppDesc = "", string AppID = "", string AppUrl = "")
    {
        m_Java.Call("DouYinShareVideo", VideoPath, AppName, AppDesc, AppID, AppUrl);
    }

    private AndroidJavaObject javaArrayFromCS(string[] values)
    {
        AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
        // Builds a typed java.lang.String[] through java.lang.reflect.Array, so the paths reach
        // DouYinSharePic as a single array argument. A null values array throws at values.Length.
        AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject>("newInstance", new AndroidJavaClass("java.lang.String"), values.Length);
        for (int i = 0; i < values.Length; ++i)
        {
            arrayClass.CallStatic("set", arrayObject, i, new AndroidJavaObject("java.lang.String", values[i]));
        }
        return arrayObject;
    }

    bool IsCanRecordAndroid()
    {
        // Queries the Java side on every call; the result is not cached.
        return m_Java.Call<bool>("CanRecord");
    }

    string GetDouYinShareDirAndroid()
    {
        return m_Java.Call<string>("GetDouYinVideoDir");
    }
}
