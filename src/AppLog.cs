/*
 * Forwards analytics calls from static game code to a native Android object through one hidden
 * component that persists across scenes. Init must run first: it creates that component once and
 * builds the Java object. Until then, OnEvent, OnPause and OnResume return silently. Every
 * instance method also skips its Java call while the object is null.
 */
using UnityEngine;

public class AppLog : MonoBehaviour
{
    /// <summary>
    /// Set once by Init and never cleared; the static entry points test whether it is null to
    /// decide if anything is forwarded.
    /// </summary>
    private static AppLog g_Instance = null;
    const int cfg_AID = 158435;
    const string cfg_Name = "qmpy3d";
    const string cfg_ChannelID = "Main";    //渠道标识
    /// <summary>
    /// Shared Java-side object that every native call goes through; each call is skipped while it
    /// is null.
    /// </summary>
    static AndroidJavaObject m_JClass = null;

    public static void Init()
    {
        if(g_Instance == null)
        {
            GameObject own = new GameObject(typeof(AppLog).Name);
            g_Instance = own.AddComponent<AppLog>();
            // Keeps the holder object alive across scene loads, so later scenes still reach the
            // same instance.
            DontDestroyOnLoad(own);
            g_Instance.InitAndroid(cfg_AID, cfg_Name, cfg_ChannelID);
        }
    }

    public static void OnEvent(string EventName, string param)
    {
        if(g_Instance == null)
        {
            return;
        }
        g_Instance.OnEventAndroid(EventName, param);
    }

    public static void OnPause()
    {
        if( g_Instance != null )
        {
            g_Instance.OnPauseAndroid();
        }
    }

    public static void OnResume()
    {
        if( g_Instance != null )
        {
            g_Instance.OnResumeAndroid();
        }
    }

    //Android

    const string cfg_ClassName = "com.quararix.ads.unitysdk.Unity2Android";

    static void InitAndroid()
    {
        m_JClass = new AndroidJavaObject(cfg_ClassName);
    }

    /// <summary>
    /// Replaces any object made by the static InitAndroid, then passes the id, name and channel to
    /// the plugin's AppLogInit.
    /// </summary>
    public void InitAndroid(int Aid, string appName, string channel)
    {
        m_JClass = new AndroidJavaObject(cfg_ClassName);
        m_JClass.Call("AppLogInit", Aid, appName, channel);
    }
    
    public void OnEventAndroid(string Event, string param)
    {
        if(m_JClass!=null)
        {
            m_JClass.Call("OnAppLogEvent", Event, param);
        }
    }

    public void OnResumeAndroid()
    {
        if( m_JClass != null )
        {
            m_JClass.Call("OnAppLogResume");
        }
    }

    public void OnPauseAndroid()
    {
        if( m_JClass != null )
        {
            m_JClass.Call("OnAppLogPause");
        }
    }

    public void setRegisterAndroid(string method, bool is_success)
    {
        if( m_JClass != null )
        {
            m_JClass.Call("setAppLogRegister", method, is_success );
        }
    }

    /// <summary>
    /// Arguments reach the Java method positionally, so its parameter list must match this order,
    /// including the two ints and the bool mixed among the strings.
    /// </summary>
    public void setPurchaseAndroid(string content_type, string content_name, string content_id, int content_num, string payment_channel, string currency, bool is_success, int currency_amount)
    {
        if( m_JClass != null )
        {
            m_JClass.Call("setAppLogPurchase", content_type, content_name, content_id, content_num, payment_channel, currency, is_success, currency_amount );
        }
    }

    public void setUpdateLevelAndroid(int level)
    {
        if( m_JClass != null )
        {
            m_JClass.Call("setAppLogUpdateLevel", level );
        }
    }

    public void setUserUniqueIDAndroid(string id)
    {
        if( m_JClass != null )
        {
            m_JClass.Call("setAppLogUserUniqueID", id );
        }
    }

    //for Android->Unity
    public void FromAndroid(string log)
    {
        // Receives text from the Android side and only writes it to the Unity log with an
        // "AppLog:" prefix.
        Debug.Log("AppLog:" + log);
    }
    
}
