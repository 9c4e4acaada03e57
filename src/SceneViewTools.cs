/*
 * A MonoBehaviour that lets keys step through map levels and rebuild each one for viewing. Awake
 * caches the tagged main camera, and Start creates the MapCreatorGroup, then sizes the button
 * rects to the screen and reads the level limits from config. In Update, the arrow keys change the
 * level or the AI flag and call BuildMap. BuildMap destroys the current map, creates the one for
 * CurLevel, resets the camera pose, applies the weather and turns on view mode, which lets WASD
 * move the camera. CurLevel is stored as text and kept within 1..Maxlevel, and that bound depends
 * on the AI flag.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SceneViewTools : MonoBehaviour
{
	MapCreatorGroup m_MapCreate;
	private GameObject m_CameraObj;
	private Camera m_MainCamera;
	private bool m_isAILevel;
	
	
	public float CameraMoveSpeed = 20f;

	private Rect LastBtnPos = new Rect(0, 0, 300, 200);
	private Rect NextBtnPos = new Rect(0, 220, 300, 200);
	private Rect TextPos = new Rect(0, 450, 300, 20);
	private Rect EnterBtnPos = new Rect(0, 500, 300, 200);
	private Rect EnterAiBtnPos = new Rect(0, 500, 300, 200);
	private Rect BackBtnPos = new Rect(0, 720, 300, 200);

	/// <summary>
	/// BuildMap snaps the camera to this world position and these Euler angles after every build,
	/// so camera moves never carry over to the next level.
	/// </summary>
	Vector3 Run_Pos_Offset = new Vector3(6.4f,20,-3.24f);
	Vector3 Run_Rotation = new Vector3(42, -135, 0); 

	public static void Init()
	{
	}

	/// <summary>
	/// These defaults are replaced in InitPos by config values, and Maxlevel picks between the two
	/// by the AI flag.
	/// </summary>
	int LevelMax = 3000;
	int LevelAIMax = 3000;

	void Awake()
	{
		// Awake runs before Start, so the camera is cached before any map is built. If no object
		// has the MainCamera tag, the lookup gives null and the GetComponent call throws.
		m_CameraObj = GameObject.FindGameObjectWithTag("MainCamera");
		m_MainCamera = m_CameraObj.GetComponent<Camera>();

	}

	void Start() {
		m_MapCreate = new MapCreatorGroup();
		InitPos();
	}

	void InitPos()
	{
		int width = Screen.width ;
		int height = Screen.height ;

		// Sizes scale from a 1080x1920 reference. On a 540x960 screen a button is 100x50 and the
		// gap is 5.
		float btnWidth = 200f*width/1080f;
		float btnHeight = 100f*height/1920f ; 
		float space = 10f*height/1920f;
		
		LastBtnPos = new Rect(0, 0, btnWidth, btnHeight);
		// Each rect is placed below the one before it plus the gap, and EnterAiBtnPos shares
		// Enter's row, shifted right by Enter's width plus the gap.
		NextBtnPos = new Rect(0, LastBtnPos.y+LastBtnPos.height + space, btnWidth, btnHeight);
		TextPos = new Rect(0, NextBtnPos.y + NextBtnPos.height + space, btnWidth, btnHeight*0.8f);
		EnterBtnPos = new Rect(0, TextPos.y + TextPos.height + space, btnWidth*0.8f, btnHeight);
		EnterAiBtnPos = new Rect(EnterBtnPos.width + space, TextPos.y + TextPos.height + space, btnWidth*0.8f, btnHeight);
		BackBtnPos = new Rect(0, EnterBtnPos.y + EnterBtnPos.height + space, btnWidth, btnHeight);
		

		LevelMax = Excel_Conf.GetConfigIntValue(Excel_Conf.RoadMax);
		LevelAIMax = Excel_Conf.GetConfigIntValue(Excel_Conf.matchRoadMax);
	}

	void Update()
	{
		// At most one arrow key is handled per frame, in this order. GetKeyUp fires once on
		// release, so a held key steps only one level.
		if(Input.GetKeyUp(KeyCode.UpArrow)) {
			onLastBtn();
		}
		else if(Input.GetKeyUp(KeyCode.DownArrow)){
			onNextBtn();
		}
		else if(Input.GetKeyUp(KeyCode.LeftArrow)){
			onEnterBtn();
		}
		else if(Input.GetKeyUp(KeyCode.RightArrow)){
			onEnterAiBtn();
		}
		
		// The camera moves only after BuildMap has set view mode and only until onBackBtn clears
		// it.
		if(isInViewMode){
			CameraControl();
		}
	}

	void OnGUI() {
	}

	private void onLastBtn() {
		// The setter clamps, so stepping down from level 1 stores 1 again and rebuilds the same
		// map.
		CurLevel--;
		BuildMap();
	}

	private void onNextBtn() {
		CurLevel++;
		BuildMap();
	}

	private void onEnterBtn() {
		// Switching the flag changes Maxlevel. BuildMap reads CurLevel, whose getter re-clamps: at
		// level 2500 with an AI limit of 2000, level 2000 is built and stored.
		m_isAILevel =false;
		BuildMap();
	}

	private void onEnterAiBtn() {
		m_isAILevel =true;
		BuildMap();
	}

	private bool isInViewMode;
	private void BuildMap() {
		int iWeatherid = 0;
		// The old map is torn down before the new one is created. onBackBtn passes true here
		// instead.
		m_MapCreate.DestroyMap(false);
		Vector4 skyColor;
		// Reading CurLevel here applies the clamp for the current flag. The weather id and sky
		// colour come back from map creation and go on to ChangeWeather.
		m_MapCreate.CreateMapByLevel(CurLevel,m_isAILevel,out iWeatherid,out skyColor);

		m_CameraObj.transform.position = new Vector3(Run_Pos_Offset.x,Run_Pos_Offset.y,Run_Pos_Offset.z); 
		m_CameraObj.transform.localRotation = Quaternion.Euler(Run_Rotation);

		WeatherMgr.GetInstance().ChangeWeather(iWeatherid,skyColor,false);
		isInViewMode = true;
	}

	private void onBackBtn() {
		// return to normal map
		m_MapCreate.DestroyMap(true);
		isInViewMode = false;
	}

	private int Maxlevel
	{
		get
		{
			return m_isAILevel ? LevelAIMax : LevelMax;
		}
	}

	private int CurLevel {
		get{
			// int.Parse throws on text that is not a whole number. m_curLevel starts as "1", and
			// both accessors write it only from int.ToString.
			int cur = int.Parse(m_curLevel);
			bool changed = false;
			// Writing back only when the value was clamped keeps the stored text in range after
			// Maxlevel drops.
			if (cur > Maxlevel) {
				cur = Maxlevel;
				changed = true;
			}
			else if (cur < 1) { 
				cur = 1;
				changed = true;
			}
			
			if (changed) {
				m_curLevel = cur.ToString();
			}
			return cur;
		}
		set {
			if (value < 1) {
				value = 1;
			}
			else if (value > Maxlevel){ 
				value = Maxlevel;
			}
			m_curLevel = value.ToString();
		}
	}


	string m_curLevel = "1";


	Vector3 vCameraFwd = Vector3.zero;

	void CameraControl() {
		float fDeltaTime = Time.deltaTime;
		// The vector is reset each frame, so the camera stops when no key is held. Only the first
		// held key in A, D, W, S order counts, so two keys never combine into a diagonal.
		vCameraFwd = Vector3.zero;
		if (Input.GetKey(KeyCode.A)) 
		{ vCameraFwd = Vector3.back; }
		else if (Input.GetKey(KeyCode.D)) 
		{ vCameraFwd = Vector3.forward; }
		else if (Input.GetKey(KeyCode.W)) 
		{ vCameraFwd = Vector3.left; }
		else if (Input.GetKey(KeyCode.S)) 
		{ vCameraFwd = Vector3.right; }
		
		// Movement is along world axes and scaled by deltaTime. At speed 20 and 0.05 s per frame,
		// that is 1 unit per frame, or 20 units per second.
		m_CameraObj.transform.Translate(vCameraFwd * fDeltaTime * CameraMoveSpeed, Space.World);
	}
}
