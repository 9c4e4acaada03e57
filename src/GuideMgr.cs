/*
 * Runs the tutorial as a chain of steps exposed as static delegates, where a non-null delegate
 * means its step can fire. InitGuide binds the handlers from a saved step onward. Each step
 * handler clears the delegates of earlier steps, records progress in Global.gPlayerData.iGuideId
 * and shows or refreshes the UIGuide page with the one shared _curData object. The end and skip
 * handlers clear the chain and mark the tutorial Complete. A separate trash guide is bound and
 * cleared by its own pair of methods. The instance is created on first access by adding the
 * component to the loading manager's root object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Stores;
public class GuideMgr : MonoBehaviour
{
    /// <summary>
    /// Each delegate is null outside its step, and invoking a null Action throws, so callers have
    /// to check before calling.
    /// </summary>
    public static Action<GameObject> First;
    public static Action<bool> Second;
    public static Action<GameObject> Thrid;
    public static Action<List<GameObject>> Fourth;
    public static Action EndThridGuide;
    public static Action SkipAllGuide;

    static GuideMgr _inst;
    public static GuideMgr Inst
    {
        get 
        {
            if (_inst == null)
            {
                _inst = LoadingMgr.Inst.RootObject.AddComponent<GuideMgr>();
            }
            return _inst; 
        }
    }
    GuideData _curData;
    void Awake()
    {
        // Only the first instance is kept as _inst, but each instance builds its own _curData in
        // Awake.
        if (_inst == null)
        {
            _inst = this;
        }
        // Every step reuses this one object and overwrites its fields, so the page always receives
        // the same reference.
        _curData = new GuideData();
    }

    public void InitGuide(GuideEnum GuideId)
    {
        // Binding starts at the saved step. For example, Guide03 binds Thrid, Fourth, the end and
        // the skip handlers and leaves First and Second as they were. Guide04 binds the same
        // handlers as Guide03.
        switch (GuideId)
        {
            case GuideEnum.Guide01:
                First = Guide01;
                Second = Guide02;
                Thrid = Guide03;
                Fourth = Guide04;
                EndThridGuide = EndThirdGuide;
                SkipAllGuide = SkipGuide;
                break;
            case GuideEnum.Guide02:
                Second = Guide02;
                Thrid = Guide03;
                Fourth = Guide04;
                EndThridGuide = EndThirdGuide;
                SkipAllGuide = SkipGuide;
                break;
            case GuideEnum.Guide03:
                Thrid = Guide03;
                Fourth = Guide04;
                EndThridGuide = EndThirdGuide;
                SkipAllGuide = SkipGuide;
                break;
            case GuideEnum.Guide04:
                Thrid =Guide03;
                Fourth = Guide04;
                EndThridGuide = EndThirdGuide;
                SkipAllGuide = SkipGuide;
                break;
            default:
                // Any other value clears every delegate and runs EndThirdGuide, which closes the
                // page, sends the finish events and marks the tutorial Complete.
                First =null;
                Second =null;
                Thrid =null ;
                Fourth = null;
                EndThridGuide = null;
                SkipAllGuide = null;
                EndThirdGuide();
                break;
        }
    }
    //方格可以加车
    void Guide01(GameObject btn)
    {
        _curData.guideId = GuideEnum.Guide01;
        _curData.otherUIMoveUp = new List<GameObject> { btn};
        PageMgr.ShowPage<UIGuide>(_curData);
    }
    //方格不能加车
    void Guide02(bool isDown)
    {
        // Reaching step two clears step one's trigger, so step one cannot show again.
        First = null;
        _curData.guideId = GuideEnum.Guide02;
        Global.gPlayerData.iGuideId = GuideEnum.Guide02;
        // The list set by step one is emptied in place. If the page is already open, its data is
        // swapped and refreshed instead of the page being opened again.
        _curData.otherUIMoveUp.Clear();
        _curData.isDown = isDown;
        if (UIGuide.instance != null)
        {
            UIGuide.instance.m_data = _curData;
            UIGuide.instance.Refresh();
            UIGuide.instance.SetPosition(true);
        }
        else
        {
            PageMgr.ShowPage<UIGuide>(_curData);
        }
    }
    //介绍如何加车
    void Guide03(GameObject btn)
    {
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.finish_guide_1);
        ThirdPartAppLogEventTool.SendGuide(1, "第一关通关");
        PageMgr.ClosePage<UIGuide>();
        Global.gPlayerData.iGuideId = GuideEnum.Guide03;
        Second = null;
        _curData.guideId = GuideEnum.Guide03;
        _curData.otherUIMoveUp = new List<GameObject> { btn };
        PageMgr.ShowPage<UIGuide>(_curData);
    }
    //车可合，加车
    void Guide04(List<GameObject> list)
    {
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.finish_guide_2);
        ThirdPartAppLogEventTool.SendGuide(2, "购买1级车");
        PageMgr.ClosePage<UIGuide>();
        Second = null;
        Thrid = null;
        Global.gPlayerData.iGuideId = GuideEnum.Guide04;
        _curData.guideId = GuideEnum.Guide04;
        // The caller's list is extended in place with every draggable car object, so the caller
        // also sees the change.
        list.AddRange(CarItemDrag.AllListGame);
        _curData.otherUIMoveUp = list;
        PageMgr.ShowPage<UIGuide>(_curData);
    }
    //结束引导
    void EndThirdGuide()
    {
        PageMgr.ClosePage<UIGuide>();
        // Only the last two delegates are cleared here; Guide02 to Guide04 clear the earlier ones
        // as the chain moves on.
        Fourth = null;
        EndThridGuide = null;
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.finish_guide_3);
        ThirdPartAppLogEventTool.SendGuide(3, "合成2级车");
        Global.gPlayerData.iGuideId = GuideEnum.Complete;
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.finish_guide);
        ThirdPartAppLogEventTool.SendGuide(4, "新手引导完成");
    }
    /// <summary>
    /// Unlike EndThirdGuide, this clears every step delegate and sends only the overall finish
    /// event, without the per-step ones.
    /// </summary>
    void SkipGuide()
    {
        PageMgr.ClosePage<UIGuide>();
        First = null;
        Second = null;
        Thrid = null;
        Fourth = null;
        EndThridGuide = null;
        Global.gPlayerData.iGuideId = GuideEnum.Complete;
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.finish_guide);
    }
    /// <summary>
    /// The trash guide runs apart from the main chain; its delegate stays bound until EndTrashGuide
    /// clears it.
    /// </summary>
    public void InitTrashGuide()
    {
        TrashGuide = TrashGuideHandler;
        
    }
    public void EndTrashGuide()
    {
        TrashGuide = null;
        PageMgr.ClosePage<UIGuide>();

    }

    public static Action<List<GameObject>> TrashGuide;

    void TrashGuideHandler(List<GameObject> list)
    {
        _curData.guideId = GuideEnum.Trash;
        // As in Guide04, the caller's list is extended in place with all draggable car objects
        // before it is shown.
        list.AddRange(CarItemDrag.AllListGame);
        _curData.otherUIMoveUp = list;
        PageMgr.ShowPage<UIGuide>(_curData);
    }
}
