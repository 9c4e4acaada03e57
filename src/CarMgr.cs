/*
 * Lazily created singleton that owns the player's car and a list of AI cars, all parented under a
 * root object made on demand. CreateCar destroys and rebuilds the player car and places it at the
 * start or continue position. In AI mode it then spawns a configured number of AI cars staggered
 * around the player and fills a race list that GetSelfCarSuccessed ranks. Input, start, pause,
 * light and speed changes go to the player car and to each AI car not flagged isInvailAI. AI cars
 * stay in CarAIList: ResetAICar flags them Invail so CreateAICar can reuse them by car ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarMgr {

	private static CarMgr g_Instance = null;

	private GameObject m_CarRoot;
	private Vector3 m_BornPos = new Vector3 (0, 0, 8);
	private CarControl m_CurCar;

	/// <summary>
	/// -1 means no car ID is cached, so CreateCar reads the player's current car ID again.
	/// </summary>
	private int m_LastUseCarId = -1;

	//AI相关start
	private bool _isFinish;

	private float playerCarMaxSpeed;
	private List<CarDesc> CarDescList;

	private int m_AICarNum;

	/// <summary>  
	/// AI车的ai等级对应列表  
	/// </summary>  
	List<CarAIControl> CarAIList = new List<CarAIControl>();

	/// <summary>
	/// 比赛列表 玩家及AI
	/// </summary>
	private List<CarControl> m_CurRaceCarList;

	private static Comparison<CarControl> raceRankComparison;
	/// <summary>
	/// 设置玩家最大速度 会直接重置AI的最大速度为多少 AI会在此基础上面做增减
	/// </summary>
	//玩家的调速用这个变量
	public float PlayerCarMaxSpeed
	{
		get{ return playerCarMaxSpeed;}
		// AI speeds change only when a player car exists; each active AI gets the player speed
		// plus its own AiAddSpeed, e.g. 20 + 3 gives 23.
		set{ playerCarMaxSpeed = value;
			if(m_CurCar!=null){
				m_CurCar.SetMaxMoveSpeed(playerCarMaxSpeed);
				foreach (CarAIControl carAi in CarAIList) {    
					if(!carAi.isInvailAI)
						carAi.SetMaxMoveSpeed(playerCarMaxSpeed+carAi.AiAddSpeed);      
				}  
			}
		}
	}
	/// <summary>
	/// Read once, when the singleton is built; it is the spacing unit between staggered AI start
	/// slots.
	/// </summary>
	float fAiDeltaLength = Excel_Conf.GetConfigFloatValue("AICaDeltaDis");
	/// <summary>
	/// Made again if the Unity object was destroyed, since Unity's == null is also true for
	/// destroyed objects.
	/// </summary>
	private GameObject CarRoot {
		get {
			if (m_CarRoot == null) {
				m_CarRoot = new GameObject();
				m_CarRoot.name = "CarRoot";
			}

			return m_CarRoot;
		}
	}

	public static CarMgr GetInstance(){
		if (g_Instance == null) {
			g_Instance = new CarMgr ();
		}

		return g_Instance;
	}

	public CarControl PlayerCar {
		get {
			return m_CurCar;
		}
	}

	public void OnDown(){
		if (m_CurCar != null) {
			m_CurCar.OnDown();
		}
	}

	public void OnUp(){
		if (m_CurCar != null) {
			m_CurCar.OnUp();
		}
	}

	public void StartPlay(){
		if (m_CurCar != null) {
			m_CurCar.StartPlay ();
		}

		foreach (CarAIControl carAi in CarAIList) {    
			if(!carAi.isInvailAI)
				carAi.StartPlay();      
		}  
	}

	//得到小车跑了多长的距离
	public float GetCarRunLength(){
		// Gives 0 outside play or with no player car; otherwise the distance run since the race's
		// start length.
		if (RaceMgr.Inst.IsPlaying) {
			if (m_CurCar != null) {
				return m_CurCar.curRunLength - RaceMgr.Inst.GetStartLength ();

			}
		}

		return 0f;
	}

	//创建主车
	public void CreateCar(bool isRestart = false){
		float curRunDis = 0;

		// On restart the old car's cached distance is kept and active AI cars are flagged Invail
		// before the old car is destroyed; the ID cache is cleared so the player's current choice
		// is read.
		if (m_CurCar != null) {
			if (isRestart) {
				curRunDis = m_CurCar.fDisCache;
				ResetAICar ();
			}
			UnityEngine.Object.Destroy(m_CurCar.gameObject);
			m_CurCar = null;
			m_LastUseCarId = -1;
		}

		if (m_LastUseCarId < 0) {
			m_LastUseCarId = Global.gPlayerData.iCurUsedCarId;
		}

		CarDesc carDesc = Game.TableMgr.GetInstance().GetCarDesc(m_LastUseCarId);
		// Always true here, since any old car was cleared above; AI mode loads the car through a
		// separate loader.
		if (m_CurCar == null) {
			GameObject prefab;
			if(RaceMgr.Inst!=null && RaceMgr.Inst.isAIMode){
				prefab = ResourceMgr.LoadNewCar(carDesc.model);
			}else{
				prefab = ResourceMgr.LoadCar(carDesc.model);
			}

			m_CurCar = ExtendTool.AddMissingComponent<CarControl>(prefab);
		}
		// With isInit set, the car goes to the start position unless this is an endless-mode
		// restart, which uses the continue position.
		ResetCarTransform(m_CurCar.gameObject.transform, isRestart, true);
		m_CurCar.gameObject.transform.localScale = new Vector3(carDesc.mapScale, carDesc.mapScale, carDesc.mapScale);

		m_CurCar.Init(carDesc);
		// Carries over the distance saved above; 0 on a fresh start.
		m_CurCar.ResetRunDis(curRunDis);

		CameraMgr.Inst.SetTarget (m_CurCar);

		if (null != RaceMgr.Inst && RaceMgr.Inst.isAIMode) {
			// The list holds the player first, then AI cars in creation order.
			if (null == m_CurRaceCarList) {
				m_CurRaceCarList = new List<CarControl> ();
			} else {
				m_CurRaceCarList.Clear ();
			}
			m_CurRaceCarList.Add (m_CurCar);
			m_CurCar.InitPlayerMark (); 

			AICarNum = CalcAICarNum ();
			Vector3 pos = m_CurCar.transform.position;
			Vector3 fwd = m_CurCar.transform.forward;
			Vector3 deltaPos = Vector3.left;
			Vector3 deltaFwd = Vector3.back;
			float offset = 0.0f;
			// Even i goes right and forward, odd i left and back, along world axes; offset changes
			// only on even i, so pairs share a distance: i=0 and i=1 use 1×fAiDeltaLength, i=2 and
			// i=3 use 2×.
			for (int i = 0; i < AICarNum; i++) {
				deltaPos = i%2 == 0?Vector3.right:Vector3.left;
				deltaFwd = i%2 == 0?Vector3.forward:Vector3.back;

				if ((i + 1) % 2 != 0) {
					offset = ((i + 1 + 1) / 2) * fAiDeltaLength;
				}
				deltaPos *= offset;
				deltaFwd *= offset;

				// Level rows are looked up by 1-based slot; the AI car ID is the player's car ID
				// plus a random level step, clamped later to 0..MaxCarLevel.
				CarAILevelDesc aiLevelDesc = Game.TableMgr.GetInstance ().GetCarAiLevelDesc (i+1);
				CarAIControl carAi = CreateAICar (m_LastUseCarId + aiLevelDesc.GetRandomLevel(), pos + deltaPos+deltaFwd, fwd);
				carAi.AiAddSpeed = aiLevelDesc.Aispeed;
				m_CurRaceCarList.Add (carAi);
			}
		}
	}

	/// <summary>
	/// 计算AI小车的数量
	/// </summary>
	/// <returns>The AICarNum.</returns>
	int CalcAICarNum(){
		// The config holds three comma-separated counts, indexed by device level minus one; the
		// default 3 is kept if there aren't exactly three entries or the chosen one doesn't parse.
		// E.g. "2,3,4" at level 2 gives 3.
		string[] resultValues = Excel_Conf.GetConfigStringValue ("AICarNum").Split (',');
		int num = 3;
		if (resultValues != null && resultValues.Length == 3) {
			int count;
			if (Int32.TryParse (resultValues [DeviceInfo.GetDeviceLevel () - 1], out count)) {
				num = count;
			}
		}
		return num;
	}
	/// <summary>
	/// 重置Car的Transform
	/// </summary>
	/// <param name="trans">Car.</param>
	/// <param name="isRestart">If set to <c>true</c> is restart.</param>
	void ResetCarTransform(Transform trans ,bool isRestart = false, bool isInit = false) {
		// If neither isInit nor an endless restart applies, position is left unchanged; rotation
		// is always reset to 180 degrees about Y.
		trans.SetParent (CarRoot.transform);

		if (isRestart && RaceMgr.Inst.isEndless) {
			trans.position = RaceMgr.Inst.GetContinuePos ();
		}else if (isInit){
			trans.position = RaceMgr.Inst.GetStartPos ();
		}

		trans.localEulerAngles = new Vector3 (0, 180.0f, 0);
	}

	private CarAIControl CreateAICar(int carId, Vector3 vPos, Vector3 vFwd){

		int maxlevel = Excel_Conf.GetConfigIntValue(Excel_Conf.MaxCarLevel);
		if (carId < 0) {
			carId = 0;
		}else if (carId > maxlevel) {
			carId = maxlevel;
		}
			
		// Reuses the first Invail car with the same ID; otherwise a new car is loaded and added to
		// CarAIList.
		CarAIControl carAi = CarAIList.Find (p => p.CurDesc.ID == carId && p.isInvailAI);

		if (null == carAi) {

			CarDesc carDesc = Game.TableMgr.GetInstance().GetCarDesc(carId);
			GameObject prefab = ResourceMgr.LoadNewCar(carDesc.model);
			prefab.transform.SetParent (CarRoot.transform);
			prefab.transform.localScale = new Vector3 (carDesc.mapScale, carDesc.mapScale, carDesc.mapScale);

			prefab.transform.position = vPos;
			prefab.transform.forward = vFwd;

			carAi = ExtendTool.AddMissingComponent<CarAIControl>(prefab);

			carAi.Init (carDesc);

			CarAIList.Add (carAi);
		} else {
			carAi.transform.localScale = new Vector3 (carAi.CurDesc.mapScale, carAi.CurDesc.mapScale, carAi.CurDesc.mapScale);
			carAi.transform.position = vPos;
			carAi.transform.forward = vFwd;
			//重置小车的m_CacheLength
			carAi.Clear ();
			carAi.Init (carAi.CurDesc);
		}
		// Both paths end with the car waiting in the Wait state.
		carAi.SetAIState(CarAIState.Wait);

		return carAi;
	}

	/// <summary>  
	/// 创建AI车  
	/// 选车-->加载到内存-->设置位置-->设置ai等级-->初始化-->添加到队列  
	///  对象池
	/// </summary>
	/// <param name="PosDirList">以车的位置为键 方向为值    </param>
	public void CreateAICar(int carID, List<KeyValuePair<Vector3,Vector3>> PosDirList){  
		// A negative ID picks a random table car for each pair; the description list is fetched
		// once and cached.
		int cardId = carID;
		if (null != PosDirList && PosDirList.Count > 0) {
			foreach(KeyValuePair<Vector3, Vector3> posDir in PosDirList){
				if (cardId < 0) {
					if (null == CarDescList) {
						CarDescList = Game.TableMgr.GetInstance ().GetCarDescList ();
					}	
					//或者随机生成carId
					carID = CarDescList[UnityEngine.Random.Range(0, CarDescList.Count)].ID;
				}
				CreateAICar(carID, posDir.Key, posDir.Value);
			}
		}
	}
		
	public void ResetAllCar(bool isRestart = false){
		if (m_CurCar != null) {
			m_CurCar.Clear ();
			// isInit is false, so the player car moves only on an endless restart.
			ResetCarTransform (m_CurCar.transform, isRestart, false);
			m_CurCar.gameObject.SetActive (true);
		}
	}

	//重置所有与AI相关的小车
	public void ResetAICar(){
		// Flagging cars Invail takes them out of all fan-out calls and makes them reusable by
		// CreateAICar.
		if (CarAIList.Count>0) {
			foreach (CarAIControl carAi in CarAIList) {    
				if(!carAi.isInvailAI)
					carAi.SetAIState(CarAIState.Invail);      
			}  
		}
	}

	//将小车为状态至特定的位置
	public void ResetPosCar(Vector3 vpos, Vector3 vDir)
	{
		// A zero direction is ignored, since it cannot define a facing.
		if(vDir == Vector3.zero)
			return;

		if (m_CurCar != null) {
			m_CurCar.transform.position = vpos;
			m_CurCar.transform.forward = vDir;
		}
	}
	//创建主车
	public void TestCreateAI(int carId){
		//添加到汽车列表
		m_CurCar = CreateAICar (carId, RaceMgr.Inst.GetStartPos (), ExtendTool.AngleToForward (new Vector3 (0, 180.0f, 0)));
		CameraMgr.Inst.SetTarget (m_CurCar);
	}

	public void PauseAI() {
		foreach (CarAIControl carAi in CarAIList) {    
			if(!carAi.isInvailAI)
				carAi.Pause();      
		}  
	}

	public void ResumeAI() {
		foreach (CarAIControl carAi in CarAIList) {    
			if(!carAi.isInvailAI)
				carAi.Resume();      
		}  
	}
	/// <summary>  
	/// 得到当前进度 应该是起点-终点的百分比  
	/// </summary>  
	public int GetCurProgress(){
		// Needs a player car. Gives the percentage of level length run, offset by
		// DefaultFinishLength, floored and capped at 100; e.g. run 450, offset 50 and total 1000
		// give 50.
		float length = m_CurCar.curRunLength - RaceMgr.Inst.GetStartLength ();
		float fProgress = length + RaceMgr.Inst.DefaultFinishLength;

		float total = RaceMgr.Inst.LevelTotalLength;

		return Math.Min (100, (int)Math.Floor (fProgress / total * 100f));
	}
	//得到当前小车跑的距离
	public float GetCurRunLength() {

		if (m_CurCar == null) { return 0.0f; }
		return m_CurCar.fDisCache;
	}

	public void setFinishState(bool state)
	{
		_isFinish = state;
	}
	public bool FinishState
	{
		get{ return _isFinish;}
	}

	public int AICarNum{
		get{ return m_AICarNum; }
		set{ m_AICarNum = value; } 
	}


	public void EnableCarLight(bool enable){
		if (m_CurCar != null) {
			m_CurCar.EnableLight (enable);	
		}

		foreach (CarAIControl carAi in CarAIList) {    
			if(!carAi.isInvailAI)
				carAi.EnableLight(enable);      
		}  
	}

	/// <summary>
	/// 成功结束的时候返回 是否主角获得固定，然后再做计算
	/// </summary>
	/// <returns><c>true</c>, if self car successed was gotten, <c>false</c> otherwise.</returns>
	public bool GetSelfCarSuccessed(){
		// Sorts the race list in place: finished cars first, by ascending finish time, then
		// unfinished cars by descending FinishTime. Returns true only if the leader is the player
		// and has finished.
		if (null != m_CurRaceCarList && m_CurRaceCarList.Count > 0) {
			m_CurRaceCarList.Sort (delegate(CarControl a, CarControl b) {
				//total length的比较判断先去掉 这个用来判断是否完成比赛
				if (a.CurCarRaceTime.IsFinishRace()&&b.CurCarRaceTime.IsFinishRace())
				{
					if (a.CurCarRaceTime.FinishTime > b.CurCarRaceTime.FinishTime)
						return 1;
					else if (a.CurCarRaceTime.FinishTime < b.CurCarRaceTime.FinishTime)
						return -1;
					else
						return 0;
				}
				else if (a.CurCarRaceTime.IsFinishRace() || b.CurCarRaceTime.IsFinishRace())
				{
					if (a.CurCarRaceTime.IsFinishRace()&&!b.CurCarRaceTime.IsFinishRace())
						return -1;
					else
						return 1;
				}
				else
				{
					if (b.CurCarRaceTime.FinishTime > a.CurCarRaceTime.FinishTime)
						return 1;
					else if (b.CurCarRaceTime.FinishTime < a.CurCarRaceTime.FinishTime)
						return -1;
					else
						return 0;
				}
			});
			if (!m_CurRaceCarList[0].isAI && m_CurRaceCarList[0].CurCarRaceTime.IsFinishRace()) {
				return true;
			}
		}

		return false;
	}

}
