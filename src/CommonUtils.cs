/*
 * Copies text to the Android clipboard by calling copyTextToClipboard on a Java object made on
 * first access; the copy is skipped when that object is null.
 */
using System;
using UnityEngine;
public class CommonUtils
{
		
	public static void CopyToClipboard (String input)
	{
		if (ClipboardInst == null) {
			return;
		}
		ClipboardInst.Call ("copyTextToClipboard", input);
	}
	
	static AndroidJavaObject _ClipboardInst;

	public static AndroidJavaObject ClipboardInst
	{
		get
		{
			if (_ClipboardInst == null)
			{
				_ClipboardInst = new AndroidJavaObject("com.quararix.commonutils.MainActivity");
			}
			return _ClipboardInst;
		}
	}
}
