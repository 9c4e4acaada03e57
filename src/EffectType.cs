public enum EffectType
{
    /// <summary>
    /// 跑车掉落特效
    /// </summary>
    car_drop =1,
    /// <summary>
    /// 跑车获得的粒子发光特效
    /// </summary>
    car_get,
    /// <summary>
    /// 跑车为起跑阶段,发光向后播放特效对象
    /// </summary>
    car_light_back_end,
    /// <summary>
    /// 跑车为起跑阶段,循环播放的发光特效对象
    /// </summary>
    car_light_back_loop,
    /// <summary>
    /// 跑车为起跑阶段,发光向前播放的特效对象
    /// </summary>
    car_light_back_start,
    /// <summary>
    /// 跑车向前合成的发光特效对象
    /// </summary>
    car_light_end,
    /// <summary>
    /// 跑车被点击后循环播放的发光特效对象
    /// </summary>
    car_light_loop,
    /// <summary>
    /// 跑车可以合成时被点击时循环播放的发光特效对象
    /// </summary>
    car_light_loop_yellow,
    /// <summary>
    /// 跑车向后合成的发光特效对象
    /// </summary>
    car_light_start,
    /// <summary>
    /// 跑车对应的围棋子
    /// </summary>
    car_weiqi,
    /// <summary>
    /// 跑车合成时的Weiqi特效
    /// </summary>
    car_compose,
    /// <summary>
    /// 试玩
    /// </summary>
    TrialEffect,
    /// <summary>
    /// 脱外界面获取钻石财神特效
    /// </summary>
    TX_TuoWei_1,
    TX_ZhongDian_1,
    /// <summary>
    /// 新手道具提示手
    /// </summary>
    XinShouZhiDao,
    /// <summary>
    /// 关灯
    /// </summary>
    car_040_jingdeng,
}
