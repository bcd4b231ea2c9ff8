using UnityEngine;

public static class CanvasExtensions
{
    /// <summary>
    /// World point to the anchored position of a child of the canvas' root: one world unit is one
    /// canvas unit, so it is the world point less the canvas' position.
    /// </summary>
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition)
    {
        Vector3 origin = canvas.transform.position;
        return new Vector2(worldPosition.x - origin.x, worldPosition.y - origin.y);
    }
}
