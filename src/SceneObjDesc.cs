/*
 * A row for a scene object, which ConvertToTableLine writes back out as one tab-separated line.
 */
using UnityEngine;
using System;

// 场景物件配置结构体
public struct SceneObjDesc
{
    /// <summary>
    /// The ID  地图物体的ID
    /// </summary>
    public int ID;

    /// <summary>
    /// 物体图片
    /// </summary>
    public string Name;


    public float Dis;

    /// <summary>
    /// The type  类型（1：音乐盒；2：陷阱；3：碰撞体盒子；4：不可碰撞物；）
    /// </summary>
    public int Type;

    public int Param;

    public Vector3 RelativePos;

    public Vector3 RelativeAngle;

    public int GridGroupID;

    public string szParam;

    /// <summary>
    /// The columns are ID, Name, Dis, Type, szParam, position and angle (each joined with '|'),
    /// then GridGroupID; Param itself isn't written.
    /// </summary>
    public string ConvertToTableLine()
    {
        return ID + "\t"
         + Name + "\t"
         + Dis + "\t"
         + Type + "\t"
         + szParam + "\t"
         + RelativePos.x + "|" + RelativePos.y + "|" + RelativePos.z + "\t"
         + RelativeAngle.x + "|" + RelativeAngle.y + "|" + RelativeAngle.z + "\t"
         + GridGroupID;
    }
}
