// The device: touches over the HUD buttons, clicks and values on UI controls, waiting, and the text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Drives the running game as a player would, through synthetic touches, clicks and control
    /// values, advancing EngineHost by frames after each action. It also renders the live object
    /// state as lines of text.
    /// </summary>
    public static class Device
    {
        /// <summary>
        /// The invariant culture makes both parsing and the screen's number formats use '.' as the
        /// decimal point, whatever the machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// One PointerEventData with no EventSystem is shared by every synthetic click and
        /// pointer-enter.
        /// </summary>
        static readonly UnityEngine.EventSystems.PointerEventData Pointer = new UnityEngine.EventSystems.PointerEventData(null);

        // Holds touches over the named HUD buttons (MyInput.ButtonName: Left, Right, Jump, Hands) for some frames,
        // then lifts the fingers.
        public static void Hold(string buttons, int frames)
        {
            // Buttons are joined with '+', so "Left+Jump" yields two touch points that become
            // fingerIds 0 and 1. Each point is the centre of the button's rect, moved to world
            // space and then to screen space through Camera.main.
            var points = new List<Vector2>();
            foreach (var name in buttons.Split('+'))
            {
                // FindObjectsOfType only sees active objects, and names match without regard to
                // case. A name with no match throws before any frame runs.
                var input = Object.FindObjectsOfType<MyInput>().FirstOrDefault(i => Same(i.ButtonName, name));
                if (input == null)
                    throw new ArgumentException("no HUD button " + name);
                var rt = (RectTransform)input.transform;
                points.Add(Camera.main.WorldToScreenPoint(rt.TransformPoint(rt.rect.center)));
            }
            for (int f = 0; f < frames; f++)
            {
                // The touch array is rebuilt every frame. Only the first frame reports Began;
                // later frames report Stationary at the same positions.
                EngineHost.SetTouches(points.Select((p, i) => new Touch
                {
                    fingerId = i, position = p, phase = f == 0 ? TouchPhase.Began : TouchPhase.Stationary
                }).ToArray());
                EngineHost.Frame();
            }
            // Calling with no touches lifts all fingers. With frames = 0 this is the only effect.
            EngineHost.SetTouches();
        }

        public static void Wait(int frames) => EngineHost.Frame(frames);

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // Finds an active control by its object name; "Name#2" is the second one of that name.
        public static T Find<T>(string name) where T : Component
        {
            // The index after '#' is 1-based. "Cancel#2" becomes the name "Cancel" and skips one
            // match. A name without '#' takes the first match.
            int index = 1;
            var hash = name.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(name.Substring(hash + 1));
                name = name.Substring(0, hash);
            }
            var found = Object.FindObjectsOfType<T>().Where(c => Same(c.name, name)).Skip(index - 1).FirstOrDefault();
            if (found == null)
                throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            return found;
        }

        public static void Click(string name)
        {
            // A frame is advanced after the click so that whatever the handler changed is visible
            // to the next command.
            Find<Button>(name).OnPointerClick(Pointer);
            EngineHost.Frame();
        }

        public static void Toggle(string name, bool? on = null)
        {
            var t = Find<Toggle>(name);
            // With no target state the toggle always flips. Otherwise it is clicked only when its
            // state differs; for example, isOn true with on false clicks once, and isOn true with
            // on true does nothing.
            if (on == null || on != t.isOn)
                t.OnPointerClick(Pointer);
            EngineHost.Frame();
        }

        public static void Slide(string name, float value)
        {
            // Assigning Slider.value fires onValueChanged, which reaches the persistent listener
            // that Compose.Slider wired.
            Find<Slider>(name).value = value;
            EngineHost.Frame();
        }

        public static void Type(string name, string text)
        {
            Find<InputField>(name).text = text;
            EngineHost.Frame();
        }

        // Runs one input line; false when the line is not understood.
        public static bool Run(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries collapses
            // runs of it. A blank line counts as understood and does nothing.
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            // Returns null for a missing word, which lets each command apply its own default.
            string Arg(int i) => i < words.Length ? words[i] : null;
            switch (words[0].ToLowerInvariant())
            {
                case "hold":
                    // "hold Jump" holds for one frame; "hold Left+Jump 30" holds both for 30
                    // frames.
                    Hold(Arg(1), Arg(2) == null ? 1 : int.Parse(Arg(2)));
                    return true;
                case "click":
                    Click(Arg(1));
                    return true;
                case "toggle":
                    // Only the exact word "on" means true; any other second word means false; no
                    // second word flips the toggle.
                    Toggle(Arg(1), Arg(2) == null ? (bool?)null : Arg(2) == "on");
                    return true;
                case "slider":
                    Slide(Arg(1), float.Parse(Arg(2), Inv));
                    return true;
                case "type":
                    // Everything after the control name becomes the text, rejoined with single
                    // spaces, so repeated spaces in the input are collapsed.
                    Type(Arg(1), string.Join(" ", words.Skip(2)));
                    return true;
                case "wait":
                    // With no argument one frame passes. A trailing 's' means seconds divided by
                    // EngineHost.frameTime, rounded up; for example, "0.25s" at a frame time of
                    // 0.1 gives ceil(2.5) = 3 frames. Otherwise the number is a frame count.
                    var w = Arg(1) ?? "1";
                    Wait(w.EndsWith("s") ? Mathf.CeilToInt(float.Parse(w.TrimEnd('s'), Inv) / EngineHost.frameTime) : int.Parse(w));
                    return true;
                case "point":
                    // Every active MonoBehaviour that implements IPointerEnterHandler and has the
                    // given name receives the event. A frame still passes when none match.
                    foreach (var target in Object.FindObjectsOfType<MonoBehaviour>().OfType<UnityEngine.EventSystems.IPointerEnterHandler>())
                        if (Same(((Component)target).name, Arg(1)))
                            target.OnPointerEnter(Pointer);
                    EngineHost.Frame();
                    return true;
                case "screen":
                    // "screen" is accepted as a known command but does nothing here.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the first active Player with isLocalPlayer set, or null when none exists.
        /// </summary>
        public static Player LocalPlayer() =>
            Object.FindObjectsOfType<Player>().FirstOrDefault(p => p.isLocalPlayer);

        // The text screen: scene, player, open dialogs, visible texts, toast and clickable controls.
        public static string Screen()
        {
            // The first line holds the active scene name, Time.time to two decimals, and the coin
            // count from GameManager.Data.main.
            var sb = new StringBuilder();
            sb.AppendFormat(Inv, "--- {0}  t={1:0.00}s  coins {2}\n", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
                Time.time, GameManager.Data.main.coins);
            var player = LocalPlayer();
            if (player != null)
            {
                var p = player.transform.position;
                var health = player.GetComponent<PlayerHealth>();
                // Shows position to one decimal, the player's state and health, and " carrying"
                // when its Hands component holds an item.
                sb.AppendFormat(Inv, "player ({0:0.0}, {1:0.0}) {2} health {3}{4}\n", p.x, p.y, player.state, health.health,
                    player.GetComponent<Hands>().hasItem ? " carrying" : "");
            }
            // Lists enemies within 10 units of the local player; with no player the list is empty.
            // The query is deferred, so Any and Join each search the scene again.
            var near = Object.FindObjectsOfType<EnemyBase>()
                .Where(e => player != null && Vector3.Distance(e.transform.position, player.transform.position) < 10)
                .Select(e => string.Format(Inv, "{0} ({1:0.0}, {2:0.0}) {3}", e.GetType().Name, e.transform.position.x, e.transform.position.y, e.currentState));
            if (near.Any())
                sb.Append("near: ").Append(string.Join(" | ", near)).Append('\n');
            // When no local player exists but a Respawner does, the screen reports the player as
            // dead.
            if (player == null && Object.FindObjectsOfType<Respawner>().Any())
                sb.Append("player dead: any button respawns\n");
            // Lists active dialogs, leaving out those that carry a Toast, because the toast is
            // printed on its own line below.
            var dialogs = Object.FindObjectsOfType<Dialog>().Where(d => d.isActive && !(d.GetComponent<Toast>() != null)).Select(d => d.name);
            if (dialogs.Any())
                sb.Append("dialogs: ").Append(string.Join(", ", dialogs)).Append('\n');
            // Non-empty Text inside a Canvas and outside any Toast is listed. Newlines become
            // spaces so each entry stays on one line.
            var texts = Object.FindObjectsOfType<Text>()
                .Where(t => !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<Toast>() == null && t.GetComponentInParent<Canvas>() != null)
                .Select(t => t.name + ": " + t.text.Replace('\n', ' '));
            if (texts.Any())
                sb.Append("texts: ").Append(string.Join(" | ", texts)).Append('\n');
            // Prints the text of the first Toast whose Dialog is active.
            var toast = Object.FindObjectsOfType<Toast>().FirstOrDefault(t => t.GetComponent<Dialog>().isActive);
            if (toast != null)
                sb.Append("toast: ").Append(toast.toastText.text).Append('\n');
            // Lists interactable selectables other than sliders, with toggles shown as name=on or
            // name=off. All sliders follow, interactable or not, with values formatted "0.##", so
            // 0.756 prints as 0.76 and 1 as 1. Distinct drops repeated entries, so two Cancel
            // buttons appear once.
            var controls = Object.FindObjectsOfType<Selectable>().Where(s => s.interactable && !(s is Slider))
                .Select(s => s is Toggle t ? s.name + (t.isOn ? "=on" : "=off") : s.name)
                .Concat(Object.FindObjectsOfType<Slider>().Select(s => s.name + "=" + s.value.ToString("0.##", Inv)));
            if (controls.Any())
                sb.Append("controls: ").Append(string.Join(", ", controls.Distinct())).Append('\n');
            return sb.ToString();
        }
    }
}
