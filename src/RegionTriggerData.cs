/*
 * Read-only bundle of sky color, ground color, weather and top speed that MapCreatorEndless
 * applies when a queued region change fires.
 */
using UnityEngine;

public struct RegionTriggerData
{
    public readonly Vector4 skyColor;
    public readonly int weather;
    public readonly float maxSpeed;
    public readonly Color GroundColor;

    public RegionTriggerData(Vector4 skyColor, Color GroundColor,int weather, float maxSpeed)
    {
        this.skyColor = skyColor;
        this.weather = weather;
        this.maxSpeed = maxSpeed;
        this.GroundColor = GroundColor;
    }
}
