/*
 * Rename dialog. On confirm, the typed name is checked locally: its weighted length must be
 * between 4 and 12, and every character must be a digit, a letter, an underscore or a CJK
 * ideograph. If the check fails, the error text set by the validator is shown. If it passes, the
 * name is sent through ThirdPartNotifacation and a mask page covers the screen until a callback
 * arrives. The success callback reads result.STATE from the JSON reply: 0 stores the name in the
 * login and player data and closes the dialog, while 6, 7 and any other code show an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Text.RegularExpressions;

public class UIRename : UIPage
{
    InputField inputField;
    Button yesBtn;
    Text yesBtnText;
    Text ErrorDescText;

    /// <summary>
    /// Created in Awake; the length helpers rely on its replacement of non-ASCII characters to
    /// weight them.
    /// </summary>
    ASCIIEncoding ascii;

    Text titleText;
    Text discriptionText;
    Text HintText;
    public UIRename()
        : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIRename";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        ascii = new ASCIIEncoding();
        registerCompents();
    }
    private void Close(string obj)
    {
        PageMgr.ClosePage<UIRename>();
    }

    private void OnYesBtnClick(string obj)
    {
        bool valid = CheckTextValid(inputField.text);
        if (valid)
        {
            // Both SuccessCallback and ErrorBack close the mask that is shown next.
            ThirdPartNotifacation.SendRename(inputField.text, SuccessCallback, ErrorBack);

            PageMgr.ShowPage<UIMask>();
            ErrorDescText.gameObject.SetActive(false);
        }
        else
        {
            ErrorDescText.gameObject.SetActive(true);
        }
    }
    private void SuccessCallback(string text)
    {
        Debugger.Log("收到改名返回:" + text);
        PageMgr.ClosePage<UIMask>();
        LitJson.JsonData curData = LitJson.JsonMapper.ToObject(text);

        // A reply without STATE only closes the mask and leaves the dialog open with no message.
        if (curData["result"].Contains("STATE"))
        {
            int nState = int.Parse(curData["result"]["STATE"].ToString());
            switch (nState)
            {
                case 0:
                    ErrorDescText.gameObject.SetActive(false);
                    // The stored name is the input field's text at the moment the reply arrives.
                    ServerMgr.GetInstance().LoginData.result.playerName = inputField.text;
                    Global.gPlayerData.sPlayerName = inputField.text;
                    EventManager.Trigger("RefreshPlayerNameText");
                    PageMgr.ClosePage<UIRename>();
                    break;
                case 6:
                    ExtendTool.SetText(ErrorDescText, "TipsOperatingFrequency");
                    ErrorDescText.gameObject.SetActive(true);
                    break;
                case 7:
                    ExtendTool.SetText(ErrorDescText, "TipsBannedWord");
                    ErrorDescText.gameObject.SetActive(true);
                    break;
                default:
                    {
                        ErrorDescText.text = "Error Code:" + nState;
                        ErrorDescText.gameObject.SetActive(true);
                        break;
                    }
            }

        }
    }

    void ErrorBack(string obj)
    {
        ExtendTool.SetText(ErrorDescText, "renameError");
        ErrorDescText.gameObject.SetActive(true);
        PageMgr.ClosePage<UIMask>();
        Debugger.Log("玩家昵称修改失败  error=" + obj);
    }

    /// <summary>
    /// Sets the error text but does not show it; OnYesBtnClick decides visibility from the return
    /// value. An empty or null name reports the same "too short" message as a short name.
    /// </summary>
    bool CheckTextValid(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int byteLen = GetStrLenByByte(txt);
            // Example: "ab中文" weighs 1+1+2+2 = 6 and passes; seven CJK characters weigh 14 and are
            // rejected as too long.
            if (byteLen > 12)
            {
                ExtendTool.SetText(ErrorDescText, "renameClientLong");
                return false;
            }
            else if (byteLen < 4)
            {
                ExtendTool.SetText(ErrorDescText, "renameClientShort");
                return false;
            }
            else if (IsStrValidByReg(txt) == false)
            {
                ExtendTool.SetText(ErrorDescText, "renameClientLegal");
                return false;
            }
            return true;
        }
        else
        {
            ExtendTool.SetText(ErrorDescText, "renameClientShort");
            return false;
        }
    }

    /// <summary>
    /// 判断字符串是否合法
    /// </summary>
    bool IsStrValidByReg(string txt)
    {
        // The ^…+$ anchors require the whole string to match, and 一-龥 is the U+4E00–U+9FA5 CJK
        // range, so spaces and punctuation are rejected.
        Regex regX = new Regex(@"^[0-9一-龥A-Za-z_]+$");

        if (regX.IsMatch(txt))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 在一定长度的情况下,获取文本的真实长度
    /// </summary>
    int GetStrLenByByte(string txt)
    {
        // ASCIIEncoding turns each non-ASCII character into '?' (63), so such characters count 2
        // and others count 1; a literal '?' also counts 2.
        byte[] txtBytes = ascii.GetBytes(txt);
        int realLen = 0;
        for (int i = 0; i < txtBytes.Length; i++)
        {
            if (txtBytes[i] == 63)
            {
                realLen += 2;
            }
            else
            {
                realLen += 1;
            }
        }
        return realLen;
    }

    /// <summary>
    /// 获取指定字节长度的字符
    /// </summary>
    string GetStrByLength(string txt, out int byteLen)
    {
        // Returns the longest prefix whose weighted length stays within 12. byteLen ends as the
        // weight up to and including the character that went over; for example, seven CJK
        // characters return the first six with byteLen 14.
        string returnValue = string.Empty;
        byte[] txtBytes = ascii.GetBytes(txt);
        int realLen = 0;
        int strbyte = 0;
        for (int i = 0; i < txtBytes.Length; i++)
        {
            if (txtBytes[i] == 63)
            {
                realLen += 2;
            }
            else
            {
                realLen += 1;
            }
            byteLen = realLen;
            strbyte += 1;
            if (realLen > 12)
            {
                returnValue = txt.Substring(0, strbyte - 1);
                return returnValue;
            }
        }
        // The out parameter must also be set when the loop ends without overflowing, including for
        // an empty string.
        byteLen = realLen;
        returnValue = txt;
        return returnValue;
    }
    void registerCompents()
    {
        RegistBtnAndClick("Content/ClosBtn", Close);
        inputField = RegistCompent<InputField>("Content/InputField_name");
        yesBtn = RegistBtnAndClick("Content/yesBtn", OnYesBtnClick);
        yesBtnText = RegistCompent<Text>("Content/yesBtn/Text");
        ExtendTool.SetText(yesBtnText, "Confirm");

        ErrorDescText = RegistCompent<Text>("Content/Errordesc");

        titleText = RegistCompent<Text>("Content/TitleLabel");
        ExtendTool.SetText(titleText, "renameTitle");
        discriptionText = RegistCompent<Text>("Content/desc");
        ExtendTool.SetText(discriptionText, "renameDesc");
        HintText = RegistCompent<Text>("Content/InputField_name/Placeholder");
        ExtendTool.SetText(HintText, "renameHint");
    }


    public override void Refresh()
    {
        base.Refresh();
        // Clears any error left over from an earlier opening of the dialog.
        ErrorDescText.gameObject.SetActive(false);
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
