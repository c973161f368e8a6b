/*
 * An in-game console, drawn with IMGUI and toggled by a key, that shows recent history and takes
 * typed cheat commands. In Awake it registers itself in StaticContainer, builds the list of
 * lowercase cheat names from the Cheat enum plus the Hint entries, and installs RealtimeDebug so
 * that Unity log output comes back through Reaction as history lines. A typed line is split into a
 * name and one optional argument, looked up in the cheat list, recorded, and then broadcast to
 * subscribers as Message.Cheat. Up and Down recall earlier commands, and Tab cycles through
 * prefix-matched hints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.CONSOLE
{
    public class RealtimeConsole : MonoBehaviour, IConsole
    {
        [SerializeField] bool debug = true;
        [SerializeField] bool debugColored = true;
        [SerializeField] bool dontDestroyOnLoad = true;
        [SerializeField] float hintHeight = 16;
        [SerializeField] float hintHeightAdditional = 25;
        [SerializeField] string version = "0.1";
        [SerializeField] bool showLogsInConsole = true;
        [SerializeField] string logFile = "";
        [SerializeField] Hint[] hints;

        [SerializeField] KeyCode openButton = KeyCode.BackQuote;

        /// <summary>
        /// The number of history lines shown. Update recalculates it from the screen height every
        /// frame.
        /// </summary>
        int historyCount = 20;
        int currentHistoryId = 0;
        int currentHintId = 0;
        bool currentHintsClear = true;

        private bool console = false;
        private string currentCheat = "";

        private List<string> currentHints = new List<string>();

        private List<string> cheats = new List<string>();
        private List<History> history = new List<History>();

        private List<History> historyCheats = new List<History>();
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        // =======================================================================================
        public bool DebugOn => debugColored;

        public string Description
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Only Message.Debug is handled. The message, context object and stack array are read from
        /// the parameters through Get, and the entry is stored as a log entry, not a cheat.
        /// </summary>
        public void Reaction(Message type, params System.Object[] parameters)
        {
            if (type == Message.Debug)
                AddHistory(parameters.Get<string>(0), false, true, parameters.Get<UnityEngine.Object>(0), parameters.Get<string[]>(0));
        }

        // =======================================================================================
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();

                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;

            subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }
        public void Event(Message type, params System.Object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }

        // =======================================================================================
        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.Console;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        // =======================================================================================
        void Awake()
        {
            // The whole GameObject survives scene loads, whatever the dontDestroyOnLoad field
            // holds.
            DontDestroyOnLoad(gameObject);

            SaveInstance();
            InitCheats();
            InitGUI();
            InitDebug();

            if (debug)
                Debug.Log(name + " awake!".FormatString("color:green"), this);
        }
        private void InitGUI()
        {
            GUIStyle.none.alignment = TextAnchor.LowerLeft;
            GUIStyle.none.richText = true;
        }
        private void InitCheats()
        {
            // Enum names come first and Hint lines after, and then all entries are lowercased.
            // CheckForCheats uses an entry's position in this list as the Cheat value.
            this.cheats = System.Enum.GetNames(typeof(Cheat)).ToList();

            if (hints != null)
                for (int i = 0; i < hints.Length; i++)
                    cheats.AddRange(hints[i].list);

            for (int i = 0; i < cheats.Count; i++)
                cheats[i] = cheats[i].ToLower();
        }
        private void InitDebug()
        {
            // An empty logFile falls back to the product name with ".log", placed under
            // persistentDataPath.
            if (logFile == "")
                logFile = Application.productName + ".log";

            string fullPath = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + logFile;

            if (debug)
                Debug.Log(name + " fullPath: " + fullPath.FormatString("color:green"), this);

            // The handler is installed only when debug is true; otherwise no log lines reach this
            // console.
            RealtimeDebug.Create(this, fullPath, this.debug);
        }

        // =======================================================================================
        void OnDestroy()
        {
            DeleteInstance();
        }

        void Update()
        {
            if (Input.GetKeyDown(openButton))
                Switch();

            // Integer maths; a 1080-pixel screen gives (270 - 48) / 14 + 1 = 16 lines.
            historyCount = (Screen.height / 4 - 48) / 14 + 1;
        }

        private void Switch()
        {
            console = !console;
            ResetValues();
        }

        void OnGUI()
        {
            Draw();
        }

        private void AddHistory(string message, bool isOk, bool isDebug = false, UnityEngine.Object context = null, string[] stack = null)
        {
            History history = null;

            // Debug entries are dropped when showLogsInConsole is off. Cheat entries always go
            // into history, and also into historyCheats, which is the only list Up and Down recall
            // from.
            if (isDebug)
            {
                if (!showLogsInConsole) return;
                history = new HistoryLog(message, context, stack);
            }
            else
                history = new HistoryCheat(message, isOk);

            this.history.Add(history);
            if (!isDebug)
                this.historyCheats.Add(history);
        }

        private void ResetValues()
        {
            currentCheat = "";
            // Setting the id one past the last cheat makes the first Up press land on the newest
            // command.
            currentHistoryId = historyCheats.Count;
        }

        // =======================================================================================
        public void Draw()
        {
            if (!console) return;

            GUI.SetNextControlName("CheatWindow");
            GUI.Window(0, new Rect(5, 5, Screen.width - 10, Screen.height / 4 + 35), WindowGUI, new GUIContent("Realtime Console " + version));

            // Hints are rebuilt from scratch every GUI pass unless the last key was Tab. This
            // keeps the list in step with what is typed, while letting Tab cycle through a stable
            // list.
            if (currentHintsClear)
            {
                currentHints.Clear();
                currentHintId = -1;
            }

            CheckOnHints();

            // The hint window sits just below the main window and grows by hintHeight for each
            // hint.
            if (currentHints.Count > 0)
                GUI.Window(1, new Rect(15, Screen.height / 4 + 40, (Screen.width / 8), hintHeightAdditional + hintHeight * currentHints.Count), WindowGUI, new GUIContent("HINTS"));
        }

        // =======================================================================================
        private void CheckOnHints()
        {
            // A line is a hint when it starts with the exact typed text. The cheat list is
            // lowercase and the typed text is not lowered here, so typing in upper case finds no
            // hints.
            if (currentCheat == "") return;

            for (int i = 0; i < cheats.Count; i++)
            {
                if (cheats[i].Length < currentCheat.Length) continue;
                if (cheats[i].Substring(0, currentCheat.Length) != currentCheat) continue;
                if (currentHints.Contains(cheats[i])) continue;
                currentHints.Add(cheats[i]);
            }
        }
        private void Check()
        {
            if (currentCheat == "") return;
            CheckForCheats(currentCheat);
            ResetValues();
        }

        private void WindowGUI(int id)
        {
            if (id == 0)
            {
                WindowHistory();
                return;
            }
            WindowHint();
        }

        private List<string> GetHistoryLines()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < history.Count; i++)
            {
                result.Add(history[i].HistoryString);
                result.AddRange(history[i].Stack());
            }
            return result;
        }

        private void WindowHistory()
        {
            string textHistory = "";

            List<string> lines = GetHistoryLines();
            for (int i = lines.Count - Math.Min(lines.Count, historyCount); i < lines.Count; i++)
                textHistory += lines[i] + "\n";

            GUI.Label(new Rect(5, 5, Screen.width - 20, Screen.height / 4), textHistory.FormatString("color:white"), GUIStyle.none);
            GUI.SetNextControlName("Cheat");
            currentCheat = GUI.TextField(new Rect(5, Screen.height / 4, Screen.width - 215, 30), currentCheat);

            GUI.SetNextControlName("Enter");
            if (GUI.Button(new Rect(Screen.width - 205, Screen.height / 4, 95, 30), "Send"))
                Check();
            if (GUI.Button(new Rect(Screen.width - 110, Screen.height / 4, 95, 30), "Close"))
                Switch();

            // Focus goes back to the text field on every pass, so typing always goes into the
            // command line.
            GUI.FocusControl("Cheat");


            CheckEvent(UnityEngine.Event.current);
        }
        private void WindowHint()
        {
            string textHint = "";

            for (int i = 0; i < currentHints.Count; i++)
            {
                string s = currentHints[i];
                if (i == currentHintId)
                    s = s.FormatString("color:yellow");
                textHint += s + "\n";
            }
            GUI.Label(new Rect(12, 18, (Screen.width / 8), 8 + hintHeight * currentHints.Count + 5), textHint);
        }

        private void CheckEvent(Event ev)
        {
            // Only key presses, including events already marked Used, pass through, so Return, the
            // arrows and Tab still work while the text field holds focus.
            if (ev.type != EventType.KeyDown && ev.type != EventType.keyDown && ev.type != EventType.Used && ev.type != EventType.used) return;
            if (ev.keyCode == KeyCode.None) return;

            // Any key other than Tab clears the hint cycle on the next Draw.
            currentHintsClear = true;

            if (ev.keyCode == KeyCode.Return)
                Check();
            if (ev.keyCode == KeyCode.UpArrow)
                History(-1);
            if (ev.keyCode == KeyCode.DownArrow)
                History(1);
            if (ev.keyCode == KeyCode.Tab)
            {
                Hints();
                currentHintsClear = false;
            }
            // Update already toggles on GetKeyDown. This branch fires only when Update did not, so
            // one press does not open and then close the console.
            if (ev.keyCode == openButton && !Input.GetKeyDown(openButton))
                Switch();
        }

        private void History(int dir)
        {
            if (historyCheats.Count == 0) return;

            // Wraps at both ends. From the reset state, Down goes past the end and jumps to 0, the
            // oldest command.
            currentHistoryId += dir;

            if (currentHistoryId > historyCheats.Count - 1) currentHistoryId = 0;
            if (currentHistoryId < 0) currentHistoryId = historyCheats.Count - 1;

            currentCheat = historyCheats[currentHistoryId].Message;
        }

        private void Hints()
        {
            if (currentHints.Count == 0) return;

            // After a clear the id is -1, so the first Tab selects hint 0.
            currentHintId++;
            if (currentHintId > currentHints.Count - 1) currentHintId = 0;
            if (currentHintId < 0) currentHintId = 0;

            currentCheat = currentHints[currentHintId];

            GUI.FocusControl("Cheat");
            // The text field keeps its own TextEditor state. Writing the text into it and moving
            // to the end puts the completed hint in the field with the caret after it.
            TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);

            if (editor != null)
            {
                editor.text = currentCheat;
                editor.MoveTextEnd();
            }

            currentHintsClear = false;
        }

        private void CheckForCheats(string currentCheat)
        {
            // Only the first two space-separated words are used. "name 3" gives value 3 and an
            // empty string, and "name abc" gives value 0 and str "abc".
            string[] split = currentCheat.Split(' ');
            string cheatString = split[0];
            float value = 0;
            string str = "";

            if (split.Length > 1)
                if (!float.TryParse(split[1], out value))
                    str = split[1];

            // The position of the lowercased name in the cheat list is cast straight to Cheat; a
            // missing name gives -1, which is raised to 0 before the cast.
            Cheat cheatName = (Cheat)(Math.Max(0, cheats.IndexOf(cheatString.ToLower())));
            if (cheatName == Cheat.None)
            {
                AddHistory(currentCheat, false);
                return;
            }

            AddHistory(currentCheat, true);
            UseCheat(cheatName, value, str);
        }

        private void UseCheat(Cheat cheatName, float value = 0, string str = "")
        {
            if (cheatName == Cheat.Debug)
            {
                // The Debug cheat only flips debugColored, which DebugOn exposes; it is broadcast
                // like any other cheat.
                this.debugColored = !this.debugColored;
            }

            if (debug)
                Debug.Log("Use cheat [" + cheatName + "]! Parameters [float:" + value + "; string:" + str + "]", this);

            Event(Message.Cheat, cheatName, value, str);
        }
    }
}
