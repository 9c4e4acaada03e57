/*
 * Race overlay that shows progress, driven by a repeating 0.1-second timer that Refresh starts and
 * Hide stops. In endless mode it shows distance in metres and a one-time new-record label.
 * Otherwise it shows percent progress, and after the finish state it counts up to 100 on its own.
 * The speed labels are filled once per Refresh, and only for map levels inside the configured
 * range.
 */
using Common;
using Game.SceneStates;
using UnityEngine;
using UnityEngine.UI;

public class UIProgress : UIPage
{
    #region 页面控件

    private Text m_ProgressText;
    private Text m_CurText;
    private Text m_maxText;
    private Text m_newRecordText;

    #endregion

    public UIProgress() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/Progress";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_ProgressText = RegistCompent<Text>("ProgressText");
        m_CurText = RegistCompent<Text>("curValueText");
        m_maxText = RegistCompent<Text>("maxValueText");
        m_newRecordText = RegistCompent<Text>("NewRecordText");
        ExtendTool.SetText(m_newRecordText, "NewRecord");
    }

    /// <summary>
    /// Starts at -1 so that the first reading, even 0, is written to the label.
    /// </summary>
    int nProgressCache = -1;
    int addProgress = 0;
    /// <summary>
    /// Last progress seen before the finish state; the count-up after finishing starts from it.
    /// </summary>
    int lastProgress;

    /// <summary>
    /// The label is rewritten only when the distance changes by a whole metre.
    /// </summary>
    int nProgressMileCache = 0;
    bool bIsNewRecordTextShow = false;

    public override void Refresh()
    {
        base.Refresh();
        m_ProgressText.text = string.Empty;
        TimerMgr.Instance.AddTimerRepeat("ProgressKey", 0.1f, UpdateTime);

        if(RaceMgr.Inst.isEndless == true)
        {
            m_CurText.text = string.Empty;
            m_maxText.text = string.Empty;
        }
        else
        {
            string configStr = Excel_Conf.GetConfigStringValue(Excel_Conf.trends_scope);
            // trends_scope holds a minimum and a maximum map level separated by a comma; both
            // bounds are inclusive.
            int[] arrList = Util.Str2IntArray(configStr, ',');
            int nMinMap = arrList[0];
            int nMaxMap = arrList[1];

            int mapLevel = RaceMgr.Inst.GetMapLevel();
            if (mapLevel >= nMinMap && mapLevel <= nMaxMap)
            {
                // The stored speed is scaled by 3600/500, which is 7.2. For example, 10 becomes
                // 72.00 km/h.
                float lastSpeed = Global.gPlayerData.fLastSpeed * 3600 / 500;
                float maxHistorySpeed = Global.gPlayerData.fMaxHistorySpeed * 3600 / 500;//历史最高速度刷新
                m_CurText.text = Util.GetTranslationStr("CurSpeed", lastSpeed.ToString("0.00"), "km/h");
                m_maxText.text = Util.GetTranslationStr("MaxSpeed", maxHistorySpeed.ToString("0.00"), "km/h");
            }
            else
            {
                m_CurText.text = string.Empty;
                m_maxText.text = string.Empty;
            }
        }

        // Reset on each Refresh so the new-record label can show once per run.
        bIsNewRecordTextShow = false;
        m_newRecordText.gameObject.SetActive(false);
    }

    private void UpdateTime()
    {
        // In debug mode the current-speed label is overwritten on every tick with the live car
        // speed.
        if (LoadingMgr.Inst.isDebug && CarMgr.GetInstance().PlayerCar != null)//update for show speed
        {
            m_CurText.text = Util.GetTranslationStr("CurSpeed", CarMgr.GetInstance().PlayerCar.CurMoveSpeed.ToString("0.00"), "km/h");
        }

        if (RaceMgr.Inst.isEndless == true)
        {
            int nCurMile = (int)CarMgr.GetInstance().GetCurRunLength();
            if (nCurMile != nProgressMileCache)
            {
                nProgressMileCache = nCurMile;
                m_ProgressText.text = nProgressMileCache.ToString() + "m";
                // Shown once, the first time the distance passes the stored best endless distance.
                if (!bIsNewRecordTextShow && nCurMile > Global.gPlayerData.iMaxEndlessDistance)
                {
                    bIsNewRecordTextShow = true;
                    m_newRecordText.gameObject.SetActive(true);
                }
            }
            return;
        }
        else
        {
            if (CarMgr.GetInstance().FinishState)
            {
                // Grows by 1 per tick while finished. Example: lastProgress 95 shows 96%, 97% and
                // so on, and holds at 100% from the fifth tick.
                addProgress += 1;
                m_ProgressText.text = System.Math.Min(100, lastProgress + addProgress) + "%";
            }
            else
            {
                // Reset whenever the car is not finished, so each finish count-up restarts from
                // the latest progress.
                addProgress = 0;
                int nProgress = CarMgr.GetInstance().GetCurProgress();
                if (nProgressCache != nProgress)
                {
                    nProgressCache = nProgress;
                    lastProgress = nProgress;
                    m_ProgressText.text = lastProgress + "%";
                }
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        TimerMgr.Instance.Destroy("ProgressKey");
    }
}
