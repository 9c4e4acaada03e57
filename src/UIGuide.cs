/*
 * A guide overlay that points the player at parts of the main UI. The caller passes a GuideData as
 * page data. Refresh lifts the listed objects under the overlay's otherPar and keeps their old
 * parents in listParent by index. It then places an animated finger and a hint text for the guide
 * step. Hide, or SetPosition(false) from another page, kills the finger tween and calls
 * EndLastGuide. EndLastGuide puts the objects back and clears _guideData, so a second call does
 * nothing. The static instance lets other pages reach the overlay.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page data for UIGuide: the step to show, a flag that only Guide02 reads to pick its text, and
/// the objects to lift above the overlay. Index 0 is where the finger starts; for Guide04 and
/// Trash, index 1 is where the drag ends.
/// </summary>
public class GuideData
{
    public GuideEnum guideId;
    public bool isDown = false;
    public List<GameObject> otherUIMoveUp = new List<GameObject>();
}

public class UIGuide : UIPage
{
    private GuideData _guideData;
    private List<Transform> listParent;
    /// <summary>
    /// A local offset far off screen, used to park the page, the background and the finger instead
    /// of deactivating them.
    /// </summary>
    private Vector3 hidePos = new Vector3(5000, 0, 0);
    private GameObject guide1Obj;

    private Image finger2Img;
    private Image fingerImg;
    private Text Txt;
    private Transform otherPar;
    private Tween curTween;
    private Image bgImg;
    /// <summary>
    /// Set in Awake, so it stays null until the page has been created once.
    /// </summary>
    public static UIGuide instance;
    public bool Actived;

    public UIGuide() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIGuide";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        instance = this;
        bgImg = RegistCompent<Image>("bg");
        fingerImg = RegistCompent<Image>("bgImg/fingerImg");
        finger2Img = RegistCompent<Image>("fingerImg");
        guide1Obj = transform.Find("bgImg").gameObject;
        guide1Obj.SetActive(true);
        Txt = RegistCompent<Text>("bgImg/Text");
        otherPar = transform.Find("bgImg/otherPar");
        finger2Img.gameObject.SetActive(false);
    }

    public override void Refresh()
    {
        base.Refresh();

        if (m_data != null)
        {
            // m_data must be a GuideData; for any other type the as-cast yields null and the next
            // line throws.
            _guideData = m_data as GuideData;

            // Guide02 leaves the page wherever it already is, which may be parked at hidePos.
            if (_guideData.guideId != GuideEnum.Guide02)
            {
                SetPosition(true);
            }

            // As first sibling, the Trash guide is drawn beneath the other pages under the same
            // parent.
            if (_guideData.guideId == GuideEnum.Trash)
            {
                transform.SetAsFirstSibling();
            }

            bgImg.gameObject.SetActive(true);
            bgImg.raycastTarget = true;
            bgImg.transform.localPosition = Vector3.zero;

            listParent = new List<Transform>();

            if (curTween != null)
            {
                curTween.Kill();
            }

            var txtPos = Txt.rectTransform.anchoredPosition;
            // Trash objects stay under their own parents, and EndLastGuide skips them too, so
            // listParent stays empty for that step. Each lifted object keeps its world position
            // across the parent change.
            if (_guideData.guideId != GuideEnum.Trash)
            {
                for (int i = 0; i < _guideData.otherUIMoveUp.Count; i++)
                {
                    listParent.Add(_guideData.otherUIMoveUp[i].transform.parent);
                    var pos = _guideData.otherUIMoveUp[i].transform.position;
                    _guideData.otherUIMoveUp[i].transform.SetParent(otherPar);
                    _guideData.otherUIMoveUp[i].transform.position = pos;
                }
            }

            // Guide01 to Guide04 share this branch. Guide01 and Guide03 need at least one lifted
            // object; Guide04 needs two.
            if ((int)_guideData.guideId != 0 && _guideData.guideId <= GuideEnum.Guide04)
            {
                fingerImg.transform.localPosition = Vector3.zero;

                if (_guideData.guideId == GuideEnum.Guide01)
                {
                    fingerImg.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
                    fingerImg.transform.position = _guideData.otherUIMoveUp[0].transform.position;

                    var p = fingerImg.rectTransform.anchoredPosition;
                    p.y -= 50;
                    fingerImg.rectTransform.anchoredPosition = p;

                    // The tween animates the local copy p, and the update callback writes it to
                    // the finger. For example, a finger at y 0 starts at -50, bobs to -80 and back
                    // forever.
                    curTween = DOTween.To(() => { return p; }, x =>
                    {
                        p = x;
                    }, new Vector2(p.x, p.y - 30), 1f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo).OnUpdate(() =>
                    {
                        fingerImg.rectTransform.anchoredPosition = p;
                    });

                    txtPos.y = p.y - 120;
                    Txt.SetText("ClickGame");
                }
                else if (_guideData.guideId == GuideEnum.Guide02)
                {
                    // The turn-hint step shows no dimming background and no finger, only text at a
                    // fixed height whose key depends on isDown.
                    bgImg.raycastTarget = false;
                    bgImg.gameObject.SetActive(false);
                    bgImg.transform.localPosition = hidePos;
                    fingerImg.transform.localPosition = hidePos;

                    txtPos.y = 287;
                    if (_guideData.isDown)
                    {
                        Txt.SetText("TrunRight");
                    }
                    else
                    {
                        Txt.SetText("TrunLeft");
                    }
                }
                else if (_guideData.guideId == GuideEnum.Guide03)
                {
                    // The 180 degree x rotation turns the finger upside down. It starts 200 above
                    // the target's local position and bobs 80 down, with the text 120 above it.
                    fingerImg.rectTransform.localEulerAngles = new Vector3(180, 0, 0);
                    fingerImg.transform.localPosition = _guideData.otherUIMoveUp[0].transform.localPosition;

                    var p = fingerImg.rectTransform.anchoredPosition;
                    p.y += 200f;

                    fingerImg.rectTransform.anchoredPosition = p;

                    curTween = DOTween.To(() => { return p; }, x =>
                    {
                        p = x;
                    }, new Vector2(p.x, p.y - 80), 1f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo).OnUpdate(() =>
                    {
                        fingerImg.rectTransform.anchoredPosition = p;
                    });

                    txtPos.y = p.y + 120;
                    txtPos.x = p.x;
                    Txt.SetText("ClickBuyCar");
                }
                else if (_guideData.guideId == GuideEnum.Guide04)
                {
                    fingerImg.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
                    fingerImg.transform.position = _guideData.otherUIMoveUp[1].transform.position;

                    // The drag end is taken from object 1 first; then the finger is moved to
                    // object 0 for the start. Both points are lowered 50, and Restart loops replay
                    // the slide from start to end forever.
                    var endPos = fingerImg.rectTransform.anchoredPosition;
                    endPos.y -= 50;

                    fingerImg.transform.position = _guideData.otherUIMoveUp[0].transform.position;

                    var p = fingerImg.rectTransform.anchoredPosition;
                    p.y -= 50f;

                    curTween = DOTween.To(() => { return p; }, x =>
                    {
                        p = x;
                    }, endPos, 1f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Restart).OnUpdate(() =>
                    {
                        fingerImg.rectTransform.anchoredPosition = p;
                    });

                    Txt.SetText("DragCar");
                    txtPos.y = p.y - 120;
                    txtPos.x = 0;
                }

                Txt.rectTransform.anchoredPosition = txtPos;
            }
            else
            {
                if (_guideData.guideId == GuideEnum.Trash)
                {
                    bgImg.gameObject.SetActive(false);
                    fingerImg.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
                    fingerImg.transform.position = _guideData.otherUIMoveUp[1].transform.position;

                    var endPos = fingerImg.rectTransform.anchoredPosition;
                    endPos.y -= 50;

                    fingerImg.transform.position = _guideData.otherUIMoveUp[0].transform.position;

                    var p = fingerImg.rectTransform.anchoredPosition;
                    p.y -= 50f;

                    // The same drag as Guide04, but over 2 seconds and for a configured number of
                    // loops. When the loops finish, EndTrashGuide is raised.
                    curTween = DOTween.To(() => { return p; }, x =>
                    {
                        p = x;
                    }, endPos, 2f).SetEase(Ease.InSine).SetLoops(Excel_Conf.GetConfigIntValue(Excel_Conf.TrashGuideLoopNum), LoopType.Restart).OnUpdate(() =>
                    {
                        fingerImg.rectTransform.anchoredPosition = p;
                    }).OnComplete(() =>
                    {
                        EventManager.Trigger("EndTrashGuide");
                    });

                    Txt.SetText("recycleHint");

                    if (Util.Flag_ExternScreen())
                    {
                        txtPos.y = -398;
                    }
                    else
                    {
                        txtPos.y = -253;
                    }

                    txtPos.x = 0;
                }

                Txt.rectTransform.anchoredPosition = txtPos;
            }
        }
    }

    public override void Active()
    {
        base.Active();
        Actived = true;
    }

    public override void Hide()
    {
        base.Hide();
        Actived = false;
        // On hide, only steps up to Guide04 and the Trash step restore their objects.
        if (_guideData != null && _guideData.guideId <= GuideEnum.Guide04)
        {
            EndLastGuide();
        }

        if (_guideData != null && _guideData.guideId == GuideEnum.Trash)
        {
            EndLastGuide();
        }

        if (curTween != null)
        {
            curTween.Kill();
        }
    }

    /// <summary>
    /// Puts lifted objects back under the parent stored at the same index, keeping world positions,
    /// then does cleanup for the step. It relies on listParent having been filled by the Refresh
    /// for the same _guideData.
    /// </summary>
    private void EndLastGuide()
    {
        if (_guideData != null)
        {
            if (_guideData.otherUIMoveUp != null && _guideData.otherUIMoveUp.Count > 0 && _guideData.guideId != GuideEnum.Trash)
            {
                for (int i = 0; i < _guideData.otherUIMoveUp.Count; i++)
                {
                    var pos = _guideData.otherUIMoveUp[i].transform.position;
                    _guideData.otherUIMoveUp[i].transform.SetParent(listParent[i]);
                    _guideData.otherUIMoveUp[i].transform.position = pos;
                }
            }

            if (_guideData.guideId == GuideEnum.Guide04)
            {
                // After the drag step, the main page's car list is re-sorted.
                UIGameMain.Instance.m_MergeCarMgr.SortCarItemList();
            }

            if (_guideData.guideId == GuideEnum.Trash)
            {
                GuideMgr.TrashGuide = null;
            }
        }

        // Cleared so that later calls from Hide or SetPosition skip the restore.
        _guideData = null;
    }

    /// <summary>
    /// True brings the page back to the origin. False ends the current guide and parks the page at
    /// hidePos without hiding it.
    /// </summary>
    public void SetPosition(bool isShow)
    {
        if (isShow)
            transform.localPosition = Vector3.zero;
        else
        {
            if (curTween != null)
            {
                curTween.Kill();
            }
            EndLastGuide();
            transform.localPosition = hidePos;
        }
    }
}
