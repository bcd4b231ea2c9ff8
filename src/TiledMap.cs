using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// The project's edited copy of Tiled2Unity's map component. The map's transform is its top-left
    /// corner; it spans width to the right and height downwards, in world units.
    /// </summary>
    public class TiledMap : MonoBehaviour
    {
        public enum Anchor_TiledMap
        {
            MiddleLeft,
            MiddleRight,
        }

        public float width;
        public float height;

        // The stage buttons in map order.
        public UIMapButton[] UIMapButtons;

        public Vector3 GetAnchorTiledMap(Anchor_TiledMap anchor)
        {
            Vector3 middleLeft = transform.position + new Vector3(0f, -height / 2f, 0f);
            if (anchor == Anchor_TiledMap.MiddleRight)
                return middleLeft + new Vector3(width, 0f, 0f);
            return middleLeft;
        }
    }
}
