// Stand-in for UnityEngine.EventSystems: pointer handler interfaces, PointerEventData, and an EventSystem
// whose stand-in-only dispatchers deliver a pointer event to one GameObject.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>Base of the UI components (a script in Unity too).</summary>
    public abstract class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public class EventSystem
    {
        internal static EventSystem currentSystem;

        /// <summary>Created on demand.</summary>
        public static EventSystem current { get { return currentSystem ?? (currentSystem = new EventSystem()); } }

        /// <summary>Stand-in only: what IsPointerOverGameObject answers (the host sets it).</summary>
        public bool pointerOverUI;

        public bool IsPointerOverGameObject() { return pointerOverUI; }

        /// <summary>Stand-in only: calls OnPointerDown on every enabled script of go.</summary>
        public static void PointerDown(GameObject go) { Dispatch<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e)); }
        public static void PointerUp(GameObject go) { Dispatch<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e)); }
        public static void PointerEnter(GameObject go) { Dispatch<IPointerEnterHandler>(go, (h, e) => h.OnPointerEnter(e)); }
        public static void PointerClick(GameObject go) { Dispatch<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e)); }

        private static void Dispatch<T>(GameObject go, Action<T, PointerEventData> call)
        {
            var data = new PointerEventData(current) { position = Input.mousePosition, pointerEnter = go };
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb is T handler && mb.isActiveAndEnabled)
                {
                    try
                    {
                        call(handler, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
        }
    }
}
