using UnityEngine;

public static class CanvasExtensions
{
    /// <summary>
    /// World point to the anchored position of a child of the canvas' root: the world point less
    /// the canvas' position, in canvas units through the canvas' scale.
    /// </summary>
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition)
    {
        Vector3 origin = canvas.transform.position;
        Vector3 scale = canvas.transform.lossyScale;
        return new Vector2((worldPosition.x - origin.x) / scale.x, (worldPosition.y - origin.y) / scale.y);
    }
}
