// Stand-in for the Unity player's screen and fingers (stand-in-only API, no Unity counterpart): the player the console host and the tests drive the game through.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    /// <summary>A component whose value the player can set from text (Toggle, Dropdown, InputField, ColorPicker).</summary>
    public interface ISettable { void SetValue(string value); }

    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        private enum PointerKind { Down, Move, Up }
        private struct PointerEvent { public PointerKind Kind; public Vector2 Position; public GameObject Target; }

        private static readonly Queue<PointerEvent> s_Pointer = new Queue<PointerEvent>();
        private static GameObject s_Pressed;
        private static PointerEventData s_PressData;
        private static bool s_ClearOverUI;
        private static readonly Vector2 Centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

        /// <summary>The JSON file PlayerPrefs live in: setting it loads the file when it exists; Save, pause and quit write it. Null = memory only.</summary>
        public static string PrefsFile { get => PlayerPrefs.File; set => PlayerPrefs.File = value; }
        public static bool IsPaused { get; private set; }

        public static void RegisterScene(string name, Action build) => Engine.Scenes[name] = build;

        /// <summary>Destroys everything now and builds the registered scene now; its first frame is the next Frame call.</summary>
        public static void LoadScene(string name) => Engine.LoadSceneNow(name, true);

        /// <summary>Destroys every object at once and resets input, pause state and time (tests call it between tests).</summary>
        public static void Clear()
        {
            IsPaused = false;
            Engine.Reset();
            s_Pointer.Clear();
            s_Pressed = null;
            s_PressData = null;
            s_ClearOverUI = false;
            Input.Reset();
            EventSystem.Reset();
        }

        /// <summary>One whole frame of dt seconds (nothing while paused).</summary>
        public static void Frame(float dt = FrameTime)
        {
            if (IsPaused) return;
            Engine.Frame(dt);
        }

        /// <summary>Runs frames of FrameTime until that much time has passed.</summary>
        public static void Wait(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>The topmost active object matching a name or path suffix ("Parent/Child", "Item#2"), or null.</summary>
        public static GameObject Find(string query) => Finder.Find(query);

        /// <summary>Down, a frame, Up (and the click), a frame. False, and nothing happens, when not pressable.</summary>
        public static bool Press(string query)
        {
            if (!Down(query)) return false;
            Frame();
            Up();
            Frame();
            return true;
        }

        /// <summary>Pointer down on that object, delivered in the next frame (IPointerDownHandler, pointer over UI, mouse button down).</summary>
        public static bool Down(string query)
        {
            var go = Find(query);
            if (!Finder.IsPressable(go)) return false;
            s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Down, Position = Centre, Target = go });
            return true;
        }

        /// <summary>Pointer up, delivered in the next frame: IPointerUpHandler and, if the object is still pressable, the click (IPointerClickHandler, Button.onClick).</summary>
        public static void Up() => s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Up, Position = (Vector2)Input.s_MousePosition });

        /// <summary>Down, Wait(seconds), Up, a frame.</summary>
        public static bool Hold(string query, float seconds)
        {
            if (!Down(query)) return false;
            Wait(seconds);
            Up();
            Frame();
            return true;
        }

        /// <summary>A press of the screen outside the UI: mouse down at the centre for one frame, up the next.</summary>
        public static void Tap()
        {
            s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Down, Position = Centre });
            Frame();
            s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Up, Position = Centre });
            Frame();
        }

        /// <summary>A vertical swipe outside the UI over 6 frames: down at the centre, 600 px up (or down), up.</summary>
        public static void Flick(bool up)
        {
            var dir = up ? 1f : -1f;
            s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Down, Position = Centre });
            Frame();
            for (int i = 1; i <= 4; i++)
            {
                s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Move, Position = Centre + new Vector2(0, dir * 150f * i) });
                Frame();
            }
            s_Pointer.Enqueue(new PointerEvent { Kind = PointerKind.Up, Position = Centre + new Vector2(0, dir * 600f) });
            Frame();
        }

        /// <summary>Sets a Toggle ("on"/"off"), Dropdown (index), InputField (text) or any ISettable on that object, firing its events.</summary>
        public static bool Set(string query, string value)
        {
            var go = Find(query);
            if (go == null) return false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is ISettable s)) continue;
                if (c is UI.Selectable sel && !(sel.interactable && CanvasGroup.Allows(go))) return false;
                try { s.SetValue(value); }
                catch (FormatException e) { Debug.LogError($"Set {query}: {e.Message}"); return false; }
                catch (OverflowException e) { Debug.LogError($"Set {query}: {e.Message}"); return false; }
                return true;
            }
            return false;
        }

        /// <summary>OnApplicationPause(true), then PlayerPrefs.Save.</summary>
        public static void Pause()
        {
            if (IsPaused) return;
            IsPaused = true;
            Engine.SendApplicationPause(true);
            PlayerPrefs.Save();
        }

        /// <summary>OnApplicationPause(false); frames run again.</summary>
        public static void Resume()
        {
            if (!IsPaused) return;
            IsPaused = false;
            Engine.SendApplicationPause(false);
        }

        /// <summary>OnApplicationPause(true), PlayerPrefs.Save, OnApplicationQuit (then the prefs are saved once more).</summary>
        public static void Quit()
        {
            Engine.SendApplicationPause(true);
            PlayerPrefs.Save();
            Engine.SendApplicationQuit();
            PlayerPrefs.Save();
        }

        /// <summary>What the screen shows, one line each: texts "NAME: text", buttons "NAME [on]"/"[off]", toggles "NAME &lt;on&gt;",
        /// dropdowns "NAME &lt;index&gt;", input fields "NAME &lt;"text"&gt;", filled images "NAME (fill 0.42)", animators "NAME {State=2}".</summary>
        public static List<string> Screen() => Finder.Screen();

        /// <summary>Called by the frame loop after the fixed steps: applies queued pointer events for this frame.</summary>
        internal static void ProcessInput()
        {
            if (s_ClearOverUI) { EventSystem.s_PointerOverUI = false; s_ClearOverUI = false; }
            while (s_Pointer.Count > 0)
            {
                var e = s_Pointer.Dequeue();
                Input.s_MousePosition = e.Position;
                switch (e.Kind)
                {
                    case PointerKind.Down:
                        Input.s_DownFrame = Time.frameCount;
                        Input.s_Held = true;
                        s_Pressed = e.Target;
                        if (e.Target == null) break;
                        EventSystem.s_PointerOverUI = true;
                        s_PressData = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
                        Finder.Execute<IPointerDownHandler>(e.Target, s_PressData, (h, d) => h.OnPointerDown(d));
                        break;
                    case PointerKind.Up:
                        Input.s_UpFrame = Time.frameCount;
                        Input.s_Held = false;
                        var target = s_Pressed;
                        s_Pressed = null;
                        if (target == null) break;
                        s_ClearOverUI = true;
                        var data = s_PressData ?? new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
                        if (target) Finder.Execute<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
                        if (target && Finder.IsPressable(target))
                        {
                            Finder.Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
                        }
                        s_PressData = null;
                        break;
                }
            }
        }
    }
}
