/*
 * Builds and drives a settings page with two animated on/off switches (sound and vibration), a
 * version label, the player's name and ID, and Rename and Copy buttons. Awake binds every child
 * widget by path and hooks up the click handlers, and each Refresh re-syncs the switches and name
 * text from the saved player data. A switch click flips its setting in Global.gPlayerData right
 * away, then slides the knob over 0.2 seconds and swaps its sprite and label when the slide ends.
 * The page listens for the "RefreshPlayerNameText" event only between Active and Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class UISettings : UIPage
{
    /// <summary>
    /// Knob image of the sound switch: its x position, sprite and child label show the state, and
    /// it also receives the click.
    /// </summary>
    private Image m_SoundImage;
    private Image m_ShakeImage;
    private Text m_SoundTxt;
    private Text m_ShakeTxt;
    private Text m_VersionText;
    private Text m_UserNameText;
    private Text m_UserIDText;
    private Text m_RenameText;
    private Text m_CopyText;
    private Text m_UserNameTitleText;
    public UISettings() :
        base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UISettings";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        registerCompents();
    }

    /// <summary>
    /// Snaps both knobs to the saved state with no animation, using x = -36 for ON and x = 36 for
    /// OFF, the same end points the click tweens use. Because it reads from player data on every
    /// refresh, the switches match even if the settings were changed elsewhere.
    /// </summary>
    private void InitState()
    {
        float x = 0f;
        string stateText = null;
        string strSprPath = null;
        if(Global.gPlayerData.PlaySound)
        {
            x = -36f;
            stateText = "ON";
            strSprPath = "settings_open";
        }
        else
        {
            x = 36f;
            stateText = "OFF";
            strSprPath = "settings_close";
        }
        // localPosition returns a struct copy, so it is read, changed and written back; only x
        // changes and y and z are kept.
        Vector3 localPosition = m_SoundImage.transform.localPosition;
        localPosition.x = x;
        m_SoundImage.transform.localPosition = localPosition;
        m_SoundTxt.text = stateText;
        m_SoundImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/" + strSprPath);

        if (Global.gPlayerData.IsShake)
        {
            x = -36f;
            stateText = "ON";
            strSprPath = "settings_open";
        }
        else
        {
            x = 36f;
            stateText = "OFF";
            strSprPath = "settings_close";
        }
        localPosition = m_ShakeImage.transform.localPosition;
        localPosition.x = x;
        m_ShakeImage.transform.localPosition = localPosition;
        m_ShakeTxt.text = stateText;
        m_ShakeImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/" + strSprPath);

        RefreshPlayerNameText();
    }

    /// <summary>
    /// Prefers the name and ID in the server login result and falls back to the locally stored ones
    /// when there is no login data; it also runs on the "RefreshPlayerNameText" event.
    /// </summary>
    private void RefreshPlayerNameText()
    {
        if (ServerMgr.GetInstance().LoginData != null)
        {
            m_UserNameText.text = ServerMgr.GetInstance().LoginData.result.playerName;
            m_UserIDText.text = ServerMgr.GetInstance().LoginData.result.contextID;
        }
        else
        {
            m_UserNameText.text = Global.gPlayerData.sPlayerName;
            m_UserIDText.text = Global.gPlayerData.sPlayerID;
        }
    }

    /// <summary>
    /// The setting is flipped before any animation, so the saved value is already correct even if
    /// the tween is killed later.
    /// </summary>
    private void OnChangeSound(GameObject obj)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        Global.gPlayerData.PlaySound = !Global.gPlayerData.PlaySound;

        // Killing the running slide without completing it means its OnComplete never fires, so
        // only the newest tween sets the sprite and label.
        if (tweenSound != null)
            tweenSound.Kill();

        if (Global.gPlayerData.PlaySound)
        {
            // The tween always starts from the OFF end (36), not from the knob's current x; it
            // runs linearly to -36, so at 0.1 s knobX is 0.
            float knobX = 36;
            // pos is a copy taken once when the tween starts; each update writes only its x back,
            // leaving y and z as they were.
            Vector3 pos = m_SoundImage.transform.localPosition;
            tweenSound = DOTween.To(() => knobX, x => knobX = x, -36, 0.2f);
            tweenSound.SetEase(Ease.Linear);
            tweenSound.OnUpdate(() =>
            {
                pos.x = knobX;
                m_SoundImage.transform.localPosition = pos;
            });

            // The sprite and label change only when the slide finishes, so during the 0.2 s slide
            // the old OFF look is still shown.
            tweenSound.OnComplete(() =>
            {
                m_SoundImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/settings_open");
                m_SoundTxt.text = "ON";
            });
        }
        else
        {
            float knobX = -36;
            Vector3 pos = m_SoundImage.transform.localPosition;
            tweenSound = DOTween.To(() => knobX, x => knobX = x, 36, 0.2f);
            tweenSound.SetEase(Ease.Linear);
            tweenSound.OnUpdate(() =>
            {
                pos.x = knobX;
                m_SoundImage.transform.localPosition = pos;
            });

            tweenSound.OnComplete(() =>
            {
                m_SoundImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/settings_close");
                m_SoundTxt.text = "OFF";
            });
        }
    }

    /// <summary>
    /// Same steps as the sound switch, but it uses its own tween field, so both switches can
    /// animate at once without killing each other.
    /// </summary>
    private void OnChangeShake(GameObject obj)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        Global.gPlayerData.IsShake = !Global.gPlayerData.IsShake;

        if (tweenShake != null)
            tweenShake.Kill();

        if (Global.gPlayerData.IsShake)
        {
            float knobX = 36;
            Vector3 pos = m_ShakeImage.transform.localPosition;
            tweenShake = DOTween.To(() => knobX, x => knobX = x, -36, 0.2f);
            tweenShake.SetEase(Ease.Linear);
            tweenShake.OnUpdate(() =>
            {
                pos.x = knobX;
                m_ShakeImage.transform.localPosition = pos;
            });

            tweenShake.OnComplete(() =>
            {
                m_ShakeImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/settings_open");
                m_ShakeTxt.text = "ON";
            });
        }
        else
        {
            float knobX = -36;
            Vector3 pos = m_ShakeImage.transform.localPosition;
            tweenShake = DOTween.To(() => knobX, x => knobX = x, 36, 0.2f);
            tweenShake.SetEase(Ease.Linear);
            tweenShake.OnUpdate(() =>
            {
                pos.x = knobX;
                m_ShakeImage.transform.localPosition = pos;
            });

            tweenShake.OnComplete(() =>
            {
                m_ShakeImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/settings_close");
                m_ShakeTxt.text = "OFF";
            });
        }
    }

    private void OnRenameBtnClick(string obj)
    {
        PageMgr.ShowPage<UIRename>();
    }

    private void OnCopyBtnClick(string obj)
    {
        // Uses the same source order as RefreshPlayerNameText, so the copied ID is the one shown
        // on screen.
        string playerID = ServerMgr.GetInstance().LoginData != null
            ? ServerMgr.GetInstance().LoginData.result.contextID
            : Global.gPlayerData.sPlayerID;
        CommonUtils.CopyToClipboard(playerID);
        TipsMgr.GetInstance().ShowTips("TipsCopy");
    }

    /// <summary>
    /// Kept between clicks so the next click can kill a slide still in progress; both stay null
    /// until their first click.
    /// </summary>
    DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tweenSound;
    DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tweenShake;

    /// <summary>
    /// Binds widgets by their prefab path and fills in static labels. InitState and the click
    /// handlers use the fields set here, so this must run first.
    /// </summary>
    void registerCompents()
    {
        RegistBtnAndClick("Content/ClosBtn", name => 
        {
            PageMgr.ClosePage<UISettings>();
        });
        this.RegistCompent<Text>("Content/TitleLabel").SetText("Settings");
        m_SoundImage = this.RegistCompent<Image>("Content/PlaySound/Background/Checkmark");
        m_ShakeImage = this.RegistCompent<Image>("Content/ShakeLabel/Shake/Background/Checkmark");
        this.RegistCompent<Text>("Content/SoundLabel").SetText("sound");
        // Clicks are caught on the knob images themselves rather than on the switch backgrounds.
        EventTriggerListener.Get(m_SoundImage.gameObject).onClick = OnChangeSound;
        EventTriggerListener.Get(m_ShakeImage.gameObject).onClick = OnChangeShake;
        m_SoundTxt = this.RegistCompent<Text>("Content/PlaySound/Background/Checkmark/SoundLabel");
        m_ShakeTxt = this.RegistCompent<Text>("Content/ShakeLabel/Shake/Background/Checkmark/ShakeLabel");

        m_VersionText = this.RegistCompent<Text>("Content/versions");
        // The app version is passed along with the text key as an argument.
        m_VersionText.SetText("versions", Application.version);
        m_UserNameText = this.RegistCompent<Text>("Content/nameValue");
        m_UserIDText = this.RegistCompent<Text>("Content/IdValue");
        m_RenameText = this.RegistCompent<Text>("Content/alterBtn/Text");
        m_CopyText = this.RegistCompent<Text>("Content/copyBtn/Text");
        m_RenameText.SetText("rename");
        m_CopyText.SetText("copy");

        RegistBtnAndClick("Content/alterBtn", OnRenameBtnClick);
        RegistBtnAndClick("Content/copyBtn", OnCopyBtnClick);
        m_UserNameTitleText = this.RegistCompent<Text>("Content/nameLabel");
        m_UserNameTitleText.SetText("PlayerName");
    }

    public override void Refresh()
    {
        base.Refresh();
        InitState();
    }

    public override void Active()
    {
        base.Active();

        // This subscription is removed in Hide with the same method, so name updates reach the
        // page only while it is active.
        EventManager.Add("RefreshPlayerNameText", RefreshPlayerNameText);
    }

    public override void Hide()
    {
        base.Hide();

        EventManager.Remove("RefreshPlayerNameText", RefreshPlayerNameText);
    }
}
