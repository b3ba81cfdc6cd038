// Stand-in for Unity's input (UnityEngine.Input, Touch, KeyCode) and the UI event system
// (UnityEngine.EventSystems.EventSystem): one pointer that is both touch 0 and mouse button 0.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum KeyCode { Q = 113 }
    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static partial class Input
    {
        static bool s_held, s_down, s_up, s_overUI;
        static Vector3 s_position = new Vector3(540, 1124, 0);
        static readonly Queue<(string kind, Vector2 pos, bool ui, Button button)> s_pending = new Queue<(string, Vector2, bool, Button)>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysPending = new HashSet<KeyCode>();
        static Button s_click;

        public static Vector3 mousePosition => s_position;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static Touch GetTouch(int index) => new Touch { fingerId = 0 };
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);

        internal static bool PointerOverUI => s_overUI && (s_held || s_up);

        internal static void Enqueue(string kind, Vector2 pos, bool ui, Button button = null) => s_pending.Enqueue((kind, pos, ui, button));
        internal static void KeyPress(KeyCode key) => s_keysPending.Add(key);

        /// <summary>Applies at most one pointer change a frame, so Down and Up each fall in their own frame.</summary>
        internal static void BeginFrame()
        {
            foreach (var k in s_keysPending) s_keysDown.Add(k);
            s_keysPending.Clear();
            while (s_pending.Count > 0)
            {
                var (kind, pos, ui, button) = s_pending.Peek();
                if (kind == "move") { s_position = pos; s_pending.Dequeue(); continue; }
                if (kind == "down")
                {
                    if (s_held) { s_pending.Dequeue(); continue; }
                    s_pending.Dequeue();
                    s_position = pos; s_held = true; s_down = true; s_overUI = ui;
                }
                else
                {
                    if (!s_held) { s_pending.Dequeue(); continue; }
                    s_pending.Dequeue();
                    s_held = false; s_up = true; s_click = button;
                }
                break;
            }
        }

        /// <summary>The event system's part: a tap released on a button reaches its onClick.</summary>
        internal static void DispatchUI()
        {
            var b = s_click; s_click = null;
            if (b != null && b.IsClickable) b.onClick.Invoke();
        }

        internal static void EndFrame()
        {
            s_down = false;
            if (s_up) { s_up = false; s_overUI = false; }
            s_keysDown.Clear();
        }

        internal static bool Idle => s_pending.Count == 0 && s_keysPending.Count == 0;
    }

    public static partial class Player
    {
        /// <summary>The pointer goes down at a screen position; overUI tells whether it landed on a UI element.</summary>
        public static void PointerDown(Vector2 position, bool overUI = false) => Input.Enqueue("down", position, overUI);
        public static void PointerMove(Vector2 position) => Input.Enqueue("move", position, false);
        public static void PointerUp() => Input.Enqueue("up", Vector2.zero, false);
        public static Vector2 PointerPosition => Input.mousePosition;
        public static void KeyDown(KeyCode key) => Input.KeyPress(key);

        /// <summary>Taps a button as a finger would: pressed on the UI, released, and its onClick invoked when it is
        /// active, enabled and interactable. Returns false (and taps nothing) when it is not.</summary>
        public static bool Click(Button button)
        {
            if (button == null || !button.IsClickable) return false;
            Input.Enqueue("down", Input.mousePosition, true);
            Input.Enqueue("up", Input.mousePosition, true, button);
            return true;
        }

        /// <summary>Runs frames until the queued input has been played.</summary>
        public static void Flush() { do RunFrame(); while (!Input.Idle); }
    }

    namespace EventSystems
    {
        public partial class UIBehaviour : MonoBehaviour { }
        public partial class EventSystem : UIBehaviour
        {
            public static EventSystem current { get; set; }
            void OnEnable() { current = this; }
            void OnDisable() { if (current == this) current = null; }
            /// <summary>True while the pointer's press was made on a UI element.</summary>
            public bool IsPointerOverGameObject(int pointerId) => Input.PointerOverUI;
        }
    }
}
