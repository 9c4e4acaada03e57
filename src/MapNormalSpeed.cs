/*
 * Picks the race speed for a level. Inside a configured level range, the speed adapts to the
 * player's results; outside it, the road table's speedmax is used. The range, speed bounds and
 * step sizes are read from Excel_Conf once, at construction. GetSpeed returns the last speed
 * stored in Global.gPlayerData and seeds that data the first time. SetSpeed, called with the race
 * outcome, moves the stored speed up or down.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;

public class MapNormalSpeed {
    private int m_MinMapLevel;              //地图能力恒定变化范围的最小值
    private int m_MaxMapLevel;
    private float m_MinSpeed;
    private float m_MaxSpeed;
    private float m_AddValue;               //自动变化关卡奖励系数
    private float m_ReduceValue;            //自动变化关卡降低系数

    public  MapNormalSpeed()
    {
        InitConfigValue();
    }

    private void InitConfigValue()
    {
        m_MaxSpeed = Excel_Conf.GetConfigFloatValue(Excel_Conf.max_speed);
        m_MinSpeed = Excel_Conf.GetConfigFloatValue(Excel_Conf.min_speed);
        m_AddValue = Excel_Conf.GetConfigFloatValue(Excel_Conf.speed_increase);
        m_ReduceValue = Excel_Conf.GetConfigFloatValue(Excel_Conf.speed_descend);
        string levelString = Excel_Conf.GetConfigStringValue(Excel_Conf.trends_scope);
        // trends_scope is a comma list whose first two integers give the inclusive level range;
        // fewer than two entries make the indexing throw.
        int[] levelArray = Util.Str2IntArray(levelString, ',');

        m_MinMapLevel = levelArray[0];
        m_MaxMapLevel = levelArray[1];
    }

    public float GetSpeed(int mapLevel)
    {
        float mapSpeed = -1;

        if (mapLevel >= m_MinMapLevel && mapLevel <= m_MaxMapLevel)
        {
            float maxHistorySpeed = Global.gPlayerData.fMaxHistorySpeed;    
            float lastSpeed = Global.gPlayerData.fLastSpeed;
            // A last speed of zero means no speed is stored yet. Both stored values are seeded
            // from the level speed, floored at the minimum (the last speed also capped at the
            // maximum), but this first race is run at the minimum.
            if (lastSpeed == 0)
            {
                RoadDesc roadDesc = RaceMgr.Inst.GetRoadDesc(mapLevel);
                Global.gPlayerData.fLastSpeed = Mathf.Min(Mathf.Max(roadDesc.speedmax,m_MinSpeed), m_MaxSpeed);
                Global.gPlayerData.fMaxHistorySpeed = Mathf.Max(roadDesc.speedmax,m_MinSpeed);
                mapSpeed = m_MinSpeed;
            }
            else
            {
                mapSpeed = Global.gPlayerData.fLastSpeed;
            }
        }
        else
        {
            // Outside the range the table's speedmax is returned and no player data changes.
            RoadDesc roadDesc = RaceMgr.Inst.GetRoadDesc(mapLevel);
            mapSpeed = roadDesc.speedmax;          
        }

        return mapSpeed;
    }

    public void SetSpeed(bool isSuccess ,int mapLevel)
    {
        if (mapLevel >= m_MinMapLevel && mapLevel <= m_MaxMapLevel)
        {
            int failCount = Global.gPlayerData.MapFailCount;

            if (isSuccess)
            {                
                // Example with step 0.5: a clean win moves 10 to 10.5 and raises the history
                // maximum to match. After earlier failures, history 12 and last 9 give (12 + 9) /
                // 2 = 10.5 instead.
                if (failCount == 0)
                {
                    Global.gPlayerData.fLastSpeed += m_AddValue;

                    if (Global.gPlayerData.fLastSpeed > Global.gPlayerData.fMaxHistorySpeed)
                    {
                        Global.gPlayerData.fMaxHistorySpeed = Global.gPlayerData.fLastSpeed;
                    }
                }
                else
                {
                    Global.gPlayerData.fLastSpeed = (Global.gPlayerData.fMaxHistorySpeed + Global.gPlayerData.fLastSpeed)/2;
                }
                // Success results never exceed m_MaxSpeed. The fail count is only read here, not
                // changed.
                Global.gPlayerData.fLastSpeed = Mathf.Min(Global.gPlayerData.fLastSpeed, m_MaxSpeed);
            }
            else
            {                
                // Example with step 1 and minimum 8: a loss moves 10 to 9, and a loss at 8.5 stops
                // at 8. The history maximum is left as it is.
                Global.gPlayerData.fLastSpeed -= m_ReduceValue;
                Global.gPlayerData.fLastSpeed = Mathf.Max(m_MinSpeed, Global.gPlayerData.fLastSpeed);
            }            
        }
    }
}
