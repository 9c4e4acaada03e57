/*
 * Saves and loads objects as BinaryFormatter files in a platform-dependent folder, naming each
 * file after the object's ToString plus ".data". Loading is synchronous and leaves the ref
 * argument unchanged when no file exists. Saving runs through a delegate's asynchronous
 * invocation, under one shared lock, and writes through a temporary file. The same class also
 * decides whether the player counts as China or Other, using a stored country string, then the
 * current language, then a country code.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Tools
{
	public class StorageTool
	{
		static string cfg_BasePath
		{
			get
			{
				// The Windows player stores files in the data folder, and every other platform
				// uses the persistent data folder.
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
				{
					return UnityEngine.Application.dataPath;
				}
				return UnityEngine.Application.persistentDataPath;
			}
		}
		
		public static void LoadClassFromLocal<T>(ref T model)
		{
			// The name comes from ToString, so a type without an override is named by its full
			// type name, and a null reference model throws here.
			string path = cfg_BasePath + "/" + model.ToString() + ".data";
			if (File.Exists(path))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				using (FileStream file = File.Open(path, FileMode.Open))
				{
					// The deserialized object replaces the caller's value. A bad cast or a corrupt
					// file throws out of this method, whereas save failures are only logged.
					model = (T)formatter.Deserialize(file);
				}
			}
		}

		/// <summary>
		/// One lock object shared by every save, so two saves to the same path never write their
		/// temporary file at once.
		/// </summary>
		static object lockObj = 0;

		public static void SaveClassToLocal<T>(T model)
		{
			string path = cfg_BasePath + "/" + model.ToString() + ".data";
			Action worker = () =>
			{
				try
				{
					lock (lockObj)
					{
						// The new save is written beside the old one and replaces it only when complete,
						// so a save that fails or is cut off leaves the old one in place.
						string tempPath = path + ".tmp";
						using (FileStream file = File.Create(tempPath))
						{
							BinaryFormatter formatter = new BinaryFormatter();

							formatter.Serialize(file, model);
							file.Flush();
						}

						if (File.Exists(path))
						{
							// File.Replace needs an existing destination, so the first save of a
							// path moves the temporary file into place instead.
							File.Replace(tempPath, path, null);
						}
						else
						{
							File.Move(tempPath, path);
						}
					}
				}
				catch (Exception e)
				{
					// The exception is logged and swallowed, so the caller of SaveClassToLocal
					// gets no failure signal.
					Debugger.Log(e.Message);
				}
			};

			// The worker is passed as the async state so the completion callback can get it back
			// and call EndInvoke on the same delegate.
			worker.BeginInvoke(delegate(IAsyncResult ar)
			{
				if (ar.IsCompleted == true)
				{
					Action oAction = ar.AsyncState as Action;
					if (oAction != null)
					{
						oAction.EndInvoke(ar);
					}
				}
			}, worker);
		}
		
		#region 区分国服 海外服

		public static string g_Country = string.Empty;

		#region 国家码

		public static string CountryCode()
		{
			return string.Empty;
		}

		#endregion

		/// <summary>
		/// A non-empty g_Country decides on its own, by whether it contains the text checked below.
		/// Otherwise Chinese system language means China, then a code containing "CN". CountryCode
		/// returns empty, so that last check never matches.
		/// </summary>
		public static LocalAreaType GetLocalAreaType()
		{
			if (g_Country != string.Empty)
			{
				if (g_Country.Contains("中国") == true)
				{
					return LocalAreaType.China;
				}
				else
				{
					return LocalAreaType.Other;
				}
			}
			
			if (LoadingMgr.Inst.CurLanguageType == UnityEngine.SystemLanguage.Chinese)
			{
				return LocalAreaType.China;
			}
			if(CountryCode().Contains("CN"))
			{
				return LocalAreaType.China;
			}
			return LocalAreaType.Other;
		}
		
		#endregion
	}
}
