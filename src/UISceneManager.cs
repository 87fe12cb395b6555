/*
 * Keeps one manager that owns every child UIScene, a stack of visible scene ids and a history of
 * the scenes left behind. A transition records history, then hooks TransitionImplImpl onto the
 * leaving scene's onBeforeTransitionComplete. Full transitions first show the Connect screen and
 * wait for the target to load. When the hook fires, the target is popped down to, pushed over the
 * stack or swapped in, and OnTransitionEnd is raised. The Back methods read the history, and a
 * checkpoint pauses its recording. A logged exception opens an error popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Diagnostics;


public class UISceneManager : MonoBehaviour {
    [System.Serializable]
    public class TransitionEndEvent : UnityEvent<UIScene> { }
    [System.Serializable]
    public class ScenePushEndEvent : UnityEvent<UIScene> { }

    public UIScene.Id StartingScene;
    public UISceneMaker uiSceneMaker;
    public TransitionEndEvent OnTransitionEnd;
    public ScenePushEndEvent OnScenePushEnd;

    /// <summary>
    /// シーン遷移前の一時停止中かどうか
    /// </summary>
    [HideInInspector]
	private bool scene_load = false;
    /// <summary>
    /// Step in sorting order per stack depth for overlay canvases.
    /// </summary>
    static private int NUM_SUBSCENES = 10;


    /// <summary>
    /// Set by the first OnAwake. Later managers destroy themselves while it is set, and
    /// InstanceNull clears it so another manager can take over.
    /// </summary>
    public static UISceneManager Instance { get; protected set; }

    /// <summary>
    /// Ids of the shown scenes, with the topmost on top. It is changed only by Push, Pop and Clear.
    /// </summary>
    public Stack<UIScene.Id> currentScenes { get; protected set; }
    /// <summary>
    /// Filled once in OnStart, holding one scene for each id that has a child scene.
    /// </summary>
    private Dictionary<UIScene.Id, UIScene> scenes = new Dictionary<UIScene.Id, UIScene>();
    /// <summary>
    /// Each entry pairs the scene that was left with the data passed to the transition that left
    /// it. Back reuses that data unless other data is given.
    /// </summary>
    private Stack<HistoryElement> history = new Stack<HistoryElement>();
    /// <summary>
    /// While set, forward moves stop adding history and back moves stop popping it. The only
    /// exception is the first forward move after SetCheckpoint.
    /// </summary>
    private UIScene checkpoint;
    /// <summary>
    /// True from SetCheckpoint until the next forward transition, which still records its entry.
    /// </summary>
    private bool checkpointJustSet = false;
    /// <summary>
    /// Only the latest hook is kept, and TransitionImplImpl removes exactly this delegate.
    /// </summary>
    private UnityAction transitionCallback;
    /// <summary>
    /// One-shot switch set by the Back overloads. TransitionImpl reads it and then resets it to
    /// true.
    /// </summary>
    private bool isPushHistory_ = true;

    // デバッグ情報確認用フィールド
    private string errCondition = string.Empty;
    /// <summary>
    /// Saved by onHandleLog and written out together by onExceptionWrite.
    /// </summary>
    private string stackTraceStr = string.Empty;
    private string systemStackTraceStr = string.Empty;


    [HideInInspector]
    public UnityEvent OnBeforeTransition;


    /// <summary>
    /// Start reads started on Instance, so only the singleton's first Start runs OnStart.
    /// </summary>
    private bool started = false;
    private bool is_awake = false;
    private bool is_start = false;

    private class HistoryElement
    {
        public HistoryElement(UIScene scene, IModel data)
        {
            this.scene = scene;
            this.data = data;
        }

        public UIScene scene;
        public IModel data;
    }

    private void Awake()
    {
        OnAwake();
    }

	public void InstanceNull()
	{
		Instance = null;
	}

    public void OnAwake()
    {
        // Repeat calls do nothing. A second manager destroys its own GameObject before it
        // subscribes to the log.
        if(is_awake)
        {
            return;
        }

        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        currentScenes = new Stack<UIScene.Id>();
        is_awake = true;

        // Any logged exception now reaches onHandleLog.
        Application.logMessageReceived += onHandleLog;
    }

    // The manager of a scene that is loaded again leaves the log to the new scene's manager.
    private void OnDestroy()
    {
        Application.logMessageReceived -= onHandleLog;
    }

    //-------------------------------------------------------------------
    public SafeEventSystem oneSystem;
    /// <summary>
    /// Set to the target id both when a transition starts and when it completes.
    /// </summary>
    public UIScene.Id NowScene = UIScene.Id.Task;

    UnityEngine.GameObject TopBar = null;
    UnityEngine.GameObject NavBar = null;

    /// <summary>
    /// Set by onHandleLog when an exception is logged. Nothing here resets it.
    /// </summary>
    public bool isErrorBack = false;// エラー判定

    /// <summary>
    /// ナビゲーションUI Open/Close
    /// </summary>
    public void NavigationUI( bool show )
    {
        // Looks up the bars once by their child names and caches them. If either bar is missing,
        // nothing is toggled.
        Transform wTrans = null;

        if (TopBar == null )
        {
            try
            {
                wTrans = transform.Find("Top bar");
            }catch(Exception e)
            {

            }
            if( wTrans != null) TopBar = wTrans.gameObject;
        }
        wTrans = null;
        if (NavBar == null)
        {
            try
            {
                wTrans = transform.Find("Navigation bar");
            }
            catch(Exception e)
            {

            }
            if (wTrans != null) NavBar = wTrans.gameObject;
        }

        if (TopBar != null && NavBar != null)
        {
            TopBar.SetActive(show);
            NavBar.SetActive(show);
            if (show)
            {
                // Shown bars are handed to UserStatusManager only if it has none yet.
                if (UserStatusManager.Instance.TopBarView == null) UserStatusManager.Instance.TopBarView = TopBar.GetComponent<TopBarView>();
                if (UserStatusManager.Instance.NavBarView == null) UserStatusManager.Instance.NavBarView = NavBar.GetComponent<NavigationBarView>();
            }
        }
        else UnityEngine.Debug.LogError("～TopBar or NavBar is NULL～");
    }

	/// <summary>
	/// ナビゲーションUI Open/Close状態確認
	/// </summary>
	public bool IsActNavigation()
	{
		// False until NavigationUI has cached both bars, and false again while either bar is
		// hidden.
		bool ret = false;

		if (TopBar != null && NavBar != null )
		{
			if( TopBar.activeSelf && NavBar.activeSelf )
				ret = true;
		}
		return ret;
	}

	public void OnStart() {
        if( is_start ){
            return;
        }
		// Passing true includes inactive children, since scenes are kept hidden until pushed.
		List<UIScene> wScene = new List<UIScene>(transform.GetComponentsInChildren<UIScene>(true));
		foreach (UIScene.Id wId in Enum.GetValues(typeof(UIScene.Id)))
		{
			// Find keeps the first scene for each id. Ids without a scene stay out of the map, and
			// lookups for them throw KeyNotFoundException.
			UIScene wData = wScene.Find(data => data.id == wId);
			if (wData != null) {
				scenes.Add(wData.id, wData);
                wData.gameObject.SetActive(false);
			}
		}

        // Load starting scene.
        GetScene(StartingScene).RequestScene(null);
        // The starting scene is requested above and pushed by StartUpRequest once loaded. No
        // history entry is made for it.
        StartCoroutine(StartUpRequest(GetScene(StartingScene)));

        is_start = true;
    }

    private UIScene GetScene(UIScene.Id id)
    {
        return scenes[id];
    }

    /// <summary>
    /// ターゲットロード
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private UIScene GetTarget(UIScene.Id id)
    {
        return scenes[id];
    }

    private void Start() {
        if (!Instance.started) {
            started = true;
            OnStart();
        }
    }

    private void OnEnable()
    {
    }

    private void Pop() {
        // Hides the top scene. The stack must not be empty.
        UIScene scene = GetScene(currentScenes.Pop());
        scene.gameObject.SetActive(false);
    }

    private void Push(UIScene s) {
        s.gameObject.SetActive(true);

        // Overlays get their own Canvas, plus a GraphicRaycaster if the Canvas has to be created,
        // so they draw and take input above the scenes below.
        if (s.Overlay) {
            Canvas c = s.gameObject.GetComponent<Canvas>();
            if (c == null) {
                c = s.gameObject.AddComponent<Canvas>();
                s.gameObject.AddComponent<GraphicRaycaster>();
                UnityEngine.Debug.LogWarning("Could not set sort order on popup. Added.");
            }

            c.overrideSorting = true;
            // The order is raised to at least the depth times NUM_SUBSCENES, and a higher preset
            // order is kept. For example, with two scenes already stacked, a popup gets 20 or
            // more.
            if (c.sortingOrder < currentScenes.Count * NUM_SUBSCENES)
            {
                c.sortingOrder = currentScenes.Count * NUM_SUBSCENES;
            }

        }

        currentScenes.Push(s.id);

        // Listeners run after the id is on the stack.
        OnScenePushEnd.Invoke(s);
    }

    private void Clear() {
        // Hides every stacked scene and empties the stack. A non-overlay target uses this to
        // replace the whole stack.
        foreach (UIScene.Id wScene in currentScenes)
        {
			if( GetTarget(wScene).gameObject.activeInHierarchy ) {
				GetTarget(wScene).gameObject.SetActive(false);
			}
        }
        currentScenes.Clear();
    }

    public void SetCheckpoint() {
        // Uses the current top scene. Peek throws InvalidOperationException on an empty stack.
        checkpoint = GetScene(currentScenes.Peek());

		checkpointJustSet = true;
	}

    public void ClearCheckpoint() {
        checkpoint = null;
        checkpointJustSet = false;

        // Unlike NullCheckpoint, this also drops the newest history entry, if there is one.
        if (history.Count == 0)
        {
            return;
        }

        history.Pop();
    }

    public bool IsOverlay(UIScene.Id id)
    {
        UIScene scene = GetScene(id);
        return scene.Overlay;
    }

    public void NullCheckpoint() {
        checkpoint = null;
        checkpointJustSet = false;
    }

    /// <summary>
    /// ロード開始
    /// </summary>
    public void BeginSend() {
		// Uses the full transition path, so the Loading scene is requested and awaited like any
		// other scene.
		Transition(UIScene.Id.Loading);
	}

    /// <summary>
    /// ロード完了
    /// </summary>
    public void FinishSend() {
        if (GetScene(currentScenes.Peek()).Overlay) {

        }
        // Goes back one step without the leaving scene's BeforeTransition animation.
        Back(false);
        return;
	}

    public void Back(int n, IModel data = null, bool beforeTransition = true, bool LocalTransition = true, bool isPushHistory = true)
    {
        isPushHistory_ = isPushHistory;

        // Destroy n - 1 back history elements.
        for (int i = 0; i < n - 1; i++) {
            history.Pop();
        }

        HistoryElement h = history.Peek();
        IModel d = data == null ? h.data : data;

        TransitionImpl(h.scene.id, d, false, LocalTransition, beforeTransition);
    }


    public void Back(UIScene.Id id, IModel data = null, bool beforeTransition = true, bool LocalTransition = true, bool isPushHistory = true, bool isBack = false)
    {
        isPushHistory_ = isPushHistory;

        // count is one more than the run of newest entries with this id, so that whole run is
        // popped. For example, history A, A, B (newest first) with id A gives count 3, two pops,
        // and B as the target.
        var count = 1;

        foreach(var h_scene in history)
        {
            if(h_scene.scene.id == id)
            {
                count++;
            }
            else
            {
                break;
            }
        }

        // Destroy n - 1 back history elements.
        for (int i = 0; i < count - 1; i++)
        {
            history.Pop();
        }

        HistoryElement h = history.Peek();

        IModel d = data == null ? h.data : data;

        // With isBack true and no checkpoint, TransitionImpl also pops B's entry, and the target's
        // OnBack runs.
        TransitionImpl(h.scene.id, d, isBack, LocalTransition, beforeTransition);
    }
    public void BackLocal(int n, IModel data = null, bool beforeTransition = true)
    {
        // Destroy n - 1 back history elements.
        for (int i = 0; i < n - 1; i++) {
            history.Pop();
        }

        HistoryElement h = history.Peek();
        IModel d = data == null ? h.data : data;

        // Because back is true, TransitionImpl pops the peeked entry itself, so BackLocal(1)
        // removes exactly one entry. The target gets OnBack instead of a reload.
        TransitionImpl(h.scene.id, d, true, true, beforeTransition);
    }

    // overlayOnly, clearStacks and useTween: further names the callers pass; a back step here is the same for each.
    public void Back(bool beforeTransition = true, bool overlayOnly = false, bool clearStacks = false, bool useTween = false) {

        // Returns to the newest entry with its saved data. The entry is consumed, and the target
        // gets OnBack rather than a new Load.
        HistoryElement h = history.Peek();
        TransitionImpl(h.scene.id, h.data, true, false, beforeTransition);
    }

	// useLoading: a name the callers pass; the connect indicator that StartConnect shows stands for the loading screen.
	public void Transition(UIScene.Id id, IModel data = null, bool doBeforeTransition = true, string option = "", bool useLoading = false)
    {
		// UpdateBind is true only while TransitionImpl runs synchronously. A load it hands to a
		// coroutine finishes after the flag is reset.
		if (this.oneSystem != null) this.oneSystem.UpdateBind = true;

        // A full transition: the target is requested and loaded behind the Connect screen.
        TransitionImpl(id, data, false, false, doBeforeTransition, option);

        if (this.oneSystem != null) this.oneSystem.UpdateBind = false;
    }

    // overlayOnly and clearStacks: names the callers pass; a local transition always opens the screen over the current one.
    public void LocalTransition(UIScene.Id id, IModel data = null, bool doBeforeTransition = true, string option = "", bool overlayOnly = false, bool clearStacks = false)
    {
        if (this.oneSystem != null) this.oneSystem.UpdateBind = true;

        // A local transition: the target is loaded at once from data, with no request and no
        // Connect screen.
        TransitionImpl(id, data, false, true, doBeforeTransition, option);

        if (this.oneSystem != null) this.oneSystem.UpdateBind = false;
    }

    private void TransitionImpl(UIScene.Id id, IModel data, bool back, bool isLocalTransition = false, bool doBeforeTransition = true, string option = "") {

        Audio.SimpleAudioPlayer.Instance.ConfigVolume();

        // 現在のシーンURLを記憶しておく為にシーンを登録
        this.NowScene = id;

        UIScene currentScene = (currentScenes.Count == 0)
            ? null : GetScene(currentScenes.Peek());

        // A back move consumes the entry it returns to, unless a checkpoint holds the history.
        if (back && checkpoint == null) {
            history.Pop();
        }

        // A forward move pushes the scene being left, paired with this call's data, if no
        // checkpoint is held or the checkpoint was just set. The just-set flag is spent here.
        if (checkpoint == null || checkpointJustSet) {
            if (!back) {
                if (isPushHistory_)
                {
                    history.Push(new HistoryElement(currentScene, data));
                }
                if (checkpointJustSet) {
					checkpointJustSet = false;
				}
			}
		}

        isPushHistory_ = true;

        // Reaching the checkpoint scene releases the checkpoint and drops the newest history
        // entry.
        if (checkpoint != null && checkpoint.id == id) {
			ClearCheckpoint();
		}

		// The leaving scene is the stack top. An empty stack throws here, before the id check.
		UIScene from = GetScene(currentScenes.Peek());

        // An unknown id logs an error and stops, with history already updated and no hook added.
        if (!scenes.ContainsKey(id))
        {
            UnityEngine.Debug.LogError("Key Not Found Panel Prefab!! " + id);
            return;
        }

		// 一時停止予約
		transitionCallback = delegate() {

            // Runs once the leaving scene raises onBeforeTransitionComplete.
            this.TransitionImplImpl(id, data, back);

        }; from.onBeforeTransitionComplete.AddListener(transitionCallback);

        // if this is the last scene to be popped, load it and Push().
        if (!isLocalTransition && !back) {
            // Clearing LoadCompleteFlag before RequestScene makes LoadRequest wait for this
            // request. The coroutine then finishes the step.
            GetScene(id).LoadCompleteFlag = false;
            StartConnect();
            GetScene(id).option = option;
            GetScene(id).RequestScene(data);
            StartCoroutine(LoadRequest(id, from, doBeforeTransition, data, option));
            return;
        }

        if (data != null && !back) {
            // Only local forward moves with data get here, and they load the target before the
            // leaving animation starts.
            if (isLocalTransition) {
                GetScene(id).option = option;
                GetScene(id).Load(data);
                if (doBeforeTransition) {
                    from.BeforeTransition();
                }
                else {
                    // Raising the event directly switches scenes at once, without the animation.
                    from.onBeforeTransitionComplete.Invoke();
                }
            }
        }
        else {
            // Run before transition animation.
            if (doBeforeTransition) {
                // Back moves and local moves without data reuse the target as it is.
                from.BeforeTransition();
            }
            else {
                from.onBeforeTransitionComplete.Invoke();
            }
        }
	}

    private void TransitionImplImpl(UIScene.Id scene, IModel data = null, bool back = false) {
        UIScene to = GetScene(scene);

        this.NowScene = scene;

        // Checked before any stack change, to choose between popping down to the target and
        // pushing it.
        bool wInStack = currentScenes.Contains(to.id);

        // Removes the hook from the top scene, which is the scene that added it if the stack has
        // not changed since.
        GetScene(currentScenes.Peek()).onBeforeTransitionComplete.RemoveListener(transitionCallback);

        // Hides the Connect screen from the full path, unless StartConnectRecov holds it.
        this.EndConnect();

		// The stack changes only when the target has no model or its err is 0 or from 80 to 84.
		// Otherwise the stack stays as it is, but OnTransitionEnd still fires.
		if (to.model == null || to.model.err == 0 || (80 <= to.model.err && to.model.err <= 84)) {

            // ロード完了時に落っこちているシーンの場合、ロードはするが
            // 画面遷移は行わない
            if (wInStack) {
                UnityEngine.Debug.Log("[UISceneManager] Scene " + to + " found in stack. Popping scenes above it.");
                // Hides every scene above the target, e.g. going to List from Home, List, Popup
                // pops only Popup.
                while (currentScenes.Peek() != to.id) {
                    Pop();
                }
			}
			else {
                // A non-overlay replaces the whole stack, while an overlay is pushed on top of it.
                if (!to.Overlay) {
                    Clear();
                }

                Push(to);
            }

            if (back) {
                to.OnBack(data);
            }

            // After a transition is completed, reset the scrolling list if one is present.
            to.gameObject.GetComponent<Controllable>().OnTransition(back);

        }

        // Transition end event.
        OnTransitionEnd.Invoke(to);
    }

    public IEnumerator StartUpRequest(UIScene scene)
    {
        // Checks once per frame until the scene reports it is loaded, then loads it with no data
        // and pushes it as the first scene.
        while (!scene.LoadCompleteFlag)
        {
            yield return null;
        }
        scene.Load(null);
        Push(scene);
    }

	//----------------------
	public IEnumerator LoadRequest(UIScene.Id id, UIScene scene, bool doBeforeTransition, IModel data, string option)
    {
        while (!GetScene(id).LoadCompleteFlag)
        {
            yield return null;
        }

        // On a connect error the target is not loaded, but the leaving step below still runs, so
        // TransitionImplImpl is still reached.
        if (!GetScene(id).is_connect_error)
        {
            GetScene(id).option = option;
            GetScene(id).Load(data);
        }
        if(doBeforeTransition)
        {
            scene.BeforeTransition();
        }
        else
        {
            scene.onBeforeTransitionComplete.Invoke();
        }
    }

	//----------------------
	public IEnumerator ReLoadRequest(UIScene scene, IModel data)
	{
		// Same wait as LoadRequest, then hides the Connect screen without any scene change.
		while (!scene.LoadCompleteFlag)
		{
			yield return null;
		}

        if( !scene.is_connect_error ) scene.Load(data);
        EndConnect();
	}


    //-------------------------------------------------------------------
    public void StartConnectRecov( float alpha = 0.5f )
    {
        // While scene_load is set, StartConnect and EndConnect do nothing, so this Connect screen
        // stays up through transitions until EndConnectRecov.
        scene_load = true;

        // Only the background alpha is changed, 0.5 by default.
        scenes[UIScene.Id.Connect].GetComponent<ConnectController>().bg.color = ELMERIA.Util.Utility.InAny.ChangeAlpha(scenes[UIScene.Id.Connect].GetComponent<ConnectController>().bg.color, alpha);
        scenes[UIScene.Id.Connect].gameObject.SetActive(true);
    }

    //-------------------------------------------------------------------
    public void EndConnectRecov()
    {
        scene_load = false;

        scenes[UIScene.Id.Connect].gameObject.SetActive(false);
    }

    //-------------------------------------------------------------------
    public void StartConnect( float alpha = 0.5f )
	{
        // Does nothing while StartConnectRecov holds the Connect screen.
        if (scene_load)
        {
            return;
        }

		scenes[UIScene.Id.Connect].GetComponent<ConnectController>().bg.color = ELMERIA.Util.Utility.InAny.ChangeAlpha(scenes[UIScene.Id.Connect].GetComponent<ConnectController>().bg.color, alpha);
		scenes[UIScene.Id.Connect].gameObject.SetActive(true);
    }

	//-------------------------------------------------------------------
	public void EndConnect()
	{
		if (scene_load){
			return;
		}

        scenes[UIScene.Id.Connect].gameObject.SetActive(false);
	}


	//-------------------------------------------------------------------
	public void ReLoadSceneCennect( IModel data )
	{
		// Re-requests the top scene with new data in place, behind the Connect screen. History and
		// the stack are untouched, and ReLoadRequest loads the scene when ready.
		UIScene to = GetScene( currentScenes.Peek() );
		to.LoadCompleteFlag = false;
		StartConnect();
		to.RequestScene(data);
		StartCoroutine(ReLoadRequest(to, data));
		if (!to.LoadCompleteFlag) {
			return;
		}
	}


    //-------------------------------------------------------------------
    // 例外をキャッチする為に呼ぶ
    public void onHandleLog(string condition, string stackTrace, LogType type)
    {
        // Only exceptions are handled. The LogError in onExceptionWrite has type Error, so it does
        // not re-enter this branch.
        if( type == LogType.Exception )
        {
            // デバッグ情報を書き込まれない為の対策
            isErrorBack = true;
            EndConnect();

            // Passing true includes file and line info. This trace is of the handler's own call,
            // kept alongside Unity's stackTrace.
            System.Diagnostics.StackTrace sTrace = new System.Diagnostics.StackTrace(true);
            systemStackTraceStr = sTrace.ToString();

            errCondition = condition;
            stackTraceStr = stackTrace; 
            // The report is written when the error popup's transition ends, since OnTransitionEnd
            // fires at the end of TransitionImplImpl.
            OnTransitionEnd.AddListener(onExceptionWrite);
            onExceptionErr();
        }
    }
    public void onExceptionWrite(UIScene s)
    {
        // Drops every listener added in code, this one included, so the report is written once
        // even if several exceptions added it.
        OnTransitionEnd.RemoveAllListeners();
        // deug系は別メソッド内でないとエラーだしてくれないからこうしてるだけ
        string exceptionMessageStr =
            string.Format("-----Exception-----\n[Condition]\n{0}\n[stackTrace]\n{1}\n[System stackTrace]\n{2}\n", errCondition, stackTraceStr, systemStackTraceStr);
        UnityEngine.Debug.LogError( exceptionMessageStr );
    }

    // エラーメッセージ
    public void onExceptionErr()
    {
        // The popup scene id and title label are these numbers cast to their enums. The texts are
        // an unexpected-error message and a return-to-title button label.
        int SystemErr_ID = 50;
        int Err_OK = 37;
        string Err_Message = "予期せぬエラーが発生しました。";
        string Err_OK_Message = "タイトルへ戻ります";

        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> OthersErrCall
            = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();

        OthersErrCall.Add(
            PopupModel.ComponentLabel.OkBt,
            (controller, payload) =>
            {
				// The OK button checks the game scene, fades in from black over 0.5 s, then moves
				// to Splash.
				GameSceneManager.Instance.CheckAndApplyScene();
				GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
				Instance.Transition(UIScene.Id.Splash);
			}
        );

        // A local transition with data, so the popup loads at once and opens over the current
        // scene, and it is recorded in history.
        this.LocalTransition((UIScene.Id)SystemErr_ID,
        new PopupModel((PopupModel.TitleLabel)Err_OK, Err_Message, Err_OK_Message, OthersErrCall));
    }
}
