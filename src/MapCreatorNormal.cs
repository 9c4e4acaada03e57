/*
 * Builds the race map for the level RaceMgr reports, and lays it out again from a later group when
 * a run resumes. StartNew resets the start group and runs CreateRoad, which loads the level table
 * into levelCfg and mapInfo, lays out the grids and places coins. StartRenew maps a grid index to
 * its group, moves the start back one group, and lays out the existing grid list again after
 * inserting a resurgence grid. The shared _posX and _posZ offsets are reset at each layout and
 * then advanced by SetEndGrid.
 */
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine;

public class MapCreatorNormal : MapCreatorBase
{
	/// <summary>
	/// Filled by CreateMapInfo. StartContinue and DoCreateRoad read its weather and style, so
	/// CreateRoad must have run first.
	/// </summary>
	private RoadDesc levelCfg;
	
	public MapCreatorNormal()
	{

	}

	//----------------------------------------------
	public RoadDesc CurRoadDesc { get { return levelCfg; } }
	
	public override void StartNew()
	{
		base.StartNew();
		this._startGroup = 0;
		CreateRoad();

	}

	public override void StartRenew(int startGridIndex)
	{
		// Reuses the current grid list rather than reloading the level; only the layout is redone.
		base.StartRenew(startGridIndex);
        int groupIndex = GetGroupIndex(startGridIndex);
		SetStartGroup(groupIndex);
        DoCreateRoad();
		ShowSchedules();
	}
	

	public override void Update() {}
	public override void StartContinue()
	{
		WeatherMgr.GetInstance().ChangeWeather(levelCfg.weatherID, mapInfo.skyColor, false);
	}


	//----------------------------------------------
	protected override void CreateRoad()
	{
        CreateMapInfo();
		DoCreateRoad();
		ShowSchedules();
	}

	protected override void DoCreateRoad()
	{
		// Reset before every layout because SetEndGrid subtracts each piece's advance from these
		// offsets.
		this._posZ = 0.0f;
		this._posX = 0.0f;
		MapGrid lastGrid = this._originGrid;

		if (this._startGroup > 0)
		{
			// A grid whose groupIndex equals _startGroup must exist. Otherwise Find returns null
			// and reading its dir throws. The new grid is inserted just before that grid, so it is
			// laid out first.
			MapGrid firstNewGrid = mapInfo.mapGrids.Find( p => p.groupIndex == this._startGroup );
			MapGrid newGrid;
			if (firstNewGrid.dir == E_MapGridDir.Forward)
			{
				// Forward grids keep their width and pass 36. Sideways grids pass a width of at
				// least 8 and 72.
				newGrid = this.CreateResurgenceGrid(firstNewGrid, firstNewGrid.width, 36 );
			}
			else
			{
				newGrid = this.CreateResurgenceGrid(firstNewGrid, System.Math.Max(8,firstNewGrid.width), 72 );
			}
			int newIndex = mapInfo.mapGrids.IndexOf(firstNewGrid);
			mapInfo.mapGrids.Insert(newIndex,newGrid);
		}
 
		int roadCount = mapInfo.mapGrids.Count;
		for (int i = 0; i < roadCount; i++)
		{
			MapGrid roadGrid = mapInfo.mapGrids[i];
			
			if (roadGrid.groupIndex < this._startGroup){
				roadGrid.roadTrans = null;
				continue;
			}
			
			lastGrid = this.ShowMapGrid(roadGrid, lastGrid, i == (roadCount - 1) );
			if (roadGrid != null && roadGrid.groupInnerIndex == 0)
			{
				SceneObjMgr.GetInstance().CreateCoin(roadGrid.groupId, roadGrid.position(), false, false, levelCfg.style);
			}
		}		
    }
	
	protected override void ShowSchedules()
	{
    }
	
