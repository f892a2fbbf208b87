// Stand-in for the phone's touch screen over the UI: the host's tap, hold, release, type and stick commands and the screen printer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class InputState
    {
        // The on-screen joystick's position (-1..1 on each axis), read by the joystick stand-in; zero when released.
        public static Vector2 Stick;
    }

    // What each component shows on the screen listing; other stand-ins add theirs (null: nothing to show).
    public static class ScreenText
    {
        public static readonly List<Func<Component, string>> Describers = new List<Func<Component, string>>
        {
            c => c is Text t && t.enabled && t.color.a > 0 && t.text.Length > 0 ? "\"" + t.text.Replace("\n", " | ") + "\"" : null,
        };
    }

    static class UiHost
    {
        static readonly Dictionary<GameObject, PointerEventData> s_Held = new Dictionary<GameObject, PointerEventData>();

#pragma warning disable CA2255 // registers the commands before the host runs
        [ModuleInitializer]
        internal static void Init()
        {
            ConsoleHost.Add("tap", "tap NAME: touch and lift the active object NAME (a click), then one frame", a => { var go = Target(a); Down(go); Up(go); Engine.Step(); });
            ConsoleHost.Add("hold", "hold NAME: touch NAME and keep the finger down, then one frame", a => { Down(Target(a)); Engine.Step(); });
            ConsoleHost.Add("release", "release NAME: lift the finger from NAME (a click when it went down there), then one frame", a => { Up(s_Held.Keys.LastOrDefault(g => g.name == string.Join(" ", a)) ?? Target(a)); Engine.Step(); });
            ConsoleHost.Add("type", "type NAME TEXT...: set the input field NAME's text, then end the edit", Type);
            ConsoleHost.Add("stick", "stick X Y: push the joystick (-1..1 each), stick 0 0 lets go", Stick);
            ConsoleHost.ScreenPrinter = Print;
            Engine.ResetHandlers += () => { s_Held.Clear(); InputState.Stick = Vector2.zero; EventSystem.current = null; };
        }
#pragma warning restore CA2255

        // The active object of that name drawn on top: the last one in hierarchy order.
        static GameObject Target(string[] a)
        {
            if (a.Length < 1) throw new ArgumentException("usage: NAME");
            var name = string.Join(" ", a);
            // Unity picks the object under the finger by raycasting the drawn graphics; here it is
            // found by name alone, so an object covered by another panel or with raycastTarget off
            // is still reached.
            var found = Ordered().LastOrDefault(g => g.name == name);
            if (found != null) return found;
            var some = string.Join(", ", Ordered().Where(g => Handlers<IEventSystemHandler>(g).Any()).Select(g => g.name).Distinct().Take(12));
            throw new ArgumentException("no active object named '" + name + "'; clickable: " + (some.Length > 0 ? some : "(none)"));
        }

        static IEnumerable<GameObject> Ordered()
        {
            foreach (var go in Engine.AllGameObjects)
                if (go.transform.parent == null && go.activeInHierarchy)
                    foreach (var g in Walk(go.transform)) yield return g;
        }
        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform ch in t)
                if (ch.gameObject.activeSelf)
                    foreach (var g in Walk(ch)) yield return g;
        }

        static IEnumerable<T> Handlers<T>(GameObject go) where T : class
            => go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>();

        // The first object from go upwards that handles T, as the event system picks it.
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (var h in Handlers<T>(go).ToArray())
            {
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Down(GameObject go)
        {
            if (s_Held.ContainsKey(go)) return;
            // Unity gives PointerEventData.position in screen pixels; the transform's world
            // position used here matches that only on a Screen Space Overlay canvas.
            var pos = (Vector2)go.transform.position;
            var data = new PointerEventData(EventSystem.current) { pointerId = s_Held.Count, position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left };
            InputState.SetMouse(pos);
            InputState.SetMouseButton(0, true);
            for (var t = go.transform; t != null; t = t.parent) Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            var press = Handler<IPointerDownHandler>(go);
            Send<IPointerDownHandler>(press, h => h.OnPointerDown(data));
            data.pointerPress = press ?? Handler<IPointerClickHandler>(go);
            s_Held[go] = data;
        }

        static void Up(GameObject go)
        {
            bool held = s_Held.Remove(go, out var data);
            data ??= new PointerEventData(EventSystem.current) { position = go.transform.position };
            if (s_Held.Count == 0) InputState.SetMouseButton(0, false);
            // When the object was not held, OnPointerUp still goes to the nearest up-handler above
            // go with fresh event data, whereas Unity sends pointer-up only to the object that
            // took the press.
            Send<IPointerUpHandler>(held ? data.pointerPress : Handler<IPointerUpHandler>(go), h => h.OnPointerUp(data));
            var click = Handler<IPointerClickHandler>(go);
            if (held && click != null && click == data.pointerPress) Send<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            for (var t = go.transform; t != null; t = t.parent) Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
        }

        static void Type(string[] a)
        {
            if (a.Length < 1) throw new ArgumentException("usage: type NAME TEXT...");
            var field = Target(new[] { a[0] }).GetComponentInChildren<InputField>();
            if (field == null || !field.interactable) throw new ArgumentException("'" + a[0] + "' has no input field to type in");
            // The field never takes focus and no keystrokes are simulated: the text is set at once
            // and onEndEdit is raised directly, whereas in Unity it fires when the focused field
            // ends its edit.
            field.text = string.Join(" ", a.Skip(1));
            field.onEndEdit.Invoke(field.text);
            Engine.Step();
        }

        static void Stick(string[] a)
        {
            if (a.Length != 2 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                throw new ArgumentException("usage: stick X Y (each -1..1; stick 0 0 lets go)");
            InputState.Stick = new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f));
            Engine.Step();
        }

        // The screen: each UI root (a RectTransform whose parent has none) with its panels, texts, buttons, toggles and input fields.
        static void Print(TextWriter w)
        {
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:F2} s", Time.realtimeSinceStartup));
            foreach (var go in Engine.AllGameObjects)
                if (go.transform is RectTransform && !(go.transform.parent is RectTransform) && go.activeInHierarchy && !go.name.StartsWith("#"))
                {
                    w.WriteLine(go.name);
                    foreach (Transform ch in go.transform) PrintUi(w, ch, 1);
                }
            WorldScreen.Print(w);
        }

        static void PrintUi(TextWriter w, Transform t, int depth)
        {
            var go = t.gameObject;
            if (!go.activeSelf || go.name.StartsWith("#")) return;
            string line = null;
            bool leaf = true;
            var field = go.GetComponent<InputField>();
            var sel = go.GetComponent<Selectable>();
            if (field != null) line = go.name + " [input \"" + field.text + "\"]";
            else if (sel is Toggle tg) line = go.name + (tg.isOn ? " [toggle on]" : " [toggle off]") + Shown(t);
            else if (sel is Button) line = go.name + (sel.interactable ? " [button]" : " [button, not interactable]") + Shown(t);
            else
            {
                leaf = false;
                var own = Describe(go);
                if (go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.EndsWith("Panel"))) line = go.name + " [panel]" + (own.Length > 0 ? " " + own : "");
                else if (own.Length > 0) line = go.name + ": " + own;
            }
            if (line != null) w.WriteLine(new string(' ', depth * 2) + line);
            if (leaf) return;
            foreach (Transform ch in t) PrintUi(w, ch, line != null ? depth + 1 : depth);
        }

        static string Describe(GameObject go)
            => string.Join(" ", go.GetComponents<Component>().SelectMany(c => ScreenText.Describers.Select(d => d(c))).Where(s => !string.IsNullOrEmpty(s)));

        // The texts shown inside a button or toggle, on its own line.
        static string Shown(Transform t)
        {
            var s = string.Join(" ", Walk(t).Skip(1).Where(g => !g.name.StartsWith("#")).Select(Describe).Where(d => d.Length > 0));
            return s.Length > 0 ? " " + s : "";
        }
    }
}
