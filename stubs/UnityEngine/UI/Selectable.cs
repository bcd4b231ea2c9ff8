// Stand-in for UnityEngine.UI's Selectable, Button (onClick on a pointer click) and Slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable itself and not inside a CanvasGroup that is not.</summary>
        public bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        private float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
