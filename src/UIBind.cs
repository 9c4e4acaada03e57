/*
 * Bind sets Resources.Load as PageMgr's synchronous UI loader. The static flag makes every later
 * call do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using Encrypt;
using Game;

public class UIBind : MonoBehaviour
{
    static bool isBind = false;
    public static void Bind()
    {
        if (false == isBind)
        {
            isBind = true;
            PageMgr.delegateSyncLoadUI = Resources.Load;
        }
    }

}