	/// <summary>
	/// Runs for every build, unlike the group creator. As there, it moves once, when the first
	/// MeshRenderer is found.
	/// </summary>
	protected override void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float gridGap)
	{
		MeshRenderer[] meshRenderers = road.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mesh in meshRenderers)
		{
			if (mesh != null)
			{
				float addLength = lastGrid.length + gridGap;
				float addWidth = (lastGrid.width - grid.length) / 2;
				this._posZ -= lastGrid.dir == E_MapGridDir.Forward ? addLength : addWidth;
				this._posX -= lastGrid.dir == E_MapGridDir.Forward ? addWidth : addLength;

				if (lastGrid.dir == E_MapGridDir.Forward)
				{
					road.transform.eulerAngles = UnityEngine.Vector3.zero;
					// Only forward pieces get the extra 20-unit shift toward negative X.
					road.transform.position = new UnityEngine.Vector3(this._posX-20.0f, lastGrid.liftHeight,this._posZ);
				}
				else
				{
					road.transform.eulerAngles = new UnityEngine.Vector3(0.0f, 90.0f, 0.0f);
					road.transform.position = new UnityEngine.Vector3(this._posX, lastGrid.liftHeight, this._posZ);
				}
				break;
			}
		}
	}
	//----------------------------------------------

	private int GetGroupIndex(int gridIndex)
	{
        return mapInfo.mapGrids[gridIndex].groupIndex;
    }

	private void SetStartGroup(int groupIndex)
	{
		// The start group only moves forward. From 0, a grid in group 5 sets it to 4, a later grid
		// in group 3 leaves it at 4, and a grid in group 0 gives -1, which leaves it at 0.
		this._startGroup = System.Math.Max( this._startGroup, groupIndex - 1 );
	}
	
	private void SetRateMeshPosition(MapGrid grid, RoadItem rateObject, float scheduleLength, float nearEndLength, float farEndLength)
	{
       // Keeps at least 2 units on each side, with the far end checked first. Example: near 10,
       // far 30, schedule 29 becomes 28, so length is 19. A Forward grid is then placed width/2
       // left and 19 back.
       if(farEndLength - scheduleLength < 2 )
		{
			scheduleLength = farEndLength - 2; 
		}
		else if(scheduleLength - nearEndLength < 2)
			scheduleLength = nearEndLength + 2;

		float newPosX = 0.0f;
		float newPosZ = 0.0f;
		float length = scheduleLength - nearEndLength + 1;

		if (grid.dir == E_MapGridDir.Forward)
		{
			newPosX = grid.GetPosX() - grid.width / 2;
			newPosZ = grid.GetPosZ() - length;
            rateObject.transform.localEulerAngles = new UnityEngine.Vector3(-90, 0, 0);
		}
		else
		{
			newPosX = grid.GetPosX() - length;
			newPosZ = grid.GetPosZ() - grid.width / 2;
			rateObject.transform.localEulerAngles = new UnityEngine.Vector3(-90, 0, 90);
		}
		rateObject.transform.position = new UnityEngine.Vector3(newPosX, 0, newPosZ);

	}

	//--------------------------------------------

	private void CreateMapInfo()
	{
		levelCfg = RaceMgr.Inst.GetRoadDesc( RaceMgr.Inst.GetMapLevel() );
		maxSpeed = levelCfg.speedmax;
		
		List<MapGrid> roadGrids = new List<MapGrid>();
		for (int i = 0; i < levelCfg.blocks.Count; i++)
		{
			this.CreateGroupGrid(roadGrids, levelCfg.blocks[i], i, string.Empty);
		}

		// The finish grid takes the last block grid's direction, so the level must have at least
		// one block grid.
		roadGrids.Add(new FinalMapGrid(roadGrids[roadGrids.Count - 1], GameDefine.FinalGridMinWidth, GameDefine.FinalGridMinWidth));

        mapInfo = new MapInfo(levelCfg.sceneColor, roadGrids, 0, "zhongdian");
	}

}
