/*
 * Plays a timed novel script of images, dialogue lines, sounds and commands, parsed from JSON
 * taken from the attached TextAsset or downloaded from a URL. Loading creates the media objects
 * under their origin transforms, parses each command into an Event, sorts the events by timestamp
 * and queues them, with markers also copied to a second queue. Each frame, Update advances
 * currentTime, moves due events into activeQueue, completes the ones whose time is up, drops the
 * inactive ones and fires NovelEnd when both queues are empty. ShakeEvent sets the shaking flag,
 * which makes skip, log and button actions return early and keeps active from becoming false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using FullSerializer;
using static Event;
using System;


public class DigitalNovelPlayer : MonoBehaviour
{
    /// <summary>
    /// Awake sets this. A second player that wakes later destroys its own GameObject.
    /// </summary>
    public static DigitalNovelPlayer Instance { get; protected set; }
    /// <summary>
    /// Upper bound on the per-frame step. A 16 ms frame passes unchanged, while a 0.1 s hitch
    /// advances the script clock by only 0.033 s.
    /// </summary>
    public static float DEFAULT_TIME = 0.033f;

    private float currentTime;
    public float CurrentTime
    {
        get
        {
            return currentTime;
        }
    }

    public NovelImage imagePrefab;
    public NovelImage[] images;
    public Transform imageOrigin;

    public NovelDialogue dialoguePrefab;
    public NovelDialogue[] dialogues;
    public NovelAudio audioClipPrefab;
    public NovelAudio[] soundClips;
    public Transform dialogueOrigin;

    /// <summary>
    /// Holds pending events in timestamp order. activeQueue holds started events until their active
    /// flag goes false, and markers is used only by SkipToNextMarker.
    /// </summary>
    public Queue<Event> eventQueue = new Queue<Event>();
    public List<Event> activeQueue = new List<Event>();
    public Queue<MarkerEvent> markers = new Queue<MarkerEvent>();
    public UnityEvent NovelEnd = new UnityEvent();

    public BackgroundInterface background;
    public NovelInterface restorePanel;
    public NovelInterface logPopup;
    public NovelLog logOrigin;
    public UnityEngine.UI.Text nameplate;
    public ShakeBox[] shakeBoxes;
    /// <summary>
    /// ToggleLog saves active here when the log opens and restores it when the log closes.
    /// </summary>
    private bool activeBeforeLog = false;

    public TextAsset source { get; set; }
    public bool local = true;
    private bool _active;
    /// <summary>
    /// The setter ORs in shaking. For example, DlgFullyShown assigning false during a shake still
    /// leaves active true, so the clock keeps running.
    /// </summary>
    public bool active
    {
        get { return _active; }
        set
        {
            _active = value | shaking;
            Debug.Log("ACTIVE: " + _active);
        }
    }
    private bool isClose;
    private bool logOpen;
    private bool buttonsIn;
    private bool loaded = false;
    public UnityEvent OnLoad;

    public GameObject skip_text;
    public UnityEngine.UI.Text timestamp;
    public UnityEngine.UI.InputField URLInputField;
    string lastURLKey = "lastURL";
    private bool shaking = false;
    public UnityEngine.UI.Text ErrorText;
    public UnityEngine.UI.Button LogButton;
    private bool logBsy = false;

    /// <summary>
    /// An event starts only once currentTime is at least this far past its timestamp.
    /// </summary>
    float delay = 0.1f;

    public bool fastforwarding
    {
        get { return _ff; }
        protected set
        {
            if (_ff != value)
            {
                Debug.Log("FF: " + value);
            }
            _ff = value;
        }
    }
    private bool _ff = false;

    //The following section handles audio
    public ReplayNovelAudio replayButton;

    public NovelAudio CurrentDialogueAudio
    {
        get
        {
            return _CurrentDialogueAudio;
        }
        // Besides storing the clip, the setter hands it to the replay button. The button is
        // enabled only for a non-null clip.
        set
        {
            _CurrentDialogueAudio = value;

            replayButton.sound = _CurrentDialogueAudio;

            if (replayButton.sound == null)
            {
                replayButton.ButtonEnable(false);
            }
            else
            {
                replayButton.ButtonEnable(true);
            }
        }
    }
    private NovelAudio _CurrentDialogueAudio;

    /// <summary>
    /// Called from OnDisable. It destroys every image, dialogue and sound object that a load
    /// created, then unloads unused assets.
    /// </summary>
    private void DestroyObj()
    {
        if (images != null)
        {
            for (int i = 0; i < images.Length; i++)
            {
                Destroy(images[i].gameObject);
            }
        }

        if (dialogues != null)
        {
            for (int i = 0; i < dialogues.Length; i++)
            {
                Destroy(dialogues[i].gameObject);
            }
        }

        if (soundClips != null)
        {
            for (int i = 0; i < soundClips.Length; i++)
            {
                Destroy(soundClips[i].gameObject);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        OnLoad.AddListener(() => { Debug.Log("DigitalNovelPlayer loaded."); });

        if (URLInputField != null)
        {
            // Restores the URL that LoadRemote last saved to PlayerPrefs.
            string url = PlayerPrefs.GetString(lastURLKey);
            if (url != null)
                URLInputField.text = url;
        }

        shaking = false;
        // shaking becomes true at the shake warning, before the shake itself starts, and false at
        // its end.
        ShakeEvent.ShakeWarning.AddListener(t => { shaking = true; });
        ShakeEvent.ShakeEnd.AddListener(t => { shaking = false; });

        logBsy = false;
    }


    // Use this for initialization
    void Start()
    {
        // Local mode loads synchronously and starts the clock here. Otherwise nothing plays until
        // Load(path) finishes.
        if (local)
        {
            Load();
            active = true;
        }

        Audio.SystemBgmAudioHandler.Instance.StopBgm();
    }

    /// <summary>
    /// Pauses the clock once a dialogue line is fully shown and shows the skip hint. DlgCompleted
    /// resumes the clock and clears the replay audio.
    /// </summary>
    public void DlgFullyShown()
    {
        active = false;
        skip_text.SetActive(true);
    }

    public void DlgCompleted()
    {
        active = true;
        skip_text.SetActive(false);

        CurrentDialogueAudio = null;
    }

    /// <summary>
    /// Works in two stages: the first call only marks each active dialogue as skipped, and a later
    /// call completes already-skipped ones with duration 0. Casting a non-dialogue event throws
    /// InvalidCastException, which is caught so those events are passed over.
    /// </summary>
    public void Skip()
    {
        if (shaking)
        {
            return;
        }
        Debug.Log("Skip");

        bool skipped = false;
        foreach (Event item in activeQueue)
        {
            try
            {
                ShowDlgEvent dlgItem = (ShowDlgEvent)item;
                if (dlgItem != null)
                {
                    if (dlgItem.skipped)
                    {
                        skipped = true;
                        dlgItem.duration = 0;
                        dlgItem.Complete();
                        Debug.Log("Complete!!");
                    }
                    else
                    {
                        dlgItem.skipped = true;
                    }
                }
            }
            catch (InvalidCastException)
            { }
        }
        // Puts the clock 0.1 s before the next pending event. With the 0.1 s delay in Update, an
        // event at 5.0 therefore starts once the clock reaches 5.1.
        if (skipped && eventQueue.Count > 0)
            currentTime = eventQueue.Peek().timestamp - 0.1f;
        Debug.Log("skipped");
    }

    /// <summary>
    /// Drops markers that lie behind currentTime and jumps to the first one that does not. That
    /// marker is dequeued too, so the next call targets the following one. An empty queue makes
    /// Dequeue throw, and the catch reports that there is nothing to skip to.
    /// </summary>
    public void SkipToNextMarker()
    {
        if (shaking)
        {
            return;
        }
        try
        {
            MarkerEvent marker;
            do
            {
                marker = markers.Dequeue();
            } while (marker.timestamp < currentTime);

            SkipToTime(marker.timestamp);
        }
        catch (Exception)
        {
            Debug.LogWarning("No marker to skip to.");
        }
    }

    /// <summary>
    /// Starts every pending event earlier than time, with skip set and one zero-delta update, then
    /// completes every active event earlier than time. A marker target stays in eventQueue, since
    /// its own timestamp is not below time, so the loop stops on it.
    /// </summary>
    private void SkipToTime(float time)
    {

        Debug.Log("Skipping to time " + time);
        active = true;

        while (eventQueue.Peek().timestamp < time)
        {
            Event eventItem = eventQueue.Dequeue();
            eventItem.active = true;
            eventItem.skip = true;
            eventItem.Update(0);
            activeQueue.Add(eventItem);
        }
        foreach (Event activeEvent in activeQueue)
        {
            if (activeEvent.timestamp < time)
            {
                activeEvent.Complete();
            }
        }
        currentTime = time;
    }

    /// <summary>
    /// 現在再生中のアニメーションを無視して早送りを開始する
    /// </summary>
    /// <param name="coef"></param>
    public void FastForward(float coef)
    {
        // Changes the global Time.timeScale, so all scaled time speeds up, not just this player.
        // OnDisable puts it back to 1.
        Time.timeScale = coef;
        active = true;
        fastforwarding = (coef != 1);
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
        DestroyObj();
    }

    //---------------------- Loading methods ------------------------ //
    public void Load()
    {
        // Expects the top-level keys imgs, dlgs, snds and cmds. It sets loaded directly without
        // waiting for any asset OnLoad callbacks.
        Dictionary<string, fsData> data = fsJsonParser.Parse(source.text).AsDictionary;
        images = LoadImages(data["imgs"].AsList);
        dialogues = LoadDialogues(data["dlgs"].AsList);
        soundClips = LoadSounds(data["snds"].AsList);
        LoadCommands(data["cmds"].AsList, images, dialogues, soundClips);

        background.FirtMove();

        loaded = true;
    }


    public void Load(string path)
    {
        StartCoroutine(LoadRemote(path));
    }

    /// <summary>
    /// Update does nothing until loaded becomes true. Here that happens only after every image,
    /// dialogue and sound has reported through its counter below.
    /// </summary>
    IEnumerator LoadRemote(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        string data = www.text;
        Debug.Log(path);
        Debug.Log(data);

        PlayerPrefs.SetString(lastURLKey, path);

        try
        {
            Dictionary<string, fsData> parsed = fsJsonParser.Parse(data).AsDictionary;

            List<fsData> imgsData = parsed["imgs"].AsList;
            int imgsReady = 0;
            List<fsData> dlgsData = parsed["dlgs"].AsList;
            int dlgsReady = 0;
            List<fsData> sndsData = parsed["snds"].AsList;
            int sndsReady = 0;

            // Compares each counter with its list length. With 2 images, 3 dialogues and 1 sound,
            // dialogues reach 3 during LoadDialogues, and OnLoad fires when the second image
            // callback and the sound callback have both arrived.
            Action CheckAllSrcIsLoaded = () =>
            {
                Debug.Log(imgsReady + " " + imgsData.Count + " " + dlgsReady + " " + dlgsData.Count + " " + sndsReady + " " + sndsData.Count);
                if (imgsReady == imgsData.Count
                    && dlgsReady == dlgsData.Count
                    && sndsReady == sndsData.Count)
                {
                    OnLoad.Invoke();
                    loaded = true;
                }
            };
            UnityAction OnImgLoad = () =>
            {
                imgsReady++;
                CheckAllSrcIsLoaded();
            };
            UnityAction OnDlgLoad = () =>
            {
                dlgsReady++;
                CheckAllSrcIsLoaded();
            };
            UnityAction OnSndLoad = () =>
            {
                sndsReady++;
                CheckAllSrcIsLoaded();
            };

            images = LoadImages(imgsData, OnImgLoad);
            dialogues = LoadDialogues(dlgsData, OnDlgLoad);
            soundClips = LoadSounds(sndsData, OnSndLoad);
            LoadCommands(parsed["cmds"].AsList, images, dialogues, soundClips);
            nameplate.text = string.Empty;
        }
        catch (Exception e)
        {
            string msg = e.ToString();
            string uriMsg = e.ToString();
            Debug.LogError(uriMsg);
            ErrorText.text += msg;
        }
    }

    /// <summary>
    /// The array keeps JSON order. Each new object is moved to first sibling, so later entries end
    /// up earlier in the hierarchy.
    /// </summary>
    private NovelAudio[] LoadSounds(List<fsData> sndsData, UnityAction OnSndLoad = null)
    {
        List<NovelAudio> snds = new List<NovelAudio>();
        foreach (fsData data in sndsData)
        {
            NovelAudio snd = Utils.Clone<NovelAudio>(audioClipPrefab, dialogueOrigin.transform, false, false);
            snd.local = local;
            snd.Init(data.AsString);
            snd.transform.SetAsFirstSibling();
            snds.Add(snd);
            if (OnSndLoad != null)
            {
                snd.OnLoad.AddListener(OnSndLoad);
            }
        }
        return snds.ToArray();
    }

    private NovelImage[] LoadImages(List<fsData> imgsData, UnityAction OnImgLoad = null)
    {
        List<NovelImage> imgs = new List<NovelImage>();
        foreach (fsData data in imgsData)
        {
            NovelImage img = Utils.Clone<NovelImage>(imagePrefab, imageOrigin.transform, false, false);
            img.local = local;
            img.Init(data.AsString);
            // Images start transparent.
            img.GetComponent<Image>().color = Color.clear;
            img.transform.SetAsFirstSibling();
            imgs.Add(img);
            if (OnImgLoad != null)
            {
                img.OnLoad.AddListener(OnImgLoad);
            }
        }
        return imgs.ToArray();
    }

    private NovelDialogue[] LoadDialogues(List<fsData> dlgsData, UnityAction OnDlgLoad = null)
    {
        List<NovelDialogue> dlgs = new List<NovelDialogue>();
        foreach (fsData data in dlgsData)
        {
            Dictionary<string, fsData> raw = data.AsDictionary;
            NovelDialogue dlg = Utils.Clone<NovelDialogue>(dialoguePrefab, dialogueOrigin.transform, false, false);
            dlg.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
            dlg.GetComponent<UnityEngine.UI.Text>().color = Color.clear;
            // Stays -1 when the dialogue has no "sound" entry or it cannot be read as an integer,
            // because the exception is swallowed.
            int sound = -1;
            try
            {
                sound = (int)raw["sound"].AsInt64;
            }
            catch (Exception)
            { }

            dlg.Init(raw["speaker"].AsString, raw["text"].AsString, sound);
            dlg.transform.SetAsFirstSibling();
            dlgs.Add(dlg);
            if (OnDlgLoad != null)
            {
                // Dialogues need no asynchronous load, so each one reports ready immediately.
                OnDlgLoad();
            }
        }
        return dlgs.ToArray();
    }

    /// <summary>
    /// Parses every command, orders the events by timestamp and queues them. MarkerEvents go into
    /// both markers and eventQueue, so they still play in sequence.
    /// </summary>
    private void LoadCommands(List<fsData> commands, NovelImage[] images, NovelDialogue[] dialogues, NovelAudio[] sounds)
    {
        List<Event> sortedEvents = new List<Event>();
        foreach (fsData o in commands)
        {
            sortedEvents.Add(Event.Parse(o, images, dialogues, soundClips, shakeBoxes, this, nameplate));
        }

        sortedEvents.Sort((Event e1, Event e2) => e1.timestamp.CompareTo(e2.timestamp));
        foreach (Event item in sortedEvents)
        {
            if (item.GetType() == typeof(MarkerEvent))
            {
                markers.Enqueue((MarkerEvent)item);
            }
            eventQueue.Enqueue(item);
        }
    }

    //---------------------- Update method ---------------------------- //

    void Update()
    {
        // Also stops all processing after NovelEnd, since the end check below resets loaded.
        if (!loaded)
            return;
        float delta = Mathf.Min(Time.deltaTime, DEFAULT_TIME);

        // Re-enables the log button and clears the debounce whenever the log popup is inactive.
        if (!logPopup.gameObject.activeSelf)
        {
            LogButton.interactable = true;
            logBsy = false;
        }

        // The clock runs while active. It also runs when inactive but nothing is playing, so it
        // stands still only while something active is waiting.
        if (active && loaded)
            currentTime += delta;
        if (!active && activeQueue.Count == 0)
            currentTime += delta;
        timestamp.text = currentTime.ToString();

        // Any ShowDlgEvent in activeQueue sets this, because only that cast succeeds. While a
        // dialogue is active, no new events start.
        bool dlg = false;
        foreach (Event item in activeQueue)
        {
            try
            {
                ShowDlgEvent dlgItem = (ShowDlgEvent)item;
                dlg = true;
            }
            catch (Exception)
            { }
        }

        if (eventQueue.Count > 0 && !dlg)
        {
            // Starts every due event and snaps currentTime back to the last started timestamp.
            // With the clock at 3.25 and events at 3.0 and 3.1, both start because 3.15 ≥ 3.1, and
            // the clock becomes 3.1.
            float shiftedCurrentTime = currentTime;
            do
            {
                Event next = eventQueue.Peek();
                if (shiftedCurrentTime - delay >= next.timestamp)
                {
                    next = eventQueue.Dequeue();
                    next.active = true;
                    activeQueue.Add(next);
                    currentTime = next.timestamp;
                }
                else
                {
                    break;
                }
            } while (eventQueue.Count > 0);
        }

        foreach (Event item in activeQueue)
        {
            // Only events with a positive duration are completed here. Others stay until their own
            // code clears active.
            if (item.duration > 0 && item.timestamp + item.duration <= currentTime)
            {
                item.Complete();
            }
        }

        activeQueue.RemoveAll(item => !item.active);

        // Resetting loaded makes NovelEnd fire only once.
        if (loaded && activeQueue.Count == 0 && eventQueue.Count == 0)
        {
            loaded = false;
            NovelEnd.Invoke();
        }

        foreach (Event item in activeQueue)
        {
            item.Update(delta);
        }
    }

    // Method on() / off()
    public void OnCloseButton()
    {
        // isClose makes repeated close presses do nothing. OnNormalTap reopens the buttons only
        // after a close.
        if (isClose)
        {
            return;
        }

        isClose = true;
        Buttons(false);
    }

    public void OnNormalTap()
    {
        if (isClose)
        {
            isClose = false;
            Buttons(true);
        }
    }


    /// <summary>
    /// Activates the restore panel, then slides the background in or out. MoveRestorePanel shows
    /// the restore panel only when the buttons are out and the log is closed.
    /// </summary>
    public void Buttons(bool movein)
    {
        if (shaking)
        {
            return;
        }

        restorePanel.gameObject.SetActive(true);

        buttonsIn = movein;

        if (movein)
        {
            background.MoveIn();
        }
        else
        {
            background.MoveOut();
        }

        MoveRestorePanel();
    }


    public void ToggleLog()
    {
        if (shaking)
        {
            return;
        }

        // Debounce: calls within 0.5 s are ignored, and Update also clears the flag once the popup
        // is inactive.
        if (logBsy)
        {
            return;
        }
        logBsy = true;
        Utils.DelayedAction(() => { logBsy = false; }, 0.5f);

        logOpen = !logOpen;
        logPopup.gameObject.SetActive(true);
        if (logOpen)
        {
            // Opening the log pauses the clock and scrolls to the bottom, since a normalized
            // position of 0 is the end. Closing it restores the saved active value.
            activeBeforeLog = active;
            active = false;
            LogButton.interactable = false;
            logPopup.MoveIn();
            logOrigin.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 0;
        }
        else
        {
            active = activeBeforeLog;
            logPopup.MoveOut();
        }

        MoveRestorePanel();
    }

    private void MoveRestorePanel()
    {
        if (buttonsIn || logOpen)
        {
            restorePanel.MoveOut();
        }
        else
        {
            restorePanel.MoveIn();
        }
    }
}
