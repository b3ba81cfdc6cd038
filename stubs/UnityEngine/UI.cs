// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): Canvas, CanvasScaler, Text, Image, RawImage,
// Button with its onClick event, InputField. Nothing is drawn; the host reads the texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public abstract partial class UnityEventBase { }
    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
    public partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in m_calls.ToArray()) c(arg); }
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
    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        /// <summary>Sizes the RectTransform to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
        public void SetNativeSize()
        {
            if (texture != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(texture.width, texture.height);
        }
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
        public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_text = "";
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text
        {
            get => m_text;
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_text == value) return;
                m_text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public partial class GraphicRaycaster : UIBehaviour { }
}
