// The player's command class: loads a scene, runs frames and plays the typed commands of
// DESIGN.md ("The player") as a user would. The program and the tests both drive it.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts;
using Kender.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class Session
    {
        private const float Frame = 1 / 30f;
        private readonly StringBuilder output = new StringBuilder();

        public Session(string scene, string dataPath, string savePath)
        {
            // In Unity both paths are read-only and set by the engine; the player points them at
            // the given folders, so FileUtils reads and writes its JSON files there.
            Application.dataPath = dataPath;
            Application.persistentDataPath = savePath;
            EngineHost.Output = line => output.AppendLine(line);
            EngineHost.SceneBuilder = Scenes.Build;
            EngineHost.QuitRequested = false;
            EngineHost.LoadScene(scene);
            Wait(0.5f);
        }

        public bool Ended { get { return EngineHost.QuitRequested; } }

        /// <summary>What was printed since the last call.</summary>
        public string TakeOutput()
        {
            var text = output.ToString();
            output.Clear();
            return text;
        }

        /// <summary>Plays one command, then 0.3 s of frames; returns what was printed.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0) Execute(words[0], words.Skip(1).ToArray());
            if (!Ended) Wait(0.3f);
            return TakeOutput();
        }

        private void Execute(string command, string[] args)
        {
            switch (command)
            {
                case "show": Show(); break;
                case "click": Click(args[0]); break;
                case "tap":
                    var cell = CellPosition(args[0], args[1]);
                    for (var i = 0; i < (args.Length > 2 ? int.Parse(args[2]) : 1); i++)
                    {
                        EngineHost.RunFrame(Frame, cell, true, false);
                        EngineHost.RunFrame(Frame, cell, false, false);
                    }
                    break;
                case "drag":
                    Vector3 from = CellPosition(args[0], args[1]), to = CellPosition(args[2], args[3]);
                    EngineHost.RunFrame(Frame, from, true, false);
                    EngineHost.RunFrame(Frame, to, true, false);
                    EngineHost.RunFrame(Frame, to, false, false);
                    break;
                case "rtap":
                    var point = CellPosition(args[0], args[1]);
                    EngineHost.RunFrame(Frame, point, false, true);
                    EngineHost.RunFrame(Frame, point, false, false);
                    break;
                case "key":
                    var keys = args[0].Replace("ctrl", "LeftControl").Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray();
                    EngineHost.RunFrame(Frame, Input.mousePosition, false, false, keys);
                    EngineHost.RunFrame(Frame, Input.mousePosition, false, false);
                    break;
                case "select": Use<ComboBox>(args[0], combo => combo.SelectItem(int.Parse(args[1]))); break;
                case "type": Use<InputField>(args[0], input => input.text = string.Join(" ", args.Skip(1))); break;
                case "toggle": Use<Toggle>(args[0], toggle => toggle.isOn = !toggle.isOn); break;
                case "call": EngineHost.Guard(() => typeof(Main).GetMethod(args[0], Type.EmptyTypes).Invoke(Main.Instance, null)); break;
                case "wait": Wait(float.Parse(args[0], CultureInfo.InvariantCulture)); break;
                case "quit": EngineHost.QuitRequested = true; break;
                default: Print("unknown command " + command); break;
            }
        }

        private void Wait(float seconds)
        {
            for (var t = 0f; t < seconds - Frame / 2 && !Ended; t += Frame)
                EngineHost.RunFrame(Frame, Input.mousePosition, false, false);
        }

        private void Print(string line) { output.AppendLine(line); }

        private static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = Scene().FirstOrDefault(go => go.transform.parent == null && go.name == parts[0]);
            var t = root == null || parts.Length == 1 ? root?.transform : root.transform.Find(parts[1]);
            return t == null ? null : t.gameObject;
        }

        private static GameObject[] Scene() { return EngineHost.SceneObjects.ToArray(); }

        private void Use<T>(string path, Action<T> action) where T : Component
        {
            var go = Find(path);
            var component = go == null ? null : go.GetComponent<T>();
            if (component == null) Print(path + ": no " + typeof(T).Name);
            else if (!go.activeInHierarchy) Print(path + ": not active");
            else if (component is Button && !(component as Button).interactable) Print(path + ": not interactable");
            else EngineHost.Guard(() => action(component));
        }

        private void Click(string path)
        {
            var go = Find(path);
            if (go != null && go.GetComponent<tk2dUIItem>() != null) Use<tk2dUIItem>(path, item => item.Click());
            else Use<Button>(path, button => button.onClick.Invoke());
        }

        /// <summary>The screen point over the active grid cell at a point; the camera maps it one to one.</summary>
        private Vector3 CellPosition(string x, string y)
        {
            var name = "(" + x + ", " + y + ")";
            var cell = Scene().Where(go => go.activeInHierarchy && go.name == name && go.GetComponent<PuzzleCell>() != null).FirstOrDefault();
            if (cell == null) Print("no active cell " + name);
            return cell == null ? new Vector3(-10000, -10000) : cell.transform.position;
        }

        private void Show()
        {
            var canvas = Find("Canvas");
            foreach (var view in canvas == null ? new Transform[0] : canvas.GetComponentsInChildren<Transform>().Where(t => t.parent == canvas.transform))
            {
                Print("[" + view.name + "]");
                foreach (var t in view.gameObject.GetComponentsInChildren<Transform>(true).Skip(1))
                {
                    var state = State(t.gameObject);
                    if (state != null) Print("  " + t.name + ": " + state);
                }
            }
            foreach (var grid in Scene().Where(go => go.activeInHierarchy && go.transform.parent != null && go.GetComponent<PuzzleCell>() != null).GroupBy(go => go.transform.parent))
            {
                Print("[" + grid.Key.name + "]");
                foreach (var row in grid.GroupBy(go => Math.Round(go.transform.position.y)).OrderByDescending(r => r.Key))
                    Print("  " + string.Join(" | ", row.OrderBy(go => go.transform.position.x).Select(go => Describe(go.GetComponent<PuzzleCell>()))));
            }
        }

        private static string State(GameObject go)
        {
            var flag = go.name.StartsWith("Is") || go.name.StartsWith("Has");
            if (!go.activeInHierarchy && !(flag && go.transform.parent.gameObject.activeInHierarchy)) return null;
            var text = go.GetComponent<Text>();
            var combo = go.GetComponent<ComboBox>();
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var input = go.GetComponent<InputField>();
            if (flag) return (go.activeSelf ? "visible" : "hidden") + (text != null && go.activeSelf ? " \"" + text.text + "\"" : "");
            if (text != null) return "\"" + text.text + "\"";
            if (button != null) return button.interactable ? "button" : "button, not interactable";
            if (toggle != null) return "toggle " + (toggle.isOn ? "on" : "off");
            if (input != null) return "input \"" + input.text + "\"";
            if (combo != null) return "combo " + (combo.Items.Length > combo.SelectedIndex ? combo.Items[combo.SelectedIndex].Caption : "");
            return null;
        }

        private static string Describe(PuzzleCell cell)
        {
            var words = new[]
            {
                cell.name, cell.Shape.ToString(), cell.Side.ToString(), cell.Mode.ToString(),
                cell.IsMirrored ? "mirrored" : null, cell.IsConnected ? "connected" : null, cell.HighlightOn ? "highlighted" : null,
                string.IsNullOrEmpty(cell.NumberText) ? null : "#" + cell.NumberText,
                cell.transform.Find("IsClosed").gameObject.activeSelf ? "closed" : null,
                cell.transform.Find("IsNew").gameObject.activeSelf ? "new" : null,
                cell.transform.Find("IsFixed").gameObject.activeSelf ? "locked" : null
            };
            return string.Join(" ", words.Where(w => w != null));
        }
    }
}
