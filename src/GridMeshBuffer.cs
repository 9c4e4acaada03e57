/*
 * Pools road pieces by type key under one scene root object, reusing an inactive piece of the
 * asked type before loading a new one. The constructor creates the root and then preloads a fixed
 * count of inactive pieces per key. GetGrid activates the piece it hands out, and freeing
 * deactivates it and sets its name back to its type, so a piece's active state is the only used or
 * free marker. m_DataList holds every piece the pool has created and is never pruned;
 * PrintRuningUsage tallies it by type and active state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GridMeshBuffer {
	/// <summary>
	/// Every piece created so far, free or in use; lookups and usage counts scan this list.
	/// </summary>
	private List<RoadItem> m_DataList;
	private GameObject m_MapRoot;

	/// <summary>
	/// Preload count per type key; the constructor creates this many inactive instances of each
	/// key, for example 18 of the first key and 1 of the last.
	/// </summary>
	private Dictionary<string, int> m_PreLoadDict;
	/// <summary>
	/// Scratch tallies that PrintRuningUsage clears and rebuilds on each call; nothing else reads
	/// them.
	/// </summary>
	private Dictionary<string, int> AvailDict;
	private Dictionary<string, int> UsedDict;

	public GridMeshBuffer()
	{
		m_DataList = new List<RoadItem>();
		m_PreLoadDict = new Dictionary<string, int>
        {
            {"lu01",18 },
            {"lu02",5 },
            {"lu02_r",5 },
            {"lu03",5 },
            {"lu03_r",5 },
            {"lu04",5 },
            {"lu04_r",5 },
            {"lu05",5 },
            {"lu05_r",5 },
            {"lu06",5 },
            {"lu06_r",5 },
            {"lu07",5 },
            {"lu07_r",5 },
            {"zhongdian",1}
        };

        AvailDict= new Dictionary<string, int>();
        UsedDict= new Dictionary<string, int>();
        // The root must exist before preloading, because CreateGrid parents each new piece under
        // it.
        CreateGridRoot();
		PreLoadGrid();
	}
	public RoadItem GetGrid(string type)
	{
		RoadItem grid = GetFreeGrid(type);

		// No inactive piece of this type exists, so the pool grows by one; CreateGrid leaves the
		// piece inactive and SetUsedGrid then activates it.
		if (grid == null) 
		{	
			grid = CreateGrid(type); 
		}
		return SetUsedGrid(grid);	
	}

    public void FreeGridByName(string name)
    {
        // Transform.Find with a plain name looks only at direct children of the root and returns
        // the first match; an unknown name is ignored.
        Transform item = GetRootTrans().Find(name);
        if (item != null)
        {
            FreeGrid(item.GetComponent<RoadItem>());
        }
    }

	public void FreeGrid (RoadItem grid)
	{
        DoFreeGrid(grid);
	}

	/// <summary>
	/// Only deactivates the pieces; unlike DoFreeGrid it leaves their names as they are.
	/// </summary>
	public void FreeAll(){
		foreach(var grid in m_DataList){
			grid.gameObject.SetActive(false);
		}
	}

	public void PrintRuningUsage(){
        // Free and used are told apart only by activeSelf, so any inactive piece counts as free
        // here.
        List<KeyValuePair<string,RoadItem>> freeList = m_DataList.Where(p => !p.gameObject.activeSelf).Select(p => new KeyValuePair<string, RoadItem>(p.type,p)).ToList();
		List<KeyValuePair<string,RoadItem>> usedList = m_DataList.Where(p => p.gameObject.activeSelf).Select(p => new KeyValuePair<string, RoadItem>(p.type,p)).ToList();
		AvailDict.Clear();
		UsedDict.Clear();
		int count = 0;
		foreach(var item in freeList){
			count = 0;
			// TryGetValue leaves count at 0 for a new key, so the first piece of a type stores 1
			// and the third stores 3.
			AvailDict.TryGetValue(item.Key,out count);
			count++;
			AvailDict[item.Key] = count;
		}
		foreach(var item in usedList){
			count = 0;
			UsedDict.TryGetValue(item.Key,out count);
			count++;
			UsedDict[item.Key] = count;
		}
		Debugger.Log("\n");
		Debugger.Log("\n");
		Debugger.Log(string.Format("空闲中："));
		foreach(KeyValuePair<string,int> item in AvailDict)
		{
			Debug.Log(string.Format("Grid种类：{0} — 空闲中 数量：{1}",item.Key,item.Value));
		}
		Debugger.Log("\n");
		Debugger.Log(string.Format("使用中："));
		foreach(KeyValuePair<string,int> item in UsedDict)
		{
			Debug.Log(string.Format("Grid种类：{0} — 使用中 数量：{1}",item.Key,item.Value));
		}

	}

    private void CreateGridRoot()
    {
        m_MapRoot = new GameObject();
        m_MapRoot.name = "MapRoot"; // 单例的，这个ROOT就不remove了
        m_MapRoot.transform.position = Vector3.zero;
    }

    /// <summary>
    /// 获取MapRoot-根节点Transform
    /// </summary>
    /// <returns></returns>
    private Transform GetRootTrans()
    {
        return m_MapRoot.transform;
    }

	private void PreLoadGrid()
	{
		foreach (KeyValuePair<string,int>  kvp in m_PreLoadDict) 
		{
			for (int i = 0; i < kvp.Value; i++) 
			{
				CreateGrid(kvp.Key); 
			}
		}
	}


	private RoadItem GetFreeGrid(string type)
	{
		// Returns the first free piece in creation order, or null when every piece of that type is
		// active or none exists.
		return m_DataList.Find(p => p.type == type && !p.gameObject.activeSelf);
	}

	private RoadItem CreateGrid(string type)
	{
		RoadItem grid = ResourceMgr.LoadRoad(type, false);
        grid.transform.SetParent(GetRootTrans());
		m_DataList.Add(grid);
        // New pieces start inactive and named after their type, so preloaded pieces count as free
        // straight away.
        DoFreeGrid(grid);
		return grid;
	}

    private void DoFreeGrid(RoadItem grid){
        grid.gameObject.SetActive(false);
        // Setting the name back to the type key undoes any renaming done while the piece was in
        // use.
        grid.name = grid.type;
    }

    private RoadItem SetUsedGrid(RoadItem grid)
    {
        grid.gameObject.SetActive(true);
        return grid;
    }
}
