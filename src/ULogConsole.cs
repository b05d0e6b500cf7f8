/*
 * Shows an on-screen log console for the running game: every message Unity reports through
 * Application.logMessageReceived is appended to a list and drawn in a draggable IMGUI window on
 * the right half of the screen. It has no MonoBehaviour of its own; the lazily created singleton
 * hooks its Update, OnGUI and teardown into CoroutineManager's events. Other code can attach extra
 * per-frame and GUI work through onUpdateCallback and onGUICallback. A four-finger touch toggles
 * the display.
 */
using System.Collections.Generic;
using UnityEngine;




namespace UnityFramework
{

    public class ULogConsole : ISingleton
    {

        private static ULogConsole _instance = null;
        public static ULogConsole Instance {

            get
            {
                // Created on first access, with OnSingletonInit called once right after
                // construction.
                if (_instance == null)
                {
                    _instance = new ULogConsole();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }


        public void OnSingletonInit()
        {
        }

        public Callback onUpdateCallback = null;
        public Callback onGUICallback = null;
        struct ConsoleMessage
        {
            public readonly string message;
            public readonly string stackTrace;
            public readonly LogType type;

            public ConsoleMessage(string message, string stackTrace, LogType type)
            {
                this.message = message;
                this.stackTrace = stackTrace;
                this.type = type;
            }
        }

        private FPSCounter fpsCounter = null;


        private MemoryDetector memoryDetector = null;
        private bool showGUI = true;

        List<ConsoleMessage> entries = new List<ConsoleMessage>();
        private Vector2 scrollPos;
        private bool scrollToBottom = true;
        private bool collapse, mTouching = false;

        /// <summary>
        /// Starts on the right half with a 20-pixel margin: on a 1920x1080 screen, x is 980, y is
        /// 20, width is 920 and height is 1040.
        /// </summary>
        private Rect windowRect = new Rect(margin + Screen.width * 0.5f, margin, Screen.width * 0.5f - margin * 2, Screen.height - margin * 2);

        // Visual elements:
        private float _scaleSize = 1;
        private const int margin = 20;
        private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
        private GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
        private GUIContent scrollToBottomLabel = new GUIContent("ScrollToBottom", "Scroll bar always at bottom");
        

        private ULogConsole()
        {
            fpsCounter = new FPSCounter(this);
            memoryDetector = new MemoryDetector(this);
            CoroutineManager.Instance.onUpdate += Update;
            CoroutineManager.Instance.onGUI += OnGUI;
            CoroutineManager.Instance.onDestroy += OnClientDestroy;
            Application.logMessageReceived += HandleLog;
            // BuildWidth is a float, so a screen narrower than it gives a fractional scale.
            _scaleSize = Screen.width / ConfigManager.Instance.BuildWidth;
        }



        ~ULogConsole()
        {
            Application.logMessageReceived -= HandleLog;
        }

        public void Log()
        {
        }

        private void Update()
        {            
            // mTouching latches the toggle so that holding four fingers flips showGUI only once;
            // it resets only when every finger is lifted, so going from four fingers to three and
            // back does not toggle again.
            if (!mTouching && Input.touchCount == 4)
            {
                mTouching = true;                
                showGUI = !showGUI;
            }
            else if (Input.touchCount == 0)
            {
                mTouching = false;
            }


            // Runs every frame, even while the console is hidden.
            if (onUpdateCallback != null)
                onUpdateCallback();
        }

              

        private void OnGUI()
        {            
            if (!showGUI) return;
            if (onGUICallback != null)
                onGUICallback();

            // Places a button in the lower-left corner, a tenth of the screen in each dimension.
            float w = Screen.width * 0.1f;
            float h = Screen.height * 0.1f;
            float x = Screen.width * 0.01f;
            float y = (Screen.height - h) * 0.99f;
            if (GUI.Button(new Rect(x, y, w, h), "清空数据"))
            {
                
                // Deletes every saved PlayerPrefs key, not the console entries.
                PlayerPrefs.DeleteAll();
            }
            // Storing the returned rect keeps the window where the user dragged it.
            windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
        }

        private void OnClientDestroy()
        {
            CoroutineManager.Instance.onUpdate -= Update;
            CoroutineManager.Instance.onGUI -= OnGUI;
            CoroutineManager.Instance.onDestroy -= OnClientDestroy;
            // Unsubscribes everything the constructor hooked up.
            Application.logMessageReceived -= HandleLog;
        }

        
        void ConsoleWindow(int windowID)
        {
                        
            GUIStyle labelStyle = new GUIStyle();
            // At scale 0.5 this gives (int)(20 + 1) = 21.
            labelStyle.fontSize = (int)(40f * _scaleSize + 1);
            GUIStyle verticalScrollbarStyle = GUI.skin.verticalScrollbar;
            GUIStyle verticalThumbStyle = GUI.skin.verticalScrollbarThumb;
            GUIStyle horizontalScrollbarStyle = GUI.skin.horizontalScrollbar;
            GUIStyle horizontalThumbStyle = GUI.skin.horizontalScrollbarThumb;
            // These styles belong to the shared GUI.skin, so the enlarged sizes are set only
            // around this scroll view and reset to 0 after it, which turns fixed sizing back off
            // for other GUI code.
            verticalScrollbarStyle.fixedWidth = margin*3*_scaleSize;
            verticalThumbStyle.fixedWidth = margin * 3 * _scaleSize;
            horizontalScrollbarStyle.fixedHeight = margin * 3 * _scaleSize;
            horizontalThumbStyle.fixedHeight = margin * 3 * _scaleSize;

            if (scrollToBottom)
            {
                // Passes an offset of 100 per entry and discards the result, so scrollPos is not
                // changed while this toggle is on.
                GUILayout.BeginScrollView(Vector2.up * entries.Count * 100f);
            }
            else
            {
                scrollPos = GUILayout.BeginScrollView(scrollPos);
            }
           
            for (int i = 0; i < entries.Count; i++)
            {
                
                ConsoleMessage entry = entries[i];

                // Compares with the previous entry even when that one was hidden, so only
                // consecutive repeats collapse: A, A, B, A shows A, B, A.
                if (collapse && i > 0 && entry.message == entries[i - 1].message)
                {

                    continue;
                }

                switch (entry.type)
                {
                    case LogType.Error:
                    case LogType.Exception:
                        labelStyle.normal.textColor = Color.red;
                        break;
                    case LogType.Warning:
                        labelStyle.normal.textColor = Color.yellow;
                        break;
                    default:
                        labelStyle.normal.textColor = Color.white;
                        break;
                }

                // Only exceptions show their stack trace; errors are also red but show the message
                // alone.
                if (entry.type == LogType.Exception)
                {
                    GUILayout.Label(entry.message + " || " + entry.stackTrace, labelStyle);
                }
                else
                {
                    GUILayout.Label(entry.message, labelStyle);
                }

                
            }
            // The same style is reused for the buttons below, so the last entry's colour is reset
            // first.
            labelStyle.normal.textColor = Color.white;
            GUILayout.EndScrollView();
            verticalScrollbarStyle.fixedWidth = 0;
            verticalThumbStyle.fixedWidth = 0;
            horizontalScrollbarStyle.fixedHeight = 0;
            horizontalThumbStyle.fixedHeight = 0;



            GUILayout.BeginHorizontal();

            if (GUILayout.Button(clearLabel, labelStyle, GUILayout.Height(40f*_scaleSize)))
            {
                entries.Clear();
            }
            collapse = GUILayout.Toggle(collapse, collapseLabel, labelStyle);
            scrollToBottom = GUILayout.Toggle(scrollToBottom, scrollToBottomLabel, labelStyle);
            GUILayout.EndHorizontal();

            // Only the top 200 pixels of the window act as a drag handle.
            GUI.DragWindow(new Rect(0, 0, 10000, 200));
        }

        void HandleLog(string message, string stackTrace, LogType type)
        {
            
            ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type);
            // Entries accumulate with no cap until Clear is pressed, whether or not the console is
            // shown.
            entries.Add(entry);
        }

        
    }

}
