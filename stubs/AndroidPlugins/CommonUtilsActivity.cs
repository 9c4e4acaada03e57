// Stand-in for the game's Android plug-in com.quararix.commonutils.MainActivity (clipboard): keeps the copied text.
using UnityEngine;

namespace AndroidPlugins
{
    public class CommonUtilsActivity
    {
        /// <summary>The clipboard's content.</summary>
        public static string Clipboard = "";

        public void copyTextToClipboard(string text)
        {
            Clipboard = text ?? "";
            Debug.Log("[Clipboard plug-in] copied: " + Clipboard);
        }
    }
}
