/*
 * Loads assets from Resources. The prefab loaders return a new instance (no parent) or null when
 * the prefab is missing. Paths:
 *   sprites          the path as given ("UIAtlas/...")
 *   cars             Prefab/Car/<model>           AI-match and AI cars  Prefab/NewCar/<model>
 *   car characters   Prefab/CarCharacter/<model>  head info             Prefab/HeadInfo/<name>
 *   effects          Prefab/Effect/<name>         road pieces           Prefab/Road/<name>
 *   road textures    Texture/Road/<name>
 */
using UnityEngine;

public static class ResourceMgr
{
    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static GameObject LoadCar(string model)
    {
        return LoadInstance("Prefab/Car/" + model);
    }

    public static GameObject LoadNewCar(string model)
    {
        return LoadInstance("Prefab/NewCar/" + model);
    }

    public static GameObject LoadCarCharacter(string model)
    {
        return LoadInstance("Prefab/CarCharacter/" + model);
    }

    public static GameObject LoadCarHeadInfo(string name)
    {
        return LoadInstance("Prefab/HeadInfo/" + name);
    }

    public static GameObject LoadEffect(string name)
    {
        return LoadInstance("Prefab/Effect/" + name);
    }

    /// <summary>
    /// A road piece tagged with its name as type, which the grid pool matches on. The piece starts
    /// active or not as given.
    /// </summary>
    public static RoadItem LoadRoad(string name, bool active)
    {
        GameObject go = LoadInstance("Prefab/Road/" + name);
        if (go == null)
            return null;
        go.SetActive(active);
        RoadItem item = go.AddMissingComponent<RoadItem>();
        item.SetType(name);
        return item;
    }

    public static Texture LoadRoadTexture(string name)
    {
        return Resources.Load<Texture>("Texture/Road/" + name);
    }

    static GameObject LoadInstance(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
            return null;
        return Object.Instantiate(prefab);
    }
}
