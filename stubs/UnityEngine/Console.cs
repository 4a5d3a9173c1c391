// Stand-in for the Unity player's window and input: the console. Between frames it reads commands
// from a reader, one a line (click, key, mouse, drag, scroll, set, wait, screen, quit), and `screen` prints the
// active objects of the loaded scenes as an indented tree with their texts, control values and the fog's revealed cells.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        static GameObject hovered;

        /// <summary>Loads the first registered scene and runs the commands until quit or the end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            running = true;
            RunInitializers(System.Reflection.Assembly.GetEntryAssembly(), RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.Load(SceneManager.GetSceneByBuildIndex(0).name);
            RunInitializers(System.Reflection.Assembly.GetEntryAssembly(), RuntimeInitializeLoadType.AfterSceneLoad);
            Frame();
            string line;
            while (!quitting && (line = input.ReadLine()) != null)
            {
                try { Command(line, output); }
                catch (Exception e) when (e is ArgumentException || e is FormatException) { output.WriteLine("error: " + e.Message); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Quit();
        }

        /// <summary>Carries out one console command.</summary>
        public static void Command(string line, TextWriter output)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click": Click(Find(rest)); break;
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Frame(); break;
                case "mouse":
                    var m = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (m.Length >= 3) Input.mousePosition = new Vector3(Number(m[1]), Number(m[2]), 0);
                    if (m[0] != "move") Input.Press(KeyCode.Mouse0 + int.Parse(m[0]));
                    EventSystem.pointerOverUI = false;
                    Frame();
                    break;
                case "scroll": Input.Scroll(Number(rest)); Frame(); break;
                case "drag":
                    var d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Vector3 from = new Vector3(Number(d[1]), Number(d[2]), 0), to = new Vector3(Number(d[3]), Number(d[4]), 0);
                    EventSystem.pointerOverUI = false;
                    Input.mousePosition = from;
                    Input.Hold(KeyCode.Mouse0 + int.Parse(d[0]), true);
                    for (int i = 0; i <= 10; i++) { Input.mousePosition = Vector3.Lerp(from, to, i / 10f); Frame(); }
                    Input.Hold(KeyCode.Mouse0 + int.Parse(d[0]), false);
                    Frame();
                    break;
                case "set":
                    int space = rest.LastIndexOf(' ');
                    if (space < 0) throw new ArgumentException("set PATH VALUE");
                    Set(Find(rest[..space]), rest[(space + 1)..]);
                    Frame();
                    break;
                case "wait": Wait(Number(rest)); break;
                case "screen": output.Write(Screen()); output.Flush(); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>The active object at a path of names from a scene root; NAME#N is the Nth active one of that name.</summary>
        public static GameObject Find(string path)
        {
            var level = GameObject.all.Where(g => g && g.transform.parent == null).Select(g => g.transform);
            Transform found = null;
            foreach (var part in path.Split('/'))
            {
                var name = part.Split('#');
                found = level.Where(t => t.gameObject.activeInHierarchy && t.gameObject.name == name[0])
                    .Skip(name.Length > 1 ? int.Parse(name[1]) - 1 : 0).FirstOrDefault();
                if (found == null) throw new ArgumentException("no active object at " + path);
                level = found.children.ToList();
            }
            return found.gameObject;
        }

        /// <summary>What a click on that object does: the pointer enters, presses, releases and clicks.</summary>
        public static void Click(GameObject target)
        {
            var data = new PointerEventData();
            if (hovered != target && hovered) foreach (var h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            if (hovered != target) foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
            hovered = target;
            foreach (var h in target.GetComponents<IPointerDownHandler>()) if (target) h.OnPointerDown(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>()) if (target) h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>()) if (target) h.OnPointerClick(data);
            EventSystem.pointerOverUI = true;
            Input.Press(KeyCode.Mouse0);
            Frame();
            EventSystem.pointerOverUI = false;
        }

        /// <summary>Sets a slider, toggle, dropdown or input field; its change event follows.</summary>
        public static void Set(GameObject target, string value)
        {
            if (target.GetComponent<Slider>() is Slider s) s.value = Number(value);
            else if (target.GetComponent<Toggle>() is Toggle t) t.isOn = bool.Parse(value);
            else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) d.value = Option(d.options.Select(o => o.text).ToList(), value);
            else if (target.GetComponent<TMP_InputField>() is TMP_InputField i) i.text = value;
            else throw new ArgumentException(target.name + " has no control to set");
        }

        static int Option(System.Collections.Generic.List<string> options, string value) =>
            int.TryParse(value, out int i) ? i : options.IndexOf(value) is int j && j >= 0 ? j : throw new ArgumentException("no option " + value);

        /// <summary>The active objects of the loaded scenes as an indented tree: the stand-in for the screen.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in GameObject.all.Where(g => g && g.transform.parent == null && g.activeSelf).ToList())
                Print(root.transform, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(t.gameObject.name);
            foreach (var c in t.gameObject.components)
            {
                switch (c)
                {
                    case TMP_Text text: sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"'); break;
                    case Button b: sb.Append(b.interactable ? " [button]" : " [button, disabled]"); break;
                    case Toggle tg: sb.Append(" [toggle ").Append(tg.isOn ? "on" : "off").Append(']'); break;
                    case Slider s: sb.Append(" [slider ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append(']'); break;
                    case TMP_Dropdown d: sb.Append(" [dropdown ").Append(d.value).Append(d.value < d.options.Count ? ": " + d.options[d.value].text : "").Append(']'); break;
                    case TMP_InputField i: sb.Append(" [input \"").Append(i.text).Append("\"]"); break;
                    case csFogWar f when f.revealer: sb.Append(" [fog: ").Append(f.RevealedCount).Append(" of ").Append(f.fogColors.Length)
                        .Append(" cells revealed around ").Append(Mathf.RoundToInt(f.revealer.position.x)).Append(',').Append(Mathf.RoundToInt(f.revealer.position.z)).Append(']'); break;
                    case Image im when im.fillAmount < 1: sb.Append(" [fill ").Append(im.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)).Append(']'); break;
                }
            }
            sb.Append('\n');
            foreach (var child in t.children.ToList()) if (child.gameObject.activeSelf) Print(child, depth + 1, sb);
        }
    }
}
