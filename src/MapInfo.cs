/*
 * Bundles a map's grid list with its look resolved from the scene color table. Sky RGB is scaled
 * from 0 to 255 down to 0 to 1 with w left at 0, and the road texture, weather and finish texture
 * are stored alongside.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Game;

public class MapInfo
{   
    public string roadTexture;
    public string finalTexture;
    public List<MapGrid> mapGrids;
    public MapInfo(int sceneColorId, List<MapGrid> roadGrids, int weather = 0, string finalTexture = "zhongdian")
    {   
        this.SetSceneColor(sceneColorId);
        this.SetRoadTexture(sceneColorId);
        this.SetSceneWeather(weather);
        this.finalTexture = finalTexture;
        // The list itself is stored, so later inserts into mapGrids, as on a renew, change the
        // caller's list too.
        this.mapGrids = roadGrids;
    }
    
    public Vector4 skyColor { get; set; }

    public int weather { get; set; }

    public void SetSceneColor(int sceneColorId)
    {
        SceneColorDesc desc = TableMgr.GetInstance().GetSceneColorDesc(sceneColorId);
        this.skyColor = new Vector4(desc.R / 255.0f, desc.G / 255.0f, desc.B / 255.0f);
    }
    public void SetRoadTexture(int sceneColorId)
    {
        SceneColorDesc desc = TableMgr.GetInstance().GetSceneColorDesc(sceneColorId);
        this.roadTexture = desc.texture;
    }
    public void SetSceneWeather(int weather)
    {        
        this.weather = weather;
    }
}
