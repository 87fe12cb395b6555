/*
 * Tracks keyboard state for every KeyCode by polling Unity's Input each frame and storing one
 * KeyEvent per key in an array indexed by the numeric enum value. Each Update first clears the
 * per-frame down and up flags while keeping the held flag, then polls every key. Changes go
 * through KeyDown and KeyUp, which update bounded down and up histories and raise the subscriber
 * events. Queries read that array, and GetKeyMatch compares a wanted key sequence against the tail
 * of the down history. Awake must run before OnEnable, because the array is sized from the largest
 * key code that Awake finds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace CustomInput
{
    /// <summary>
    /// Simple KeyInput handler.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Cached singleton reference, set by OnEnable or found lazily by the Instance getter.
        /// </summary>
        private static InputManager instance = null;

        public static InputManager Instance
        {
            // Returns the cached instance and falls back to a scene search when none has been
            // enabled yet; this can still yield null when no InputManager exists in the scene.
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<InputManager>();
                }
                return instance;
            }
        }

        private void InitSington()
        {
            instance = this;
        }

        /// <summary>
        /// Per-key state: pressing is the held flag that persists across frames, while type records
        /// only what happened to the key in the current frame.
        /// </summary>
        public struct KeyEvent
        {
            public KeyCode key;

            public bool pressing;

            public InputEventType type;

            public KeyEvent(KeyCode _key, InputEventType _type)
            {
                key = _key;
                type = _type;

                // Pressing is derived from the event type, so a None or KeyUp event always starts
                // as not held; ResetAllKey restores the held flag afterwards.
                if (_type == InputEventType.KeyDown)
                {
                    pressing = true;
                }
                else
                {
                    pressing = false;
                }
            }

            public KeyEvent Clone()
            {
                return new KeyEvent
                {
                    key = this.key,
                    pressing = this.pressing,
                    type = this.type
                };
            }

            public override string ToString()
            {
                return string.Format(
                    "[KeyEvent" +
                    " key=\"" + this.key.ToString() + "\"" +
                    " type=\"" + this.type + "\"" +
                    " ]");
            }
        }

        public enum InputEventType
        {
            None = 0,
            KeyDown = 1,
            KeyUp = 2,
        }

        /// <summary>
        /// Upper bound on each history list; once a list grows past it, the oldest entries are
        /// dropped.
        /// </summary>
        public int keyHistoryNumber = 10;

        /// <summary>
        /// Both histories keep accepted transitions oldest first, and DispatchOneKey reads
        /// dispatchList from the front, one event per call.
        /// </summary>
        private List<KeyEvent> keyHistoryListUp;
        private List<KeyEvent> keyHistoryListDown;
        private List<KeyEvent> dispatchList;

        /// <summary>
        /// keyCodes holds every KeyCode value, and keyEventList is indexed directly by the numeric
        /// key code, so it needs maxKeyCodeValue + 1 slots.
        /// </summary>
        private int maxKeyCodeValue;
        private KeyCode[] keyCodes;
        private KeyEvent[] keyEventList;

        public delegate void KeyPressHandler(KeyCode key);

        public event KeyPressHandler KeyUpEventHandler;
        public event KeyPressHandler KeyDownEventHandler;

        /// <summary>
        /// Sequences already matched this frame; ResetAllKey empties it at the start of every
        /// Update.
        /// </summary>
        private List<string> mCurrMatchList = new List<string>();

        void Awake()
        {
            // KeyCode values are not contiguous, so the largest value, not the count, decides the
            // array size used in OnEnable.
            keyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
            for (int i = 0; i < keyCodes.Length; i++)
            {
                maxKeyCodeValue = System.Math.Max(maxKeyCodeValue, (int)keyCodes[i]);
            }
        }

        public void OnEnable()
        {
            // Enabling makes this component the singleton and replaces any instance found earlier.
            InitSington();

            // The array is rebuilt here, so re-enabling drops all held state and every key starts
            // not held with no event.
            keyEventList = new KeyEvent[maxKeyCodeValue + 1];

            KeyCode[] values = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
            for (int i = 0; i < values.Length; i++)
            {
                KeyEvent evt = new KeyEvent(values[i], InputEventType.None);
                try
                {
                    keyEventList[(int)values[i]] = evt;
                }
                catch (Exception)
                {
                }
            }

            keyHistoryListUp = new List<KeyEvent>();
            keyHistoryListDown = new List<KeyEvent>();
            dispatchList = new List<KeyEvent>();
        }

        public void OnDisable()
        {
            // Every subscriber is removed on disable, so listeners must subscribe again after the
            // component is re-enabled.
            if (KeyUpEventHandler != null)
            {
                Delegate[] delegateList = KeyUpEventHandler.GetInvocationList();
                foreach (KeyPressHandler handler in delegateList)
                {
                    KeyUpEventHandler -= handler;
                }
            }

            if (KeyDownEventHandler != null)
            {
                Delegate[] delegateList = KeyDownEventHandler.GetInvocationList();
                foreach (KeyPressHandler handler in delegateList)
                {
                    KeyDownEventHandler -= handler;
                }
            }
            // The histories are emptied, but held state stays until OnEnable rebuilds the array.
            keyHistoryListUp.Clear();
            keyHistoryListDown.Clear();
        }

        private void Update()
        {
            // Order matters: the per-frame flags are cleared before polling, so GetKeyDown and
            // GetKeyUp report only this frame's transitions; in the other order they would be
            // wiped right after being set.
            ResetAllKey();

            InheritSystemKeyHandler();
        }

        /// <summary>
        /// Uses immediate-mode GUILayout, so it must be called from an OnGUI method; it shows held
        /// keys, then both histories oldest first, then the dispatch queue size.
        /// </summary>
        public void HandleDebugGUI()
        {
            GUILayout.BeginHorizontal(GUILayout.Height(30f));
            GUILayout.Label("Current Key : ", GUILayout.Width(200f));
            KeyCode[] keyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
            for (int i = 0; i < keyCodes.Length; i++)
            {
                if (GetKeyPress(keyCodes[i]))
                {
                    GUILayout.Box(keyCodes[i].ToString(), GUILayout.ExpandWidth(false));
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUILayout.Height(30f));
            GUILayout.Label("Key history-[Down] : ", GUILayout.Width(200f));
            for (int i = 0; i < keyHistoryListDown.Count; i++)
            {
                GUILayout.Box(keyHistoryListDown[i].key.ToString(), GUILayout.ExpandWidth(false));
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUILayout.Height(30f));
            GUILayout.Label("Key history-[Up] : ", GUILayout.Width(200f));
            for (int i = 0; i < keyHistoryListUp.Count; i++)
            {
                GUILayout.Box(keyHistoryListUp[i].key.ToString(), GUILayout.ExpandWidth(false));
            }
            GUILayout.EndHorizontal();
            GUILayout.Label("DispatchList number : " + dispatchList.Count);
        }

        /// <summary>
        /// A press is accepted only when the key is not already held, so repeated calls while held
        /// add no history and raise no second event, and KeyCode.None is ignored. Because the
        /// method is public, other code can inject presses along the same path that polling uses.
        /// </summary>
        public void KeyDown(KeyCode key)
        {
            if (key == KeyCode.None ||
                keyEventList == null ||
                keyEventList.Length <= (int)key)
            {
                return;
            }
            if (!keyEventList[(int)key].pressing)
            {
                keyEventList[(int)key] = new KeyEvent(key, InputEventType.KeyDown);
                UpdateKeyHistory(keyEventList[(int)key]);
                if (KeyDownEventHandler != null)
                {
                    KeyDownEventHandler(key);
                }
            }
        }

        /// <summary>
        /// Mirrors KeyDown: a release is accepted only while the key is held, so a release without
        /// a matching press is ignored.
        /// </summary>
        public void KeyUp(KeyCode key)
        {
            if (key == KeyCode.None ||
                keyEventList == null ||
                keyEventList.Length <= (int)key)
            {
                return;
            }
            if (keyEventList[(int)key].pressing)
            {
                keyEventList[(int)key] = new KeyEvent(key, InputEventType.KeyUp);
                UpdateKeyHistory(keyEventList[(int)key]);
                if (KeyUpEventHandler != null)
                {
                    KeyUpEventHandler(key);
                }
            }
        }

        /// <summary>
        /// Held state, true every frame from press to release; there is no range check, so OnEnable
        /// must have built the array.
        /// </summary>
        public bool GetKeyPress(KeyCode key)
        {
            return keyEventList[(int)key].pressing;
        }

        /// <summary>
        /// True only in the frame the press was accepted, because ResetAllKey sets type back to
        /// None at the start of the next Update.
        /// </summary>
        public bool GetKeyDown(KeyCode key)
        {
            return (keyEventList[(int)key].type == InputEventType.KeyDown) ? true : false;
        }

        public bool GetKeyUp(KeyCode key)
        {
            return (keyEventList[(int)key].type == InputEventType.KeyUp) ? true : false;
        }

        /// <summary>
        /// Returns the key names of the down history, oldest first; for example, pressing A then B
        /// gives ["A", "B"].
        /// </summary>
        public List<string> GetKeyDownHistory()
        {
            try
            {
                return keyHistoryListDown.ConvertAll<string>(delegate (KeyEvent input) { return input.key.ToString(); });
            }
            catch (Exception e)
            {
                Debug.LogError("Exception Caught at GetKeyDownHistory()\n" + e);
                return null;
            }

        }

        public List<string> GetKeyUpHistory()
        {
            return keyHistoryListUp.ConvertAll<string>(delegate (KeyEvent input) { return input.key.ToString(); });
        }

        /// <summary>
        /// Converts the codes to their enum names, so Alpha1 followed by Alpha2 becomes
        /// "Alpha1,Alpha2" before matching.
        /// </summary>
        public bool GetKeyMatch(KeyCode[] _input)
        {
            string[] keyNames = new string[_input.Length];
            for (int i = 0; i < _input.Length; i++)
            {
                keyNames[i] = _input[i].ToString();
            }
            return GetKeyMatch(keyNames);
        }

        /// <summary>
        /// Joins the names with commas and compares them, ignoring case, against the end of the
        /// joined down history at a name boundary. For example, history A, B, C gives "a,b,c", and
        /// input B, C gives "b,c", which matches. A match is remembered for the rest of the frame
        /// and clears the down history, so
        /// later calls with the same sequence that frame still return true, but the keys must be
        /// pressed again to match in a later frame.
        /// </summary>
        public bool GetKeyMatch(string[] _input)
        {
            string code = string.Join(",", _input).ToLower();
            if (mCurrMatchList.Exists((obj) => { return obj.ToLower().Equals(code); }))
            {
                return true;
            }
            else
            {
                string current = string.Join(",", GetKeyDownHistory().ToArray()).ToLower();
                // An empty request or an empty history never matches.
                if (code.Length <= 0 || current.Length <= 0)
                {
                    return false;
                }
                bool match = (("," + current).EndsWith("," + code));
                if (match)
                {
                    mCurrMatchList.Add(code);
                    keyHistoryListDown.Clear();
                }
                return match;
            }
        }

        private void InheritSystemKeyHandler()
        {
            // A key pressed and released within one frame runs KeyDown and then KeyUp, which
            // leaves type as KeyUp for that frame.
            for (int i = 0; i < keyCodes.Length; i++)
            {
                if (Input.GetKeyDown(keyCodes[i]))
                {
                    KeyDown(keyCodes[i]);
                }
                if (Input.GetKeyUp(keyCodes[i]))
                {
                    KeyUp(keyCodes[i]);
                }
            }
        }

        /// <summary>
        /// Appends the event to the list for its type and trims from the front. For example, with
        /// keyHistoryNumber 10, an 11th press makes Count 11, so the single oldest entry is
        /// removed.
        /// </summary>
        private void UpdateKeyHistory(KeyEvent keyEvt)
        {
            if (keyEvt.type == InputEventType.KeyDown)
            {
                keyHistoryListDown.Add(keyEvt);

                if (keyHistoryListDown.Count - keyHistoryNumber > 0)
                {
                    keyHistoryListDown.RemoveRange(
                        0,
                        keyHistoryListDown.Count - keyHistoryNumber);
                }
            }
            else if (keyEvt.type == InputEventType.KeyUp)
            {
                keyHistoryListUp.Add(keyEvt);

                if (keyHistoryListUp.Count - keyHistoryNumber > 0)
                {
                    keyHistoryListUp.RemoveRange(
                        0,
                        keyHistoryListUp.Count - keyHistoryNumber);
                }

            }
        }

        private void ResetAllKey()
        {
            mCurrMatchList.Clear();
            for (int i = 0; i < keyCodes.Length; i++)
            {
                int name = (int)keyCodes[i];
                // The held flag is saved first because the None constructor sets it to false.
                bool pressing = keyEventList[name].pressing;
                keyEventList[name] = new KeyEvent(keyCodes[i], InputEventType.None);
                keyEventList[name].pressing = pressing;
            }
        }

        /// <summary>
        /// Applies the oldest queued event the way KeyDown or KeyUp would, but without their
        /// held-state checks; an event of type None is logged and still removed.
        /// </summary>
        private void DispatchOneKey()
        {
            if (dispatchList.Count > 0)
            {
                KeyEvent evt = dispatchList[0];
                if (evt.type == InputEventType.KeyDown)
                {
                    keyEventList[(int)evt.key] = new KeyEvent(evt.key, InputEventType.KeyDown);

                    UpdateKeyHistory(keyEventList[(int)evt.key]);

                    if (KeyDownEventHandler != null)
                    {
                        KeyDownEventHandler(evt.key);
                    }
                }
                else if (evt.type == InputEventType.KeyUp)
                {
                    keyEventList[(int)evt.key] = new KeyEvent(evt.key, InputEventType.KeyUp);

                    UpdateKeyHistory(keyEventList[(int)evt.key]);

                    if (KeyUpEventHandler != null)
                    {
                        KeyUpEventHandler(evt.key);
                    }
                }
                else
                {
                    Debug.LogError("InputManager : " + evt.ToString());
                }
                dispatchList.RemoveAt(0);
            }
        }
    }
}
