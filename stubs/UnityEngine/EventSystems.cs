// Stand-in for Unity's UnityEngine.EventSystems: the EventSystem (pointer down/up/click from the simulated
// pointer to EventTriggers, RaycastAll over Images), event data, EventTrigger and EventTriggerType.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem instance;
        static EventTrigger pressed;
        static Vector2 pressPosition;

        public static EventSystem current
        {
            get
            {
                // When no event system exists, this stub creates one on a new GameObject named
                // EventSystem and keeps it. Unity's current gives null instead.
                if (instance == null)
                {
                    var go = new GameObject();
                    go.name = "EventSystem";
                    instance = go.AddComponent<EventSystem>();
                }
                return instance;
            }
            set => instance = value;
        }

        /// <summary>
        /// Hits are only enabled Images with raycastTarget whose unrotated rect holds the point,
        /// later-walked images first. The rect is sizeDelta times lossyScale, centred on position.
        /// Unity instead asks each active raycaster and sorts the results by depth and distance,
        /// with pivot and rotation taken into account.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var image in Hits(eventData.position))
                raycastResults.Add(new RaycastResult { gameObject = image.gameObject });
        }

        static List<Image> Hits(Vector2 point)
        {
            var hits = new List<Image>();
            foreach (var go in Engine.Walk())
                foreach (var c in go.components)
                    if (c is Image image && image.enabled && image.raycastTarget && Contains(image, point))
                        hits.Add(image);
            hits.Reverse();
            return hits;
        }

        static bool Contains(Image image, Vector2 point)
        {
            var rect = image.rectTransform;
            Vector3 scale = rect.lossyScale, center = rect.position;
            float halfW = Math.Abs(rect.sizeDelta.x * scale.x) / 2, halfH = Math.Abs(rect.sizeDelta.y * scale.y) / 2;
            if (halfW <= 0 || halfH <= 0) return false;
            return Math.Abs(point.x - center.x) <= halfW && Math.Abs(point.y - center.y) <= halfH;
        }

        static EventTrigger TriggerAt(Vector2 point)
        {
            var hits = Hits(point);
            if (hits.Count == 0) return null;
            for (var t = hits[0].transform; t is not null; t = t.parent)
            {
                var trigger = t.gameObject.GetComponent<EventTrigger>();
                if (trigger != null && trigger.isActiveAndEnabled) return trigger;
            }
            return null;
        }

        static PointerEventData Data(Vector2 point)
        {
            return new PointerEventData(current) { position = point, pressPosition = pressPosition };
        }

        internal static void PointerPress(Vector2 point)
        {
            pressPosition = point;
            pressed = TriggerAt(point);
            if (pressed != null) pressed.Execute(EventTriggerType.PointerDown, Data(point));
        }

        internal static void PointerRelease(Vector2 point)
        {
            var target = pressed;
            pressed = null;
            if (target == null) return;
            target.Execute(EventTriggerType.PointerUp, Data(point));
            if (target != null && TriggerAt(point) == target) target.Execute(EventTriggerType.PointerClick, Data(point));
        }

        internal static void ClearPointer()
        {
            pressed = null;
            pressPosition = Vector2.zero;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        Drag,
        Drop,
        Scroll,
        UpdateSelected,
        Select,
        Deselect,
        Move,
        InitializePotentialDrag,
        BeginDrag,
        EndDrag,
        Submit,
        Cancel
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        internal void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry.eventID != id || entry.callback == null) continue;
                try
                {
                    entry.callback.Invoke(data);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}
