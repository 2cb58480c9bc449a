// Plays the host's part of Unity: loads the boot scene holding StartGame (MainScene comes from
// MainScene.Build), runs the frame loop and turns typed commands into a player's taps and clicks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Common.GameUI;
using Common.Managers;
using Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives EngineHost for the console. Each input helper queues or sends its event and then runs
    /// the frames the game needs to react, and every frame run prints the state when it changes.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Thirty frames a second. Run steps time by this, so Run(1f) is 30 frames and
        /// Run(FrameTime) is exactly one.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Name of the last state printed. Start sets it to null, so the first frame always prints
        /// the state.
        /// </summary>
        static string _lastState;

        public static void Start(Options options)
        {
            // The scripts save numbers and dates with ToString() and read them back invariantly.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Reset comes first, so a repeated Start begins from an empty engine. The prefs path
            // setter loads the file at once, so saved values are there before any script of the
            // boot scene wakes.
            EngineHost.Reset();
            EngineHost.playerPrefsPath = options.prefsPath;
            EngineHost.RegisterScene("MainScene", () => MainScene.Build(options));
            // The boot object is built inside LoadScene, so its Awake and OnEnable wait until the
            // whole scene exists and serialized defaults are filled in. Its Start waits for the
            // first Frame.
            EngineHost.LoadScene(() => new GameObject("Boot").AddComponent<StartGame>());
            _lastState = null;
        }

        /// <summary>
        /// Runs frames for the given seconds; in real time the loop keeps pace with the clock, so
        /// the game's DateTime timers move along with it.
        /// </summary>
        public static void Run(float seconds, bool realTime = false)
        {
            var clock = Stopwatch.StartNew();
            // The 1e-4 margin keeps float rounding in t from adding a frame: Run(2 * FrameTime)
            // stops after two steps even if t ends a hair below the target. A duration of zero
            // runs no frame.
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
            {
                EngineHost.Frame(FrameTime);
                ReportState();
                if (realTime)
                {
                    // Milliseconds by which the simulated time at the end of this frame leads the
                    // wall clock. At frame 3 that is 100 ms, so with 60 ms elapsed the loop sleeps
                    // 40 ms. When the loop falls behind, frames run back to back until they catch
                    // up.
                    int ahead = (int)((t + FrameTime) * 1000 - clock.ElapsedMilliseconds);
                    if (ahead > 0)
                    {
                        Thread.Sleep(ahead);
                    }
                }
            }
        }

        public static string CurrentState()
        {
            // "none" covers both cases: no StateMachineManager is registered, or the manager has
            // no current state. Otherwise the state's class name is reported.
            if (!Manager.Contains<StateMachineManager>())
            {
                return "none";
            }
            var state = Manager.Get<StateMachineManager>().currentState;
            return state == null ? "none" : state.GetType().Name;
        }

        static void ReportState()
        {
            var state = CurrentState();
            if (state != _lastState)
            {
                _lastState = state;
                Console.WriteLine("state: " + state);
            }
        }

        static string Name(GameObject go)
        {
            // Instantiate names copies with a "(Clone)" suffix; dropping it lets paths use the
            // prefab's name.
            return go.name.Replace("(Clone)", "");
        }

        /// <summary>
        /// "a/b" is a visible object named b below one named a; "b#2" is the second of that name.
        /// Objects inside a list slid out of view are left out, as Show leaves them out.
        /// </summary>
        public static GameObject Find(string path)
        {
            // Trace of "Panel/Buy#2": parts is ["Panel", "Buy#2"], last is ["Buy", "2"] and index
            // is 2. The result is the second live, active object named Buy, in creation order,
            // that has a Panel above it. Without '#' the index is 1, and a non-number after '#'
            // makes int.Parse throw.
            var parts = path.Split('/');
            var last = parts[parts.Length - 1].Split('#');
            int index = last.Length > 1 ? int.Parse(last[1]) : 1;
            // Below starts at parts.Length - 2 because the last part, with its '#', is matched by
            // name here. A one-part path gives -1, which accepts any parents.
            var found = EngineHost.liveObjects.Where(go => go.activeInHierarchy && Name(go) == last[0] && Below(go.transform.parent, parts, parts.Length - 2) && !InHiddenPanel(go.transform));
            // An index of 0 or less skips nothing and so acts as 1; an index past the number of
            // matches gives null.
            return found.Skip(index - 1).FirstOrDefault();
        }

        /// <summary>
        /// Walks up from the parent, matching parts from the end toward the start. Ancestors that
        /// don't match are passed over, so "a/b" also finds b under a grandparent named a. Returns
        /// true once every part has matched.
        /// </summary>
        static bool Below(Transform t, string[] parts, int i)
        {
            for (; i >= 0 && t != null; t = t.parent)
            {
                if (Name(t.gameObject) == parts[i])
                {
                    i--;
                }
            }
            return i < 0;
        }

        /// <summary>
        /// Checks the object itself and every ancestor, so anything inside a hidden panel is left
        /// out.
        /// </summary>
        static bool InHiddenPanel(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (MainScene.IsHiddenPanel(t.gameObject))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Tap(GameObject target)
        {
            // The tap is only queued. The first frame sends OnMouseDown; on the second frame the
            // last tap becomes the released one and gets OnMouseUp, hence two frames.
            EngineHost.Tap(target);
            Run(2 * FrameTime);
        }

        public static void Click(GameObject target)
        {
            // Repeat buttons react to pointer down and up rather than to a click, so they get a
            // one-frame hold instead.
            var repeat = target.GetComponent<SimpleRepeatButton>();
            if (repeat != null)
            {
                Hold(target, FrameTime);
                return;
            }
            // Button and Toggle get OnPointerClick directly, with no raycast, and an object with
            // both gets both. The one frame after that lets their listeners' effects run.
            var click = new PointerEventData(EventSystem.current);
            var button = target.GetComponent<Button>();
            if (button != null)
            {
                button.OnPointerClick(click);
            }
            var toggle = target.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.OnPointerClick(click);
            }
            Run(FrameTime);
        }

        public static void Hold(GameObject target, float seconds, bool realTime = false)
        {
            // A target without SimpleRepeatButton leaves repeat null and the call throws; the
            // command loop prints that as an error.
            var repeat = target.GetComponent<SimpleRepeatButton>();
            repeat.OnPointerDown(new PointerEventData(EventSystem.current));
            Run(seconds, realTime);
            repeat.OnPointerUp(new PointerEventData(EventSystem.current));
            Run(FrameTime);
        }

        /// <summary>
        /// The current state, then every visible text as "path: text" and every button, toggle and
        /// slider with its state.
        /// </summary>
        public static string Show(string name = null)
        {
            var text = new StringBuilder("state: " + CurrentState() + "\n");
            // Without a name, every active root object is listed. With a name, only the subtree
            // that Find returns is listed, or nothing but the state line when no object matches.
            var roots = name == null
                ? EngineHost.liveObjects.Where(go => go.transform.parent == null && go.activeSelf)
                : new[] { Find(name) }.Where(go => go != null);
            foreach (var root in roots)
            {
                Show(root, "", text);
            }
            return text.ToString();
        }

        static void Show(GameObject go, string path, StringBuilder text)
        {
            // Tests activeSelf because the walk only reaches the children of parents already
            // shown. A hidden panel is cut off along with its whole subtree.
            if (!go.activeSelf || MainScene.IsHiddenPanel(go))
            {
                return;
            }
            // Paths carry no '#' index, so objects with the same name under the same path print
            // alike; Find's '#n' counts them in creation order.
            path = path.Length == 0 ? Name(go) : path + "/" + Name(go);
            var label = go.GetComponent<TMP_Text>();
            var legacy = go.GetComponent<Text>();
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var slider = go.GetComponent<Slider>();
            if (label != null && label.text.Length > 0)
            {
                text.AppendLine(path + ": " + label.text);
            }
            if (legacy != null && !string.IsNullOrEmpty(legacy.text))
            {
                text.AppendLine(path + ": " + legacy.text);
            }
            if (button != null)
            {
                text.AppendLine("[button] " + path + (button.interactable ? "" : " (disabled)"));
            }
            if (toggle != null)
            {
                text.AppendLine("[toggle] " + path + (toggle.isOn ? " on" : " off") + (toggle.interactable ? "" : " (disabled)"));
            }
            if (go.GetComponent<SimpleRepeatButton>() != null)
            {
                text.AppendLine("[hold] " + path);
            }
            if (slider != null)
            {
                text.AppendLine(path + ": " + slider.value.ToString("0.##") + "/" + slider.maxValue.ToString("0.##"));
            }
            foreach (Transform child in go.transform)
            {
                Show(child.gameObject, path, text);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // An unknown argument prints the usage and returns before anything starts.
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--prefs": options.prefsPath = args[++i]; break;
                    case "--dev": options.developer = true; break;
                    case "--tutorial": options.tutorial = true; break;
                    default: Console.Error.WriteLine("usage: [--prefs FILE] [--dev] [--tutorial]"); return;
                }
            }
            Game.Start(options);
            // One real-time second lets the boot scene run before the first command is read.
            Game.Run(1f, true);
            string line;
            // Ends on end of input or on "quit". Either way, Quit then sends OnApplicationQuit and
            // saves the prefs.
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                // Any command failure, such as a missing word, a bad number or an object not
                // found, is printed and the loop reads on.
                try
                {
                    Command(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            EngineHost.Quit();
        }

        static void Command(string[] words)
        {
            GameObject Target()
            {
                var target = Game.Find(words[1]);
                if (target == null)
                {
                    throw new ArgumentException("no active object " + words[1]);
                }
                return target;
            }
            switch (words[0])
            {
                // wait and hold run in real time so the game's DateTime timers move; tap, click
                // and key only run simulated frames.
                case "wait": Game.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), true); break;
                case "tap": Game.Tap(Target()); break;
                case "click": Game.Click(Target()); break;
                case "hold": Game.Hold(Target(), float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), true); break;
                // "key 3" presses Alpha3. The key counts as down for the next frame only, which
                // the following Run provides.
                case "key": EngineHost.PressKey(KeyCode.Alpha0 + int.Parse(words[1])); Game.Run(Game.FrameTime); break;
                case "show": Console.Write(Game.Show(words.Length > 1 ? words[1] : null)); break;
                // Only sends OnApplicationPause(true) and runs no frame. resume sends false and
                // then runs one frame.
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); Game.Run(Game.FrameTime); break;
                default: Console.WriteLine("commands: wait S | tap NAME | click NAME | hold NAME S | key K | show [NAME] | pause | resume | quit"); break;
            }
        }
    }
}
