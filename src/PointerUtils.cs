using UnityEngine.EventSystems;

public static class PointerUtils
{
    /// <summary>
    /// True while the pointer (mouse or touch) is over UI.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }
}
