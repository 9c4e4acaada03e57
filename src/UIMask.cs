/*
 * Shows a blocking overlay with a spinning image. Active starts a repeating timer named
 * "MaskLoading" that turns the image, and Hide destroys that timer by the same name.
 */
using Cinemachine;
using DG.Tweening;

using Game;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 页面：遮罩
/// </summary>
public class UIMask : UIPage {
    private Image m_LoadImg;
    public static UIMask inst;
    /// <summary>
    /// Each tick rotates by -10 degrees about z. At one tick every 0.05 s that is about 200 degrees
    /// per second.
    /// </summary>
    private Vector3 rotateStep = new Vector3(0, 0, -10);

    public UIMask() : base(UIType.Mask, UIMode.DoNothing, UICollider.None) {
        uiPath = "UIPrefab/UIMask";
    }

    public override void Awake(GameObject go) {
        base.Awake(go);
        inst = this;
        m_LoadImg = RegistCompent<Image>("load");
    }

    public override void Refresh() {
        base.Refresh();
    }

    public override void Active() {
        base.Active();
        TimerMgr.Instance.AddTimerRepeat("MaskLoading", 0.05f, Update);

    }

    private void Update() {
        m_LoadImg.transform.Rotate(rotateStep);
    }

    public override void Hide() {
        base.Hide();
        TimerMgr.Instance.Destroy("MaskLoading");
    }
}
