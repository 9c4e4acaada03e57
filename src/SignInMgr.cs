/*
 * Holds one lazily created shared instance whose IsSignIn flag UISignIn reads and sets.
 */
using UnityEngine;
using Game;

public class SignInMgr
{
    private static SignInMgr g_Instance = null;
    public bool IsSignIn;

    public static SignInMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new SignInMgr();
        }
        return g_Instance;
    }
}
