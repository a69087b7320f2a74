// Stand-in for Unity's UI (UnityEngine.UI), event system interfaces (UnityEngine.EventSystems)
// and UnityEvent (UnityEngine.Events): the values the scripts set and read, and buttons that run
// their listeners when clicked while interactable and active. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();
        protected void Run(params object[] args)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Engine.LogException(e.InnerException); }
            }
        }
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { Run(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { Run(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour { }
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub, while Unity's PointerEventData keeps
        /// it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture?.name }; }
    }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material { get; set; } = new Material();
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        string content = "";
        public int fontSize = 14;
        public virtual string text { get { return content; } set { content = value ?? ""; } }
        /// <summary>Width of the text at about half the font size a character, as nothing is laid out here.</summary>
        public float preferredWidth { get { return content.Length * fontSize * 0.5f; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// This stub returns only the flag, while Unity's IsInteractable also gives false when a
        /// parent CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap on the button: its listeners run when it is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is never read here, so callers can pass null; Unity's Button first
            // checks that the click came from the left button, which reads the data.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string content = "";
        public LineType lineType;
        public OnValidateInput onValidateInput;
        public string text { get { return content; } set { content = value ?? ""; } }

        /// <summary>A typed character: it passes onValidateInput, and '\0' from it drops the character; a
        /// single-line field takes no new line. (Unity's Append is protected; the stand-in lets the host type.)</summary>
        public void Append(char input)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (onValidateInput != null) input = onValidateInput(content, content.Length, input);
            if (input == '\0') return;
            if (input == '\n' && lineType != LineType.MultiLineNewline) return;
            text = content + input;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical = true;
    }

    public class Dropdown : Selectable { }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        public bool useGraphicAlpha = true;

        /// <summary>Appends copies of verts[start..end) moved by (x, y) and tinted with color, as Unity's Shadow does.</summary>
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; ++i)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                Vector3 p = v.position;
                p.x += x; p.y += y;
                v.position = p;
                Color32 c = color;
                if (useGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.color = c;
                verts[i] = v;
            }
        }
    }
}
