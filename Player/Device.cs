/*
 * Reads one command line at a time, splits it into words and dispatches it to a gesture method,
 * which drives the engine through EngineHost by setting the simulated mouse, touches, axes or keys
 * and running frames. For UI targets it also calls the EventSystem host hooks for pointer down and
 * up. Targets are found by name among active objects: those with a RectTransform count as UI, and
 * the rest are world objects projected through Camera.main to a screen point. Bad input and
 * missing targets raise DeviceException, which Execute prints instead of stopping. A URL the game
 * opens during a command is reported afterwards, and `screen` prints the active canvases as an
 * indented tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    // The device: turns typed commands into the player's input and prints what the screen shows.
    public class Device
    {
        /// <summary>
        /// Program prints this at start, and Run appends it to the unknown-command message, so it
        /// should name every case Run handles.
        /// </summary>
        public const string HELP = "click NAME | tap NAME | hold NAME SECONDS | drag FROM TO [SECONDS] | pinch AMOUNT | wheel AMOUNT | key NAME | wait SECONDS | screen | quit";

        /// <summary>
        /// All output goes here: error messages, the URL notices and the screen dump.
        /// </summary>
        private readonly TextWriter m_Out;
        /// <summary>
        /// Set by the OnOpenURL handler while a command runs; when it is non-null afterwards,
        /// Execute simulates leaving the app and coming back.
        /// </summary>
        private string m_OpenedURL;

        /// <summary>
        /// Set by the quit command and by Program on EngineHost.OnQuit; Program's read loop stops
        /// once it is true.
        /// </summary>
        public bool quit { get; set; }

        public Device(TextWriter in_Out)
        {
            m_Out = in_Out;
            // A touchscreen: Unity reports no mouse, and the first finger as mouse button 0.
            EngineHost.SetMousePresent(false);
            // The handler only records the URL; Execute deals with it once the current command has
            // finished.
            EngineHost.OnOpenURL += url => m_OpenedURL = url;
        }

        public void Execute(string in_Line)
        {
            // Empty entries are dropped, so "  click   Play " gives ["click", "Play"], and a blank
            // line does nothing; a name containing a space cannot be given.
            string[] parts = in_Line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            try
            {
                // Only the command word is lowercased; arguments keep their case because Matches
                // compares names exactly.
                Run(parts[0].ToLowerInvariant(), parts.Skip(1).ToArray());
            }
            catch (DeviceException e)
            {
                // Only DeviceException is caught; any other exception leaves Execute and, with no
                // handler in Program, ends the run.
                m_Out.WriteLine(e.Message);
            }
            // Checked even when the command failed, since a gesture may have opened a URL before
            // throwing.
            if (m_OpenedURL != null)
                ReturnFromURL();
        }

        private void Run(string in_Command, string[] in_Args)
        {
            switch (in_Command)
            {
                case "click":
                    Click(Argument(in_Args, 0, "click NAME"));
                    break;
                case "tap":
                    Tap(Argument(in_Args, 0, "tap NAME"));
                    break;
                case "hold":
                    Hold(Argument(in_Args, 0, "hold NAME SECONDS"), Number(Argument(in_Args, 1, "hold NAME SECONDS")));
                    break;
                case "drag":
                    // The hold time is optional; without a third argument the press moves off at
                    // once.
                    Drag(Argument(in_Args, 0, "drag FROM TO [SECONDS]"), Argument(in_Args, 1, "drag FROM TO [SECONDS]"), in_Args.Length > 2 ? Number(in_Args[2]) : 0f);
                    break;
                case "pinch":
                    // Pinch and wheel use Amount because they may be negative; hold and wait go
                    // through Number, which rejects negatives.
                    Pinch(Amount(Argument(in_Args, 0, "pinch AMOUNT")));
                    break;
                case "wheel":
                    Wheel(Amount(Argument(in_Args, 0, "wheel AMOUNT")));
                    break;
                case "key":
                    Key(Argument(in_Args, 0, "key NAME"));
                    break;
                case "wait":
                    // Only runs the engine for that long; the input stays as it was.
                    EngineHost.RunSeconds(Number(Argument(in_Args, 0, "wait SECONDS")));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    throw new DeviceException("Unknown command '" + in_Command + "'. Commands: " + HELP);
            }
        }

        private static string Argument(string[] in_Args, int in_Index, string in_Usage)
        {
            // The usage text names the whole command, e.g. "hold Play" with no seconds prints
            // "usage: hold NAME SECONDS".
            if (in_Args.Length <= in_Index)
                throw new DeviceException("usage: " + in_Usage);
            return in_Args[in_Index];
        }

        private static float Number(string in_Text)
        {
            float value;
            // Invariant culture makes "1.5" parse whatever the system locale; NumberStyles.Float
            // also takes exponents ("1e1" is 10), and "-1" fails with the seconds message.
            if (!float.TryParse(in_Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0f)
                throw new DeviceException("'" + in_Text + "' is not a number of seconds");
            return value;
        }

        // A signed amount (wheel, pinch).
        private static float Amount(string in_Text)
        {
            float value;
            if (!float.TryParse(in_Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new DeviceException("'" + in_Text + "' is not a number");
            return value;
        }

        // Press the active UI object of that name, as a finger on its middle.
        public void Click(string in_Name)
        {
            // FindUI throws when nothing matches, so nothing is pressed then.
            GameObject target = FindUI(in_Name);
            Vector2 point = ScreenPointOf(target);
            PressUI(target, point);
            // One frame with the finger down, so the game and the UI see the press before the
            // release.
            EngineHost.RunFrame();
            EngineHost.SetMouse(point, false);
            // Pointer up on the same object that got pointer down, after the input itself is
            // released.
            EventSystem.HostPointerUp(target, point);
            EngineHost.RunFrame();
            // Every UI gesture (Click, Hold, a drag from UI) ends with this after its last frame.
            EventSystem.HostClearPointerOverUI();
        }

        // A finger onto a UI object: the game sees it come to that point first, then the event system takes the press at once.
        private static void PressUI(GameObject in_Target, Vector2 in_Point)
        {
            // Only if the pointer is elsewhere: one frame with it at the point but unpressed, so
            // the game sees it arrive; if it is already there, no extra frame runs.
            if ((Vector2)Input.mousePosition != in_Point)
            {
                EngineHost.SetMouse(in_Point, false);
                EngineHost.RunFrame();
            }
            EngineHost.SetMouse(in_Point, true);
            // No frame runs here; each caller runs its own frames after the press.
            EventSystem.HostPointerDown(in_Target, in_Point);
        }

        private static GameObject FindUIIfAny(string in_Name)
        {
            // Uses the same filter as FindUI but checks first, so a missing UI object yields null
            // instead of FindUI's exception and Hold and Drag can fall back to a world object.
            return EngineHost.ActiveObjects().Any(g => g.transform is RectTransform && Matches(g, in_Name)) ? FindUI(in_Name) : null;
        }

        // Touch the screen where a world object is seen.
        public void Tap(string in_Name)
        {
            // WorldScreenPoint throws if the object is missing, there is no main camera, or the
            // point is off screen.
            Vector2 point = WorldScreenPoint(in_Name);
            EngineHost.SetMouse(point, true);
            // One frame pressed, one released; no event-system calls, so only code reading Input
            // sees the tap.
            EngineHost.RunFrame();
            EngineHost.SetMouse(point, false);
            EngineHost.RunFrame();
        }

        // A press held in place (long touch), on a UI object of that name if there is one, else on the world object.
        public void Hold(string in_Name, float in_Seconds)
        {
            // A UI object of that name wins over a world object of the same name.
            GameObject ui = FindUIIfAny(in_Name);
            if (ui != null)
            {
                Vector2 press = ScreenPointOf(ui);
                PressUI(ui, press);
                EngineHost.RunSeconds(in_Seconds);
                EngineHost.SetMouse(press, false);
                EventSystem.HostPointerUp(ui, press);
                EngineHost.RunFrame();
                EventSystem.HostClearPointerOverUI();
                return;
            }
            Vector2 point = WorldScreenPoint(in_Name);
            EngineHost.SetMouse(point, true);
            EngineHost.RunSeconds(in_Seconds);
            EngineHost.SetMouse(point, false);
            EngineHost.RunFrame();
        }

        // A press dragged from a UI object or a world object to a world object (swipe), in small steps; held in place first for that many seconds (a long touch, then the drag).
        public void Drag(string in_From, string in_To, float in_HoldSeconds = 0f)
        {
            GameObject ui = FindUIIfAny(in_From);
            // The start may be UI or world, but the end is always looked up as a world object.
            Vector2 from = ui != null ? ScreenPointOf(ui) : WorldScreenPoint(in_From), to = WorldScreenPoint(in_To);
            const int STEPS = 10;
            if (ui != null)
                PressUI(ui, from);
            else
                EngineHost.SetMouse(from, true);
            // One frame pressed at the start point before any hold or movement.
            EngineHost.RunFrame();
            if (in_HoldSeconds > 0f)
                EngineHost.RunSeconds(in_HoldSeconds);
            for (int i = 1; i <= STEPS; ++i)
            {
                // E.g. from (100,100) to (200,300): step 5 is at (150,200), and step 10 reaches
                // the end exactly, still pressed.
                EngineHost.SetMouse(Vector2.Lerp(from, to, i / (float)STEPS), true);
                EngineHost.RunFrame();
            }
            EngineHost.SetMouse(to, false);
            if (ui != null)
                EventSystem.HostPointerUp(null, to);
            EngineHost.RunFrame();
            EventSystem.HostClearPointerOverUI();
        }

        // Two fingers about the screen centre, the second moved away from the first by AMOUNT pixels (closer if negative), in small steps.
        public void Pinch(float in_Amount)
        {
            // The first finger stays 100 px left of centre; the second starts 200 px right of it.
            Vector2 first = new Vector2(Screen.width / 2f - 100f, Screen.height / 2f);
            const int STEPS = 10;
            // STEPS + 2 frames: i = 0 is Began, 1 to 10 are Moved, 11 is Ended.
            for (int i = 0; i <= STEPS + 1; ++i)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i > STEPS ? TouchPhase.Ended : TouchPhase.Moved;
                // With AMOUNT 50 the gap is 200 at i = 0, 225 at i = 5, and 250 at i = 10 and 11;
                // AMOUNT -300 ends at -100, past the first finger.
                Vector2 second = first + new Vector2(200f + in_Amount * Mathf.Min(i, STEPS) / STEPS, 0f);
                // The first finger reports Stationary while the second moves, and shares its Began
                // and Ended frames.
                EngineHost.SetTouches(new Touch { fingerId = 0, position = first, phase = phase == TouchPhase.Moved ? TouchPhase.Stationary : phase },
                    new Touch { fingerId = 1, position = second, phase = phase });
                // The mouse mirrors the first finger: pressed through i = 10, released on the
                // Ended frame.
                EngineHost.SetMouse(first, i <= STEPS);
                EngineHost.RunFrame();
            }
            // After the Ended frame the touch list is emptied and one more frame runs.
            EngineHost.SetTouches();
            EngineHost.RunFrame();
        }

        public void Wheel(float in_Amount)
        {
            EngineHost.SetAxis("Mouse ScrollWheel", in_Amount);
            EngineHost.RunFrame();
        }

        public void Key(string in_Name)
        {
            KeyCode key;
            // Names are case-insensitive ("escape", "Space"); Enum.TryParse also accepts numeric
            // strings.
            if (!Enum.TryParse(in_Name, true, out key))
                throw new DeviceException("Unknown key '" + in_Name + "'");
            // Down for one frame, then up for one frame.
            EngineHost.PressKey(key);
            EngineHost.RunFrame();
            EngineHost.ReleaseKey(key);
            EngineHost.RunFrame();
        }

        // Opening a URL leaves the app; the device comes back to it a moment later.
        private void ReturnFromURL()
        {
            m_Out.WriteLine("(left the app for " + m_OpenedURL + ")");
            // Cleared before the frames run, so a URL opened during them is recorded for the next
            // command.
            m_OpenedURL = null;
            // One frame without focus; focus is restored with no frame after it, so the next
            // command's frames are the first to see it.
            EngineHost.SetFocus(false);
            EngineHost.RunFrame();
            EngineHost.SetFocus(true);
            m_Out.WriteLine("(back in the app)");
        }

        public static GameObject FindUI(string in_Name)
        {
            // Among the matches, the first with a Selectable or IPointerClickHandler wins, else
            // the last match: "Play" matching both a label and a button gives the button.
            GameObject[] found = EngineHost.ActiveObjects().Where(g => g.transform is RectTransform && Matches(g, in_Name)).ToArray();
            if (found.Length == 0)
                throw new DeviceException("No active UI object named '" + in_Name + "'");
            return found.FirstOrDefault(g => g.GetComponent<Selectable>() != null || g.GetComponent<IPointerClickHandler>() != null) ?? found.Last();
        }

        // "NAME#N" is the N-th active world object of that name; without it, the first.
        public static GameObject FindWorld(string in_Name)
        {
            int hash = in_Name.LastIndexOf('#'), nth;
            // "Tree#3" is the third Tree; "Tree#0", "Tree#x" or "Tree#+2" have no valid suffix
            // (NumberStyles.None rejects signs), so the whole text is the name.
            if (hash < 0 || !int.TryParse(in_Name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth) || nth < 1)
            {
                hash = in_Name.Length;
                nth = 1;
            }
            string name = in_Name.Substring(0, hash);
            // The N-th counts in the order ActiveObjects returns them.
            GameObject found = EngineHost.ActiveObjects().Where(g => !(g.transform is RectTransform) && Matches(g, name)).Skip(nth - 1).FirstOrDefault();
            if (found == null)
                throw new DeviceException("No active world object named '" + in_Name + "'");
            return found;
        }

        // A name, or a path of names ending at the object ("Parent/Child").
        private static bool Matches(GameObject in_Object, string in_Name)
        {
            // Compared from the end upward: "Panel/Play" needs an object named Play whose parent
            // is Panel; higher ancestors are not checked, and the comparison is case-sensitive.
            string[] path = in_Name.Split('/');
            Transform t = in_Object.transform;
            for (int i = path.Length - 1; i >= 0; --i)
            {
                if (t == null || t.name != path[i])
                    return false;
                t = t.parent;
            }
            return true;
        }

        private static Vector2 ScreenPointOf(GameObject in_UI) { return EventSystem.HostScreenPoint(in_UI); }

        private static Vector2 WorldScreenPoint(string in_Name)
        {
            GameObject target = FindWorld(in_Name);
            Camera camera = Camera.main;
            if (camera == null)
                throw new DeviceException("No main camera sees '" + in_Name + "'");
            // The collider's bounds centre is used before the renderer's, then the transform
            // position; both are searched in children too.
            Renderer renderer = target.GetComponentInChildren<Renderer>();
            Collider collider = target.GetComponentInChildren<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : renderer != null ? renderer.bounds.center : target.transform.position;
            Vector3 screen = camera.WorldToScreenPoint(world);
            // z ≤ 0 means behind the camera; points exactly on the screen edge still pass.
            if (screen.z <= 0f || screen.x < 0f || screen.y < 0f || screen.x > Screen.width || screen.y > Screen.height)
                throw new DeviceException("'" + in_Name + "' is off the screen: drag the map to bring it in");
            return new Vector2(screen.x, screen.y);
        }

        // The renderer: the active UI, in hierarchy order, with texts, buttons and their states, and how full a partly filled image (a bar) is.
        public void PrintScreen()
        {
            // Roots are parentless objects with a Canvas below them, printed in ActiveObjects
            // order.
            foreach (GameObject root in EngineHost.ActiveObjects().Where(g => g.transform.parent == null && g.GetComponentInChildren<Canvas>() != null).ToArray())
                Print(root.transform, 0);
        }

        private void Print(Transform in_Transform, int in_Depth)
        {
            GameObject go = in_Transform.gameObject;
            // An inactive object hides its whole subtree.
            if (!go.activeInHierarchy)
                return;
            string line = Describe(go);
            int depth = in_Depth;
            // Objects without a description print nothing, and their children keep the same
            // indent, so depth counts only printed ancestors.
            if (line != null)
            {
                m_Out.WriteLine(new string(' ', 2 * in_Depth) + line);
                depth++;
            }
            foreach (Transform child in in_Transform)
                Print(child, depth);
        }

        private static string Describe(GameObject in_Object)
        {
            // The first enabled match decides: toggle, then button, slider, partly filled image,
            // text; e.g. "[x] Music", "<Play> \"Start\"", "Volume: 0.75", "Health: 42%".
            Toggle toggle = in_Object.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled)
                return "[" + (toggle.isOn ? "x" : " ") + "] " + in_Object.name + (toggle.IsInteractable() ? "" : " (disabled)");
            Button button = in_Object.GetComponent<Button>();
            if (button != null && button.enabled)
                return "<" + in_Object.name + ">" + (button.IsInteractable() ? "" : " (disabled)") + Label(in_Object);
            Slider slider = in_Object.GetComponent<Slider>();
            if (slider != null && slider.enabled)
                return in_Object.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            Image image = in_Object.GetComponent<Image>();
            // A fill of exactly 0 or 1 is not printed, only bars partly full.
            if (image != null && image.enabled && image.fillAmount > 0f && image.fillAmount < 1f)
                return in_Object.name + ": " + (image.fillAmount * 100f).ToString("0", CultureInfo.InvariantCulture) + "%";
            Text text = in_Object.GetComponent<Text>();
            // Text on or under a button is skipped here because Label prints it on the button's
            // line.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && in_Object.GetComponentInParent<Button>() == null)
                return in_Object.name + ": \"" + text.text.Replace("\n", "\\n") + "\"";
            return null;
        }

        // A button shows the text on it.
        private static string Label(GameObject in_Button)
        {
            // The first Text on the button or its children.
            Text text = in_Button.GetComponentInChildren<Text>();
            return text != null && text.enabled && !string.IsNullOrEmpty(text.text) ? " \"" + text.text.Replace("\n", "\\n") + "\"" : "";
        }
    }

    /// <summary>
    /// The one exception type Execute catches; its message is printed as it stands.
    /// </summary>
    public class DeviceException : Exception
    {
        public DeviceException(string in_Message) : base(in_Message) { }
    }
}
