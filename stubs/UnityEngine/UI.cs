// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): Canvas, CanvasScaler, Text, Image, RawImage,
// Button with its onClick event, InputField. Nothing is drawn; the host reads the texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public partial class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
}

namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UIBehaviour { }
    public partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        /// <summary>Sizes the RectTransform to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            // Unity divides the sprite size by its pixels per unit relative to the canvas; this
            // stub takes the pixel size as it is.
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable = true;
        internal bool IsClickable => this && isActiveAndEnabled && interactable;
    }

    public partial class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public partial class InputField : Selectable
    {
        public string text = "";
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
