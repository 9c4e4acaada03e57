/*
 * HTTP POST through WWW. The request runs as a coroutine on a hidden "HttpTool" object. When it
 * ends, onSuccess gets the reply text (or the WWW itself in the second form) if there was no
 * error, otherwise onFail gets the error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
	public class HttpTool : MonoBehaviour
	{
		private static HttpTool g_Instance;

		public static HttpTool GetInstance()
		{
			if (g_Instance == null)
			{
				GameObject go = new GameObject("HttpTool");
				DontDestroyOnLoad(go);
				g_Instance = go.AddComponent<HttpTool>();
			}
			return g_Instance;
		}

		public void Post(string url, byte[] body, Action<string> onSuccess, Action<string> onFail, Dictionary<string, string> headers)
		{
			StartCoroutine(DoPost(url, body, www => { if (onSuccess != null) onSuccess(www.text); }, onFail, headers));
		}

		public void Post(string url, byte[] body, Action<WWW> onSuccess, Action<string> onFail, Dictionary<string, string> headers)
		{
			StartCoroutine(DoPost(url, body, onSuccess, onFail, headers));
		}

		IEnumerator DoPost(string url, byte[] body, Action<WWW> onSuccess, Action<string> onFail, Dictionary<string, string> headers)
		{
			WWW www = new WWW(url, body, headers);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				if (onSuccess != null)
					onSuccess(www);
			}
			else if (onFail != null)
			{
				onFail(www.error);
			}
		}
	}
}
