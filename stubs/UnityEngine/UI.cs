// Stand-in for Unity's UI (uGUI), EventSystems, IMGUI (GUI/GUILayout) and SceneManagement: state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform { }

    public class GUIContent
    {
        public string text;
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind; internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool Button(Rect position, string text) => Host.TakeGUIPress(text);
        /// <summary>
        /// Gives back the text it was passed, so no typing ever edits it, unlike Unity, where the
        /// returned string carries the user's edits.
        /// </summary>
        public static string TextArea(Rect position, string text) => text;
        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            for (int i = 0; i < texts.Length; i++) if (Host.TakeGUIPress(texts[i])) return i;
            return selected;
        }
        /// <summary>
        /// Calls the window function at once and returns clientRect as given, and DragWindow below
        /// does nothing, so a window never moves, unlike Unity, where dragging a window changes the
        /// Rect that GUI.Window returns.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { func(id); return clientRect; }
        public static void DragWindow(Rect position) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        /// <summary>
        /// Returns scrollPosition unchanged, unlike Unity, which returns the position after any
        /// scrolling done in this event.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => Host.TakeGUIPress(text);
        public static void FlexibleSpace() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);
    }

    // The host's part for UI: clicks on UI objects and IMGUI button presses.
    public static partial class Host
    {
        static string guiPress; static bool guiPressUsed;
        internal static EventSystem hiddenEventSystem;

        /// <summary>Clicks a UI object now (between frames), as a tap on it does: selects it, then pointer
        /// enter, down, up, click and exit go to the enabled handlers found from it up its parents.</summary>
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            var es = EventSystem.current;
            var data = new PointerEventData(es) { position = Input.mousePosition, pressPosition = Input.mousePosition, clickCount = 1 };
            es.SetSelectedGameObject(go);
            for (var t = go.transform; t != null; t = t.parent) UIEvents.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            data.pointerEnter = go;
            var pressed = UIEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? UIEvents.HandlerObject<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            if (pressed != null)
            {
                UIEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                if (UIEvents.HandlerObject<IPointerClickHandler>(go) == pressed) UIEvents.Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
            for (var t = go.transform; t != null; t = t.parent) UIEvents.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
        }

        /// <summary>Clears the UI selection (as a tap outside any UI does).</summary>
        public static void ClearSelection() => EventSystem.current.SetSelectedGameObject(null);

        /// <summary>Presses the IMGUI button with this text: in the next frame's OnGUI the first GUI.Button /
        /// GUILayout.Button / Toolbar entry with that text returns true.</summary>
        public static void PressGUIButton(string text) { guiPress = text; guiPressUsed = false; }

        internal static bool TakeGUIPress(string text)
        {
            if (guiPress == null || guiPressUsed || text != guiPress) return false;
            guiPressUsed = true;
            return true;
        }

        // Called by the frame loop after OnGUI: a press lasts one frame.
        internal static void UIFrameEnd() { guiPress = null; guiPressUsed = false; }

        internal static void ResetUI() { guiPress = null; guiPressUsed = false; hiddenEventSystem = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    // Empty, kept for the namespace: src/Loading.cs, src/AR_Show.cs and src/ALDEDOR/Register.cs have
    // `using UnityEngine.SceneManagement;`, and another assembly's namespace exists only through a type in it.
    public static class SceneManager { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, pressPosition;
        public GameObject pointerEnter, pointerPress;
        public InputButton button;
        public int clickCount;
    }

    // Sends an event to the enabled handlers of a GameObject (Behaviours must be active and enabled).
    static class UIEvents
    {
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }
        internal static bool Execute<T>(GameObject go, Action<T> f) where T : class
        {
            var hs = Handlers<T>(go);
            foreach (var h in hs) f(h);
            return hs.Count > 0;
        }
        internal static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f) where T : class
        {
            var target = HandlerObject<T>(go);
            if (target != null) Execute(target, f);
            return target;
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        /// <summary>The first enabled EventSystem in the scene; without one, a hidden one kept until Host.Reset.</summary>
        public static EventSystem current
        {
            // With no enabled EventSystem, this builds a hidden one instead of giving null as
            // Unity's EventSystem.current does, so Host.Click and Host.ClearSelection have one to
            // use.
            get
            {
                foreach (var es in FindObjectsOfType<EventSystem>()) if (es.isActiveAndEnabled) return es;
                if (Host.hiddenEventSystem == null)
                    using (BuildingAssets()) Host.hiddenEventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                return Host.hiddenEventSystem;
            }
        }

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (this.selected == selected) return;
            var data = new BaseEventData(this);
            UIEvents.Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(data));
            this.selected = selected;
            UIEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {
        float _fill = 1f;
        public Sprite sprite;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Reads only the interactable field, unlike Unity, where a parent CanvasGroup with
        /// interactable off also makes this false.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public enum InputType { Standard, AutoCorrect, Password }
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public InputType inputType;
    }

    public class Slider : Selectable
    {
        float _min, _max = 1f, _value;
        /// <summary>
        /// Clamps to a range fixed at 0 to 1, since nothing here sets _min or _max, and raises no
        /// change event, unlike Unity's Slider, whose minValue, maxValue and wholeNumbers shape the
        /// value and whose setter fires onValueChanged.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, _min, _max); }
    }
}
