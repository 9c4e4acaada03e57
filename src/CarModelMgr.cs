/*
 * Tracks car models from Global.gPlayerData.CarModelDataDic and lays them out as UI pages of six
 * entries. InitCarModelUIData combines the model table with that dictionary to give each entry a
 * lock state, and pads the last page with LockState03 entries. Init runs once from GetInstance: it
 * creates roots for the shown model and the UI preview model, finds the preview cameras, grants
 * models whose stat thresholds are met, then builds the pages. Video-type models count views in
 * VideoNum, which becomes -1 once the model unlocks; other types are checked against player stats.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-model record kept in the player's CarModelDataDic; Level and VideoNum default to 1 and 0.
/// </summary>
[System.Serializable]
public class CarModelInfo
{
	//id
	public int ID;
	//等级
	public int Level;
	//观看视频的次数
	public int VideoNum;

	public CarModelInfo(int id, int level = 1, int videoNum = 0)
	{
		this.ID = id;
		this.Level = level;
		this.VideoNum = videoNum;
	}
}

/// <summary>
/// UI page entry; padding entries have state LockState03 and null info.
/// </summary>
public class CarModelData
{
	public CarModelInfo info;
	public CarModelLockState state;
}

public class CarModelMgr {

	static CarModelMgr g_Instance = null;

	GameObject m_CarModelRoot;
	GameObject m_UICarModelRoot;
	CarModel m_CurModel;
	CarModel m_CurUIModel;	
	int m_CurModelID = 1;
	GameObject m_UICarModelCameraObj;
	GameObject m_UICarCameraObj;
	GameObject m_UICarModelPanelCameraObj;

	List<List<CarModelData>> m_UICarModelDataList;

	/// <summary>
	/// A float, so the page count isn't integer division: 13 descriptions / 6 gives 2.17, ceiled to
	/// 3 pages.
	/// </summary>
	const float pageShowCount = 6f;

	public int CurModelID
	{
		get { return m_CurModelID; }
		set { m_CurModelID = value; }
	}

	public List<List<CarModelData>> GetCarModelUIData
	{
		get { return m_UICarModelDataList; }
	}

	//更新观看视频的次数
	public void UpdateCarModelVideoNum()
	{
		// Adds one view to each video-type model in LockState02. Reaching openValue unlocks it
		// (VideoNum -1, LockState01) and reports the new count, e.g. openValue 3 with VideoNum 2
		// unlocks on this view. The stored entry is rewritten on each view, and the server sync
		// runs once after all pages.
		if (null != m_UICarModelDataList)
		{
			bool isHaveNewCarModel = false;
			for (int p = 0; p < m_UICarModelDataList.Count; p++)
			{
				List<CarModelData> list = m_UICarModelDataList[p];
				for (int i = 0; i < list.Count; i++)
				{
					CarModelData carData = list[i];
					if (carData.state == CarModelLockState.LockState03)
					{
						continue;
					}
					CarModelDesc carModeldesc = Game.TableMgr.GetInstance().GetCarModelDesc(carData.info.ID);
					if (carData.info != null && carModeldesc.openCondition == (int)CarModelOpenType.Type08)
					{
						if (carData.state == CarModelLockState.LockState02){
							carData.info.VideoNum += 1;
							if (carData.info.VideoNum >= carModeldesc.openValue)
							{
								carData.info.VideoNum = -1;
								carData.state = CarModelLockState.LockState01;
								isHaveNewCarModel = true;
								ThirdPartEventTool.UnitCarModelNum(Global.gPlayerData.CarModelDataDic.Count);
								ThirdPartAppLogEventTool.SendGetItem("获得车模", "获得车模", "观看视频解锁", Global.gPlayerData.CarModelDataDic.Count);
							}
							if (!Global.gPlayerData.CarModelDataDic.ContainsKey(carData.info.ID))
							{
								Global.gPlayerData.CarModelDataDic.Add(carData.info.ID, new CarModelInfo(carData.info.ID, 1, carData.info.VideoNum));
							}
							else
							{
								Global.gPlayerData.CarModelDataDic[carData.info.ID] =  new CarModelInfo(carData.info.ID, 1, carData.info.VideoNum);
							}	
						}
						// An owned video model becomes the active model when none is set yet.
						if (carData.info.VideoNum == -1)
						{
							if (Global.gPlayerData.CarModelUseId == 0)
							{
								Global.gPlayerData.CarModelUseId = carData.info.ID;
								isHaveNewCarModel = true;
							}
						}
					}
				}
				// Raised once for each page that unlocked a model or set the active model.
				if (isHaveNewCarModel)
				{					
					EventManager.Trigger("UpdateOpenCarModel");
					isHaveNewCarModel = false;
				}
			}
			ServerMgr.GetInstance().SendServerCarModelData();
		}
	}

	public CarModelData GetCarModelDataByID(int id)
	{
		// Stays null when the pages aren't built or no entry has this ID.
		CarModelData carModelData = null;
		if (null != m_UICarModelDataList)
		{
			for (int p = 0; p < m_UICarModelDataList.Count; p++)
			{
				List<CarModelData> list = m_UICarModelDataList[p];
				for (int i = 0; i < list.Count; i++)
				{
					CarModelData carData = list[i];
					if (carData.info != null && carData.info.ID == id)
					{
						carModelData = carData;
						break;
					}
				}
			}
		}

		return carModelData;
	}

	public void InitCarModelUIData(bool isRefresh = false)
	{
		// Rebuilds only on the first call or when forced; a forced rebuild replaces the page
		// lists, so CarModelData objects held elsewhere are no longer in them.
		if (null == m_UICarModelDataList || isRefresh == true)
		{
			m_UICarModelDataList = new List<List<CarModelData>> ();
			List<CarModelDesc> descList = Game.TableMgr.GetInstance().GetCarModelDescList();

			int pageNum = Mathf.CeilToInt(descList.Count / pageShowCount);
			for (int p = 0; p < pageNum; p++)
			{
				List<CarModelData> pageList = new List<CarModelData>();
				for (int i = 0; i < pageShowCount; i++)
				{
					int k = p * (int)pageShowCount + i;
					CarModelData carModelData = new CarModelData ();
					if (k < descList.Count)
					{
						CarModelDesc carModelDesc = descList [k];
						if (Global.gPlayerData.CarModelDataDic.ContainsKey(carModelDesc.id))
						{
							carModelData.info = Global.gPlayerData.CarModelDataDic[carModelDesc.id];
							if (carModelDesc.openCondition == (int)CarModelOpenType.Type08)
							{
								if (carModelData.info.VideoNum <= 0)
								{
									carModelData.state = CarModelLockState.LockState01;
								}
								else if (carModelData.info.VideoNum >= carModelDesc.openValue)
								{
									carModelData.state = CarModelLockState.LockState01;
									carModelData.info.VideoNum = -1;
									if (Global.gPlayerData.CarModelUseId == 0)
									{
										Global.gPlayerData.CarModelUseId = carModelData.info.ID;
										CreateCarModel();
									}
								}
								else
								{
									carModelData.state = CarModelLockState.LockState02;
								}
							}
							else
							{
								carModelData.state = CarModelLockState.LockState01;
							}
							// Rewrites the stored entry with level 1 and the possibly changed
							// VideoNum.
							Global.gPlayerData.CarModelDataDic[carModelData.info.ID] = new CarModelInfo(carModelData.info.ID, 1, carModelData.info.VideoNum);
						}
						else
						{
							// Models not in the dictionary get fresh info that isn't stored.
							carModelData.info = new CarModelInfo(carModelDesc.id, 1 , 0);
							carModelData.state = CarModelLockState.LockState02;
						}
					}
					else
					{
						carModelData.state = CarModelLockState.LockState03;
					}
					pageList.Add(carModelData);
				}
				m_UICarModelDataList.Add(pageList);
			}
		}
	}

	public void UpdateCarmodelUIData(CarModelData data)
	{
		// Needs the pages to be built. Replaces the matching entry and stores it only if missing;
		// an existing stored entry is left unchanged.
		for (int p = 0; p < m_UICarModelDataList.Count; p++)
		{
			List<CarModelData> list = m_UICarModelDataList[p];
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].state != CarModelLockState.LockState03 && list[i].info.ID == data.info.ID)
				{
					list[i] = data;
					if(!Global.gPlayerData.CarModelDataDic.ContainsKey(data.info.ID))
					{
						Global.gPlayerData.CarModelDataDic.Add(data.info.ID, new CarModelInfo(data.info.ID, 1, data.info.VideoNum));
					}
					break;
				}
			}
		}
	}

	//判断是否解锁某一个车
	public bool JudgeOpenCarModel(CarModelOpenType type)
	{		
		CarModelDesc modelInfo;
		// Video-type models have no case here and keep -1.
		int openCondition = -1;
		switch (type)
		{
			case CarModelOpenType.Type01:
			openCondition = Global.gPlayerData.signInDays;
			break;
			case CarModelOpenType.Type02:
			openCondition = Global.gPlayerData.iMaxLockedCarId;
			break;
			case CarModelOpenType.Type03:
			openCondition = Global.gPlayerData.IMapLevel;
			break;
			case CarModelOpenType.Type04:
			openCondition = Global.gPlayerData.IMatchMapLevel;
			break;
			case CarModelOpenType.Type05:
			openCondition = (int)Global.gPlayerData.iMaxEndlessDistance;
			break;
			case CarModelOpenType.Type06:
			openCondition = Global.gPlayerData.iPlayerLv;
			break;
			case CarModelOpenType.Type07:
			openCondition = Global.gPlayerData.iAdCoin;
			break;
		}
			
		// A new model is stored, made active if none is, and followed by a page rebuild and a
		// server sync. True whenever a model with an id above 0 is found, even one already stored.
		modelInfo = JudgeLoginGetCarModel(type, openCondition);
		if (modelInfo.id > 0)
		{
			if(!Global.gPlayerData.CarModelDataDic.ContainsKey(modelInfo.id))
			{
				if (Global.gPlayerData.CarModelUseId == 0)
				{
					Global.gPlayerData.CarModelUseId = modelInfo.id;
					CreateCarModel();
				}

				Global.gPlayerData.CarModelDataDic.Add(modelInfo.id, new CarModelInfo(modelInfo.id, 1, 0));
				ThirdPartAppLogEventTool.SendGetItem("获得车模", "获得车模", "其他方式解锁", Global.gPlayerData.CarModelDataDic.Count);
				ThirdPartEventTool.UnitCarModelNum(Global.gPlayerData.CarModelDataDic.Count);
				InitCarModelUIData(true);
				ServerMgr.GetInstance().SendServerCarModelData();
			}
				
			EventManager.Trigger ("UpdateOpenCarModel");
			return true;
		}
		return false;
	}

	public void ShowUICarModel()
	{
		if (m_UICarModelPanelCameraObj != null)
		{
			m_UICarModelPanelCameraObj.SetActive(true);
		}
	}

	public void HideUICarModel()
	{
		if (m_UICarModelPanelCameraObj != null)
		{
			m_UICarModelPanelCameraObj.SetActive(false);
		}
	}

	public void ShowCarModel()
	{
		if (m_UICarModelCameraObj != null)
		{
			m_UICarModelCameraObj.SetActive(true);
		}
		if (m_UICarCameraObj != null)
		{
			m_UICarCameraObj.SetActive(true);
		}
	}

	public void HideCarModel()
	{
		if (m_UICarModelCameraObj != null)
		{
			m_UICarModelCameraObj.SetActive(false);
		}
		if (m_UICarCameraObj != null)
		{
			m_UICarCameraObj.SetActive(false);
		}
	}

	public void PlayHuDong(){
		if(m_CurModel != null){
			m_CurModel.PlayHuDong();
		}
	}
		
	public void PlayUIHuDong()
	{
		// Locked previews don't play the interaction animation.
		if (m_CurUIModel != null && !m_CurUIModel.IsLock)
		{
			m_CurUIModel.PlayHuDong();
		}
	}

	/// <summary>
	/// Replaces the shown model with the one for CarModelUseId, parented under m_CarModelRoot and
	/// turned 180 degrees.
	/// </summary>
	public void CreateCarModel()
	{
		if (m_CurModel != null) {
			Object.Destroy(m_CurModel.gameObject);
			m_CurModel = null;
		}

		CarModelDesc modelDesc = Game.TableMgr.GetInstance().GetCarModelDesc(Global.gPlayerData.CarModelUseId);


		GameObject prefab = ResourceMgr.LoadCarCharacter(modelDesc.model);
		Util.SetParent(prefab, m_CarModelRoot);	
		prefab.transform.localEulerAngles = new Vector3 (0, 180.0f, 0);

		m_CurModel = ExtendTool.AddMissingComponent<CarModel>(prefab);
	}


	public void CreateUICarModel(int id, bool isLock = false)
	{
		if (m_CurUIModel != null)
		{
			Object.Destroy(m_CurUIModel.gameObject);
			m_CurUIModel = null;
		}

		CarModelDesc modelDesc = Game.TableMgr.GetInstance().GetCarModelDesc(id);

		GameObject prefab = ResourceMgr.LoadCarCharacter(modelDesc.model);
		Util.SetParent(prefab, m_UICarModelRoot);			
		prefab.transform.localEulerAngles = new Vector3(0, 180.0f, 0);
		m_CurUIModel = ExtendTool.AddMissingComponent<CarModel>(prefab);

		// Locked previews have their animation stopped instead.
		if (!isLock)
		{
			m_CurUIModel.PlayHuDong();
		}
		else
		{
			StopUICarModelAnimation();
		}
	}

	public void StopUICarModelAnimation()
	{
		if (m_CurUIModel != null)
		{
			m_CurUIModel.StopAnimation();
		}
	} 

	public static CarModelMgr GetInstance(){
		if (g_Instance == null) {
			g_Instance = new CarModelMgr ();
			g_Instance.Init ();
		}

		return g_Instance;
	}

	void Init(){
		m_CarModelRoot = new GameObject("CarModelRoot");
		// The two roots sit at different X offsets, so models under them are placed apart.
		m_CarModelRoot.transform.position = new Vector3(30.0f, 0, 0);
		m_CarModelRoot.transform.eulerAngles = Vector3.zero;

		m_UICarModelRoot = new GameObject("UICarModelRoot");
		m_UICarModelRoot.transform.position = new Vector3(60.0f, 0, 0);
		m_UICarModelRoot.transform.eulerAngles = Vector3.zero;

		m_UICarModelCameraObj = GameObject.Find("UICarModelCamera");
		m_UICarModelPanelCameraObj = GameObject.Find("UICarModelPanelCamera");
		if (m_UICarModelPanelCameraObj != null)
		{
			// Stays hidden until ShowUICarModel.
			m_UICarModelPanelCameraObj.SetActive(false);
		}
		m_UICarCameraObj = GameObject.Find("UICarCamera");

		// Must follow the root setup, because a grant can call CreateCarModel, which parents under
		// m_CarModelRoot; the pages are built next so they include any grants.
		InitGetCarModel();
		InitCarModelUIData();			
	}

	void InitGetCarModel()
	{
		// Walks the integer range from Type01 to Type07; video-type models unlock through view
		// counts instead.
		for(int i = (int)CarModelOpenType.Type01; i <= (int)CarModelOpenType.Type07; i++)
		{
			JudgeOpenCarModel((CarModelOpenType)i);
		}
	}

	CarModelDesc JudgeLoginGetCarModel(CarModelOpenType type, int openCondition)
	{
		// E.g. thresholds 10, 20 and 30 with stat 25 and none stored give 10; if 10 is stored, 20;
		// if 10 and 20 are stored, 20 again, as the last stored one.
		CarModelDesc modelInfo;
		modelInfo = new CarModelDesc();
		Dictionary<int, CarModelInfo> carModelData = Global.gPlayerData.CarModelDataDic;
		List<CarModelDesc> list = GetCarModelDescByType(type);
		for (int i = 0; i < list.Count; i++)
		{
			// Returns the first model of this type whose threshold has been met and that the
			// player doesn't own yet, else the last model of this type that the player owns.
			if (openCondition < list[i].openValue)
			{
				if (!carModelData.ContainsKey(list[i].id))
				{
					continue;
				}	
			}
			modelInfo = list[i];
			if (!carModelData.ContainsKey(list[i].id))
			{
				break;
			}
		}
			
		return modelInfo;
	}

	public List<CarModelDesc> GetCarModelDescByType(CarModelOpenType type)
	{
		List<CarModelDesc> descLsit = new List<CarModelDesc>();
		List<CarModelDesc> list = Game.TableMgr.GetInstance().GetCarModelDescList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].openCondition == (int)type)
			{
				descLsit.Add(list[i]);
			}
		}
		return descLsit;
	}

	/// <summary>
	/// Sums the values of this attribute over stored models with VideoNum at or below 0, then
	/// divides by 100; e.g. 5 and 10 give 0.15.
	/// </summary>
	public float GetCarModelAddBuffByType(CarModelAttributeType type)
	{
		Dictionary<int, CarModelInfo> carModelDict = Global.gPlayerData.CarModelDataDic;
		float param = 0f;
		if (carModelDict.Count > 0)
		{
			foreach(KeyValuePair<int, CarModelInfo> pair in carModelDict)
			{
				if (pair.Value.VideoNum <= 0)
				{
					CarModelDesc carModelInfo = Game.TableMgr.GetInstance().GetCarModelDesc(pair.Key);
					for (int i = 0; i < carModelInfo.attType.Length; i++)
					{
						if (carModelInfo.attType[i] == (int)type)
						{
							param += carModelInfo.attValue[i];
						}
					}
				}
			}
		}
		param /= 100f;
		return param;
	}

	/// <summary>
	/// True if any stored model has VideoNum at or below 0.
	/// </summary>
	public bool JudgeOpenCarModel()
	{
		bool result = false;
		Dictionary<int, CarModelInfo> carModelDict = Global.gPlayerData.CarModelDataDic;
		if (carModelDict.Count > 0)
		{
			foreach(KeyValuePair<int, CarModelInfo> pair in carModelDict)
			{
				if (pair.Value.VideoNum <= 0)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}
}
