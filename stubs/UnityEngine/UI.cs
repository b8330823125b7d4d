// Stand-in for Unity's UnityEngine.UI (uGUI): Graphic, MaskableGraphic, Image, Text, Slider, CanvasScaler.
// They hold their values; nothing is drawn. Images are what the EventSystem stand-in hits.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] float m_Value;
        [SerializeField] RectTransform m_FillRect;

        /// <summary>
        /// Clamps to a fixed 0 to 1 and does nothing else, where Unity clamps to minValue..maxValue
        /// and raises onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Math.Clamp(value, 0f, 1f); }
        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Defaults to 720 by 1280 here, where Unity's CanvasScaler defaults to 800 by 600.
        /// </summary>
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(720, 1280);

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}
