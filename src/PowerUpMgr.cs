#region Header
/**
 * 名称：经济管理器脚本
 * 描述: 封装了经济系统的增益计算
 */
#endregion
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;
using LitJson;

/// <summary>
/// Static helpers for income, prices and free-car drops. They share static state: the last computed
/// income per second and counters for the large free-car box, which carry across calls.
/// </summary>
public class PowerUpMgr
{

    /// <summary>
    /// Sum of output_gold_second over opened cars, set only by getEarnings. FightTimeAddEarnings
    /// pays from whatever value getEarnings last stored.
    /// </summary>
    static decimal m_CarAllEarnings = 0;
    /// <summary>
    /// Counts non-AD drop calls since the last large box. The flag below marks that the large box
    /// is due on the next such call.
    /// </summary>
    static int m_CurDropFreeCarNum;
    static bool m_IsCreateBigFreeBox;
    static float curTime;

    /// <summary>
    /// 计算商店锁了的车辆编号
    /// </summary>
    public static int getShopLockCarId()
    {
        // Looks up the table row of the highest locked car and returns its unlock_buy_gold_level,
        // which is the top id the shop scan uses.
        return Game.TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iMaxLockedCarId).unlock_buy_gold_level;
    }

    // 获取单车收益对添加花费的比值，并找到比值最小的车辆
    public static int getMostCostEffectiveCar()
    {
        int maxid = getShopLockCarId();
        // Scans at most the five ids ending at the top id, clamped at 1. For example, a top id of
        // 3 scans ids 1 to 3.
        int begin = Mathf.Max(maxid - 4, 1);
        int resId = begin;
        decimal min = new decimal(9999999);
        for (int i = begin; i <= maxid; i++)
        {
            decimal price = getShopPirce(i);
            decimal earnings = getCarEarings(i);
            // Price divided by income per second. The smallest ratio wins, and because the test is
            // strict, a tie keeps the lower id.
            decimal division = price / earnings;
            if (division < min)
            {
                min = division;
                resId = i;
            }
        }
        return resId;
    }

    // 获得对应车辆收益
    public static decimal getCarEarings(int carid)
    {
        return Game.TableMgr.GetInstance().GetCarDesc(carid).output_gold_second;
    }

    // 获得购买车价格
    public static decimal getShopPirce(int gunId)
    {
        CarDesc gunDesc = Game.TableMgr.GetInstance().GetCarDesc(gunId);
        // Price grows geometrically with the number of this car already bought, stored at index id
        // minus 1. For example, buy_gold 100, add_gold 1.1 and 2 bought give 100 × 1.21 = 121.
        float addNum = Mathf.Pow(gunDesc.add_gold, Global.gPlayerData.buyCarsNum[gunId -1]);
        
        return gunDesc.buy_gold * (decimal)addNum;
    }

    /// <summary>
    /// 当前车辆收益总计
    /// </summary>
    public static decimal CarAllEarnings
    {
        get
        {
            return m_CarAllEarnings;
        }
    }
    
    /// <summary>
    /// 获得离线总收益
    /// </summary>
    /// <param name="second">按秒算</param>
    /// <returns></returns>
    public static string GetAllCarOfflineEarningsBySecond(int second)
    {
        try
        {
            string retStr = null;

            decimal earningsTotal = 0;

            // Only whole minutes count, so leftover seconds earn nothing; 119 s counts as 1
            // minute.
            int minute = second / 60;
            decimal OneMinteEarnings = getEarnings(UIGameMain.Instance.m_MergeCarMgr._arrayItem);
            // getEarnings sums per-second outputs, so multiplying by 60 gives the per-minute rate.
            // The call also refreshes the cached total.
            decimal MinteEarnings = OneMinteEarnings * 60;
            List<OfflineRewardDesc> offlineRewardDescList = TableMgr.GetInstance().GeOfflineRewardDescList();
            for (int i = 0; i < offlineRewardDescList.Count; i++)
            {
                OfflineRewardDesc desc = offlineRewardDescList[i];
                int min_time = desc.min_time;

                int max_time = desc.max_time;

                float revenue_multiple = desc.revenue_multiple;

                // Tiers are read in table order, and the loop stops at the first tier the time has
                // not passed, so tiers must be sorted by min_time. For example, 90 minutes with
                // tiers 0–60 at ×1 and 60–120 at ×0.5 pays 60 minutes at full rate plus 30 minutes
                // at half rate.
                if(minute > min_time)
                {
                    float overTime = 0f;
                    if(minute >= max_time)
                    {
                        overTime = max_time - min_time;
                    }
                    else
                    {
                        overTime = minute - min_time;
                    }
                    decimal thisTryEearnings = MinteEarnings * (decimal)overTime * (decimal)revenue_multiple;
                    earningsTotal += thisTryEearnings;
                }
                else
                {
                    break;
                }
            }

            // Returns null rather than a zero string when nothing was earned or an exception
            // occurred.
            if (earningsTotal > 0)
            {
                retStr = ExtendTool.GetFormatCoin(earningsTotal, 2);
            }
            Debugger.Log("GetAllCarOfflineEarningsBySecond  second={0},earningsTotal={1}", second, earningsTotal);
            return retStr;
        }
        catch (Exception e)
        {
            Debugger.Log(e);
        }        
        return null;
    }

    /// <summary>
    /// 计算车辆收益值
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public static decimal getEarnings(List<CarItem> arr)
    {
        decimal earnings = 0;
        for (int i = 0, max = arr.Count; i < max; i++)
        {
            // Only opened boxes that hold a car (id above 0) add income.
            if (arr[i].GunId > 0 && arr[i].CarBoxIsOpen)
            {
                earnings += getCarEarings(arr[i].GunId);
            }
        }

        m_CarAllEarnings = earnings;
      
        return earnings;
    }

    #region 买车升高两级

    public static void CheckNeedShowBuyCarFreeLevelUp(CarItem item)
    {
        int maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
        // No free level-up offer is made before the highest locked car id reaches 7.
        if (maxLockedCarId < 7)
        {
            return;
        }

        long newTimeTicks = Global.gPlayerData.NewLastFreeUpgrade;
        DateTime now = DateTime.Now;
        long nowTimeTicks = now.Ticks;
        int freeUpGradeGunTime = Excel_Conf.GetConfigIntValue(Excel_Conf.FreeUpGradeGunTime);
        // A tick is 100 ns, so dividing by 10,000,000 gives whole seconds since the last free
        // upgrade.
        float seconds = (nowTimeTicks - newTimeTicks) / TimeSpan.TicksPerSecond;

        // A stored value of 0 means no free upgrade has happened yet, so the cooldown check is
        // skipped.
        if (newTimeTicks > 0 &&  seconds < freeUpGradeGunTime)
        {
            return;
        }
        //购买车的等级等于当前最高等级
        int shopLockId = getShopLockCarId();
        //计算最高等级和本次升级车的等级差距
        int levelcha = shopLockId - item.GunId;
        // Only cars within five levels of the shop's top id can get an offer. The gap selects the
        // table row that holds the chance.
        if (levelcha > 5)
        {
            return;
        }
        FreeCarsLevelUpDesc desc = Game.TableMgr.GetInstance().GetFreeCarsLevelUpDesc(levelcha);
        // The roll is 0–9999, so freelevelup_chance is in hundredths of a percent; 2500 gives a
        // 25% chance.
        int rdnum = UnityEngine.Random.Range(0, 10000);
        if (rdnum < desc.freelevelup_chance)
        {
            List<object> param = new List<object>();
            // The page receives the level gain first and the bought car second.
            param.Add(desc.plus_level);
            param.Add(item);
            PageMgr.ShowPage<UIFreeUp>(param);
            param = null;
        }
    }

    #endregion

    #region 创建关卡免费车辆（达到关卡上一个大于5的车辆等级生成一辆或者几辆免费车辆落在当前编辑开启的车辆格子上）

    /// <summary>
    /// 创建关卡免费车（num为创建数量） 此处只创建关卡类型的免费车辆，不创建凳子车，凳子车是自动在等级最后面添加一个隐藏的凳子车
    /// </summary>
    /// <param name="num"></param>
    public static void CreateStageFreeCar(int num = 1)
    {
        int freelockcarid = Global.gPlayerData.iMaxLockedCarId;
        StageFreeCarDesc stageFreeCarDesc = Game.TableMgr.GetInstance().GetStageFreeCarDesc(freelockcarid);

        // A level of 0 or less in the row means this stage gives no free car.
        if (stageFreeCarDesc.random_level_01 > 0)
        {
            //缓存车辆，并添加到创建车辆队列
            for (int i = 0; i < num; i++)
            {
                CacheCarData data1 = new CacheCarData();
                data1.Init(stageFreeCarDesc.random_level_01, CarBoxType.Type05, false);
                UIGameMain.Instance.m_MergeCarMgr.AddCacheCarData(data1);
            }
        }
    }

    #endregion

    #region 生成免费车车辆，随机几率不同车辆缓存创建随机出来的车辆
    public static void CreateFreeDropCar(int num = 4, bool isAD = true)
    {
        bool isNeedShowBigFreeBox = false;
        for (int i = 0; i < num; i++)
        {
            // Ids of 0 or less, such as the -1 returned from an empty weight list, produce
            // nothing.
            int carid = GetFreeDropCarID(isAD);
            if (carid > 0)
            {
                if (isAD)
                {
                    CacheCarData data = new CacheCarData();
                    data.Init(carid, CarBoxType.Type02, false);
                    UIGameMain.Instance.m_MergeCarMgr.AddCacheCarData(data);
                    UIGameMain.Instance.IsCanRefreshCacheData = true;
                }
                else
                {
                    //非广告模式下添加车宝箱免费车辆
                    if (!m_IsCreateBigFreeBox)
                    {
                        CacheCarData data = new CacheCarData();
                        data.Init(carid, CarBoxType.Type03, false);
                        // A car is made only when there is free space. Without space the drop is
                        // lost, and the box counter does not advance unless another drop in this
                        // call succeeded.
                        if (UIGameMain.Instance.m_MergeCarMgr.GetNoHaveCarsLength() > 0)
                        {
                            UIGameMain.Instance.m_MergeCarMgr.CreateItem(data, null);

                            if (!isNeedShowBigFreeBox)
                            {
                                isNeedShowBigFreeBox = true;
                            }
                        }
                    }
                    else
                    {
                        isNeedShowBigFreeBox = true;
                    }
                }
            }
        }


        if (!isAD && isNeedShowBigFreeBox)
        {
            // Config values are read once and then cached, with -1 meaning not yet loaded.
            if(m_MaxDropFreeCarNum == -1)
                m_MaxDropFreeCarNum = Excel_Conf.GetConfigIntValue(Excel_Conf.typeBox_4_frequency);
            if(m_UnlockMaxCarLevel == -1)
            m_UnlockMaxCarLevel =Excel_Conf.GetConfigIntValue(Excel_Conf.typeBox_4_unlock_car_level);
            if (Global.gPlayerData.iMaxLockedCarId >= m_UnlockMaxCarLevel)
            {
                // Counts calls, not cars. With a frequency of 3, the third qualifying call marks
                // the box as due. The fourth skips its ordinary drops, queues the box and resets
                // the count to 0.
                m_CurDropFreeCarNum++;

                if (m_IsCreateBigFreeBox)
                {
                    m_IsCreateBigFreeBox = false;
                    m_CurDropFreeCarNum = 0;
                    CacheCarData data = new CacheCarData();
                    // Id -1 stands for the large box itself rather than a specific car level.
                    data.Init(-1, CarBoxType.Type04, false);
                    UIGameMain.Instance.m_MergeCarMgr.AddCacheCarData(data);
                    UIGameMain.Instance.IsCanRefreshCacheData = true;
                }
                else
                {
                    if(m_CurDropFreeCarNum >= m_MaxDropFreeCarNum)
                    {
                        m_IsCreateBigFreeBox = true;
                    }
                }

            }
            Debugger.Log("m_CurDropFreeCarNum={0}", m_CurDropFreeCarNum);
        }
    }

    static int m_MaxDropFreeCarNum = -1;
    static int m_UnlockMaxCarLevel = -1;
    public static int GetFreeDropCarID(bool isAD)
    {
        List<int> weightlist = null;
        List<int> levellist = null;
        int maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
        if (isAD)
        {
            ADCarsDesc Desc = Game.TableMgr.GetInstance().GetADCarsDesc(maxLockedCarId);
            weightlist = Desc.random_weightList;
            levellist = Desc.random_levelList;
        }
        else
        {
            FreeCarsDesc Desc = Game.TableMgr.GetInstance().GetFreeCarsDesc(maxLockedCarId);
            weightlist = Desc.random_weightList;
            levellist = Desc.random_levelList;
        }

        int allweight = 0;
        for (int i = 0; i < weightlist.Count; i++)
        {
            allweight += weightlist[i];
        }

        // Weighted pick. Weights 50, 30 and 20 give a roll in 0–99; a roll of 65 is not under 50
        // but is under 80, so the second level is returned.
        int indexrd = UnityEngine.Random.Range(0, allweight);
        int sumWeight = 0;
        for (int i = 0; i < weightlist.Count; i++)
        {
            sumWeight += weightlist[i];
            if (indexrd < sumWeight)
                return levellist[i];
        }
        // Reached when the list is empty or no weight is positive.
        return -1;
    }

    #endregion

    static decimal m_ShopBuff = 1;

    /// <summary>
    /// 重置商店buff
    /// </summary>
    public static void ResetShotBuff()
    {
        // Multiplier of 1 plus the shop's additive buff; for example, a buff of 0.2 gives 1.2.
        m_ShopBuff = 1 + (decimal)ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Add);
    }
    /// <summary>
    /// 关卡时间金币加成
    /// </summary>
    /// <param name="startTime">ticks</param>
    /// <param name="endTime">ticks</param>
    public static void FightTimeAddEarnings(long  startTime,long endTime)
    {
        // Elapsed time is converted from ticks to whole seconds and paid at the cached per-second
        // income.
        int time = (int)((endTime - startTime) / TimeSpan.TicksPerSecond);
        Global.gPlayerData.nOwnMoney += m_CarAllEarnings * time;
        int freeCartime= Excel_Conf.GetConfigIntValue(Excel_Conf.freeCarsTime);
        // One non-AD free drop is made per full freeCarsTime interval; for example, 125 s with an
        // interval of 30 gives 4 drops.
        int num = time / freeCartime;
        CreateFreeDropCar(num,false);
        if (UIGameMain.Instance != null)
        {
            UIGameMain.Instance.UpdateFreeGetCarTime(time);
        }
    }
}
