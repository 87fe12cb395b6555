/*
 * Shows the tutorial's screens as a stack of active scenes and keeps a separate history of (scene,
 * data) pairs for going back. OnAwake must run first because it creates the scene stack. OnStart
 * then gathers every TutorialUIScene under the parent by id, hides them all and shows the starting
 * scene. Every transition goes through TransitionImpl, which records history, hooks a callback on
 * the outgoing scene and may request data behind the Connect overlay or report a new tutorial
 * step. When the outgoing scene reports that its BeforeTransition is complete, TransitionImplImpl
 * rearranges the stack and raises OnTransitionEnd.
 */
using static ELMERIA.Util.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Tutorial
{
	public class TutorialUISceneManager : MonoBehaviour
	{
		[System.Serializable]
		public class TransitionEndEvent : UnityEvent<TutorialUIScene>
		{
		}

		[System.Serializable]
		public class ScenePushEndEvent : UnityEvent<TutorialUIScene>
		{
		}

		/// <summary>
		/// Pairs the scene that was on top when a forward transition began with the data passed to
		/// that transition, so going back re-enters that scene with the same data unless the caller
		/// supplies other data.
		/// </summary>
		private class HistoryElement
		{
			public TutorialUIScene scene;
			public IModel data;

			public HistoryElement(TutorialUIScene scene, IModel data)
			{
				this.scene = scene;
				this.data = data;
			}
		}

		/// <summary>
		/// Gap between overlay sort orders per stack depth: with 2 scenes already on the stack, a
		/// pushed overlay gets a sortingOrder of at least 20.
		/// </summary>
		private static int NUM_SUBSCENES = 10;
		public static TutorialUISceneManager instance;
		/// <summary>
		/// Looks up a GameObject named "TutorialUISceneManager" on first access and caches it; the
		/// setter discards its value, and Destroy clears the cache so the next access searches
		/// again.
		/// </summary>
		public static TutorialUISceneManager Instance {
			get {
				if (instance == null) {
					instance = GameObject.Find ("TutorialUISceneManager").GetComponent<TutorialUISceneManager> ();
				}
				return instance;
			}
			protected set {
			}
		}

		/// <summary>
		/// Scenes currently shown, frontmost on top; pushing a non-overlay scene empties it first,
		/// while overlays stack above what is there.
		/// </summary>
		public Stack<TutorialUIScene> currentScenes { get; protected set; }

		/// <summary>
		/// Filled once in OnStart; a second scene with the same id makes Dictionary.Add throw.
		/// </summary>
		Dictionary<TutorialUIScene.Id, TutorialUIScene> scenes = new Dictionary<TutorialUIScene.Id, TutorialUIScene>();
		Stack<HistoryElement> history = new Stack<HistoryElement>();

		public TransitionEndEvent OnTransitionEnd;
		public ScenePushEndEvent OnScenePushEnd;

		/// <summary>
		/// While true, StartConnect and EndConnect do nothing, so only the Recov pair shows or
		/// hides the Connect overlay.
		/// </summary>
		bool scene_load = false;

		void Awake()
		{
		}

		public void Destroy()
		{
			instance = null;
		}
		/// <summary>
		/// While a checkpoint is set, back transitions do not pop history and forward transitions
		/// add only one entry, the first one after SetCheckpoint; any transition that targets the
		/// checkpoint's id ends checkpoint mode.
		/// </summary>
		TutorialUIScene checkpoint;
		bool checkpointJustSet = false;

		/// <summary>
		/// The is_awake guard keeps an existing stack intact when this is called again.
		/// </summary>
		public void OnAwake ()
		{
			if (is_awake)
				return;

			currentScenes = new Stack<TutorialUIScene> ();
			is_awake = true;
		}

		private UnityEngine.Events.UnityAction transitionCallback;

		public UnityEvent OnBeforeTransition;

		bool started = false;

		bool is_awake = false;
		bool is_start = false;
		/// <summary>
		/// Runs only once because of is_start. The true argument includes inactive children in the
		/// search, and an unknown StartingScene makes the dictionary lookup throw.
		/// </summary>
		public void OnStart (TutorialUIScene.Id StartingScene, TutorialNavigateTo navigateTo = null)
		{
			if(is_start)
				return;

			TutorialUIScene[] list = this.transform.parent.gameObject.GetComponentsInChildren<TutorialUIScene> (true);
			foreach (TutorialUIScene scene in list) {
				if (scene != null) {
					Debug.Log ("[UISceneManager] Found scene " + scene.name + " with id: " + scene.id);
					scenes.Add (scene.id, scene);
					scene.gameObject.SetActive (false);
				}
			}

			is_start = true;
			// When TutorialSteps is -1, step 200 is sent to the server first and the starting
			// scene appears only through StepConnect200End.
			if (TutorialBootManager.Instance.TutorialSteps == -1) {
				StartCoroutine (TutorialBootManager.Instance.StepConnect (200, scenes [StartingScene],null , false, StepConnect200End));
			} else {

				if(navigateTo != null)
				{
					navigateTo.ToggleNavigateSwitchToggleFromScript();
				}

				scenes [StartingScene].Load ( null );
				Push (scenes [StartingScene]);
				scenes [StartingScene].gameObject.GetComponent<Controllable>().OnTransition(false);
				OnTransitionEnd.Invoke(scenes [StartingScene]);
			}
		}

		/// <summary>
		/// On a nonzero error it returns with nothing pushed; otherwise it sets the local step to
		/// TS_ADV1 and shows the scene without raising OnTransitionEnd.
		/// </summary>
		void StepConnect200End (int error, TutorialUIScene scene, TutorialUIScene before_scene, bool doBeforeTransition)
		{
			if (error != 0) {
				return;
			}

			
			TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_ADV1 );
			scene.Load ( null );
			Push (scene);
		}

		void OnEnable()
		{
		}

		/// <summary>
		/// Hides the scene it removes; an empty stack makes Stack.Pop throw.
		/// </summary>
		void Pop()
		{
			TutorialUIScene popppedScene = currentScenes.Pop();
			popppedScene.gameObject.SetActive(false);
		}

		/// <summary>
		/// An overlay's sortingOrder is raised to at least depth × NUM_SUBSCENES so that it draws
		/// above the scenes below it: with 3 scenes on the stack, an order of 5 becomes 30 and an
		/// order of 45 stays 45.
		/// </summary>
		void Push(TutorialUIScene s)
		{
			s.gameObject.SetActive(true);

			if (s.Overlay)
			{
				var c = s.gameObject.GetComponent<Canvas>();
				if (c == null)
				{
					// The added GraphicRaycaster lets the new Canvas keep receiving clicks.
					c = s.gameObject.AddComponent<Canvas>();
				    s.gameObject.AddComponent<GraphicRaycaster>();
					Debug.LogWarning("Could not set sort order on popup. Added.");
				}
				c.overrideSorting = true;
				if (c.sortingOrder < currentScenes.Count * NUM_SUBSCENES)
				{
					c.sortingOrder = currentScenes.Count * NUM_SUBSCENES;
				}
			}

			currentScenes.Push(s);
			OnScenePushEnd.Invoke(s);
		}

		void Clear()
		{
			foreach (TutorialUIScene scene in currentScenes)
			{
				scene.gameObject.SetActive(false);
			}
			currentScenes.Clear();
		}

		/// <summary>
		/// Peek throws if no scene is shown; the just-set flag lets the next forward transition
		/// still record one history entry.
		/// </summary>
		public void SetCheckpoint()
		{
			checkpoint = currentScenes.Peek();
			checkpointJustSet = true;
		}

		/// <summary>
		/// Besides ending checkpoint mode, this drops the newest history entry when there is one.
		/// </summary>
		public void ClearCheckpoint()
		{
			checkpoint = null;
			checkpointJustSet = false;

			if( history.Count > 0)
				history.Pop();
		}

		public void FinishSend()
		{
			if (currentScenes.Peek().Overlay)
			{
			}

			// Returns to the newest history entry and skips the outgoing scene's BeforeTransition,
			// invoking its completion event directly.
			Back(false);
		}

		/// <summary>
		/// Pops n-1 entries and targets the next one; n = 3 discards two and returns to the
		/// third-newest, and n ≤ 1 pops nothing. It runs as a forward local transition (back =
		/// false), so it adds a new history entry, loads the target with the data and never calls
		/// OnBack.
		/// </summary>
		public void Back(int n, IModel data = null, bool beforeTransition = true)
		{
			for (int i = 0; i < n-1; i++)
				history.Pop();
			var element = history.Peek();
			TransitionImpl(element.scene.id, data ?? element.data, false, true, beforeTransition);
		}

		/// <summary>
		/// Same popping as Back(n), but back = true, so TransitionImpl pops one more entry when
		/// there is no checkpoint, records nothing, and the target receives OnBack instead of Load.
		/// </summary>
		public void BackLocal(int n, IModel data = null, bool beforeTransition = true)
		{
			for (int i = 0; i < n-1; i++)
				history.Pop();
			
			var element = history.Peek();
			TransitionImpl(element.scene.id, data ?? element.data, true, true, beforeTransition);
		}

 		/// <summary>
 		/// Targets the newest history entry; with no checkpoint that entry is popped. The target
 		/// receives OnBack with its stored data and no server request is made. An empty history
 		/// makes Peek throw.
 		/// </summary>
 		public void Back(bool beforeTransition = true)
        {
			var element = history.Peek();
			TransitionImpl(element.scene.id, element.data, true, false, beforeTransition);
		}

		/// <summary>
		/// Forward transition that requests the target's data from the server, showing the Connect
		/// overlay until it has loaded.
		/// </summary>
		public void Transition(TutorialUIScene.Id id, IModel data = null, bool doBeforeTransition = true)
		{
			TransitionImpl(id, data, false, false, doBeforeTransition);
		}

		/// <summary>
		/// Forward transition with no request: the target is loaded directly with data.
		/// </summary>
		public void LocalTransition(TutorialUIScene.Id id, IModel data=null, bool doBeforeTransition = true)
		{
			TransitionImpl(id, data, false, true, doBeforeTransition);
		}

		/// <summary>
		/// The stack must not be empty, because the top scene is the outgoing one whose completion
		/// event triggers the swap. Flags: back marks returning to a history entry and
		/// isLocalTransition skips the server request.
		/// </summary>
		void TransitionImpl(TutorialUIScene.Id id, IModel data, bool back, bool isLocalTransition = false, bool doBeforeTransition = true)
		{
			Audio.SimpleAudioPlayer.Instance.ConfigVolume ();

			TutorialUIScene currentScene = currentScenes.Count == 0 ? null : currentScenes.Peek();

			if (back && checkpoint == null) {
				history.Pop();
            }

			if(checkpoint == null || checkpointJustSet)
			{
				if (!back) {
					history.Push (new HistoryElement (currentScene, data));
					if (checkpointJustSet) {
						checkpointJustSet = false;
					}
				}
			}

			// Reaching the checkpoint's scene ends checkpoint mode, which also drops one history
			// entry.
			if(checkpoint != null && checkpoint.id == id)
			{
				ClearCheckpoint();
			}

			TutorialUIScene endingScene = currentScenes.Peek();

			// An unknown id is logged and no callback is registered, so the screen stays as it is.
			if( !scenes.ContainsKey( id ) )
			{
				Debug.LogError ("Key Not Found Panel Prefab!! " + id);
				return;
			}

			// Kept in a field so that TransitionImplImpl can remove it from the outgoing scene;
			// each call overwrites it, so only the newest pending transition can be unhooked.
			transitionCallback = () =>
			{
				TransitionImplImpl(id, data, back);
			};
			endingScene.onBeforeTransitionComplete.AddListener(transitionCallback);

			//シーンのリクエストを行う（戻るときはリクエストを作らないようにする)
			if (!isLocalTransition && !back ) {

				//フォアグラウンドは強制ロード
				scenes [id].LoadCompleteFlag = false;

				// The overlay shown here is hidden by EndConnect in TransitionImplImpl.
				StartConnect();

				scenes [id].RequestScene (data);

				// If RequestScene already set the flag, LoadRequest runs to completion inside
				// StartCoroutine and execution goes on to the step check below.
				StartCoroutine (LoadRequest (id, endingScene, doBeforeTransition, data));

				if (scenes [id].LoadCompleteFlag == false) {
					return;
				}
			}

			// TutorialStepConnect returns -1 or a step number. When the number differs from
			// ServerTutorialSetp, it is tracked under the matching analytics event and sent
			// through StepConnect. For example, a result of 300 tracks tutorial_step_0300. Values
			// not listed in the switch are still sent but not tracked.
			int result = TutorialBootManager.Instance.TutorialStepConnect ();

			if (result != -1 && TutorialBootManager.Instance.ServerTutorialSetp != result) {
				// Kept for TutorialStepConnectEnd; a second step exchange started before the first
				// finishes replaces it.
				temp_model = data;
				switch (result) {
				case 200:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0200);
					break;
				case 300:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0300);
					break;
				case 400:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0400);
					break;
				case 500:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0500);
					break;
				case 600:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0600);
					break;
				case 700:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0700);
					break;
				case 800:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0800);
					break;
				case 900:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_0900);
					break;
				case 1000:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_1000);
					break;
				case 9999:
					AdjustManager.Track (AdjustManager.EVENT_TYPE.tutorial_step_9999);
					break;
				}

				StartCoroutine (TutorialBootManager.Instance.StepConnect (result, scenes[id], endingScene, doBeforeTransition, TutorialStepConnectEnd));
				return;
			} else {
				//同一シーン内で遷移だから特段変更を行わない処理
				if( back == false ) {

					// A requested forward transition is completed by LoadRequest, so nothing runs
					// here in that case.
					if( !isLocalTransition ) {					
					} else {
						scenes[id].Load ( data );

						if( doBeforeTransition ) {
							endingScene.BeforeTransition();
						} else {
							endingScene.onBeforeTransitionComplete.Invoke ();
						}
					}

				} else {
					// On back the target is not reloaded; TransitionImplImpl restores the stack
					// and calls OnBack.
					if( doBeforeTransition ) {
						endingScene.BeforeTransition();
					} else {
                           endingScene.onBeforeTransitionComplete.Invoke ();
					}
				}
			}
		}

		//データをセットして遷移アニメーション
		IModel temp_model;
		/// <summary>
		/// Runs after the step exchange: it loads the target with temp_model, then starts or
		/// completes the outgoing scene's transition, which leads to TransitionImplImpl.
		/// </summary>
		void TutorialStepConnectEnd (int error, TutorialUIScene scene, TutorialUIScene before_scene, bool doBeforeTransition)
		{
			if (error != 0) {

			}

			scene.Load ( temp_model );

			if( doBeforeTransition ) {
				before_scene.BeforeTransition ();
			} else {
				before_scene.onBeforeTransitionComplete.Invoke ();
			}
		}

		/// <summary>
		/// Runs from the outgoing scene's completion event, which is unhooked first so that a later
		/// completion does not repeat the swap. If the target is already on the stack, the scenes
		/// above it are popped: [A, B(overlay), C(overlay)] going to A pops C, then B. Otherwise a
		/// non-overlay target clears the stack before being pushed.
		/// </summary>
		void TransitionImplImpl(TutorialUIScene.Id scene, IModel data=null, bool back=false)
		{
			TutorialUIScene s = scenes [scene];
			bool alreadyInStack = currentScenes.Contains(s);

			if(currentScenes.Count != 0)
			{
				currentScenes.Peek().onBeforeTransitionComplete.RemoveListener(transitionCallback);
			}

			//リクエスト処理が終わったネット接続表示をオフ
			EndConnect ();

			if(alreadyInStack)
			{
				Debug.Log ("[UISceneManager] Scene " + s + " found in stack. Popping scenes above it.");
				while(currentScenes.Peek().id != s.id)
				{
					Pop();
				}

			} else {
				if(!s.Overlay)
				{
					Clear();
				}

				Push(s);
			}

			if(back)
			{
				s.OnBack(data);
			}

			s.gameObject.GetComponent<Controllable>().OnTransition(back);
			OnTransitionEnd.Invoke(s);
		}

		/// <summary>
		/// Waits each frame for the scene's data, then pushes it without raising OnTransitionEnd or
		/// calling OnTransition.
		/// </summary>
		public IEnumerator StartUpRequest (TutorialUIScene scene) {

			while (!scene.LoadCompleteFlag) {
				yield return null;
			}
			Push (scene);
		}


		//ダウンロードの処理自分トランジションで記述
		public IEnumerator LoadRequest (TutorialUIScene.Id id, TutorialUIScene scene, bool doBeforeTransition, IModel data ) {

			// Polls once per frame. On a connection error the target is not loaded, but the
			// outgoing transition still runs, so the screen changes anyway.
			while (!scenes [id].LoadCompleteFlag) {
				yield return null;
			}

			if( !scenes[id].is_connect_error ) {
				scenes[id].Load ( data );
			}

			if( doBeforeTransition ) {
				scene.BeforeTransition ();
			} else {
				scene.onBeforeTransitionComplete.Invoke ();
			}
		}

		/// <summary>
		/// Sets scene_load so that ordinary StartConnect and EndConnect calls are ignored until
		/// EndConnectRecov; alpha is applied to the overlay background, 0.5 by default.
		/// </summary>
		public void StartConnectRecov( float alpha = 0.5f ) {
			scene_load = true;
            scenes [TutorialUIScene.Id.Connect].gameObject.GetComponent<ConnectController> ( ).bg.color = InAny.ChangeAlpha ( scenes [TutorialUIScene.Id.Connect].gameObject.GetComponent<ConnectController> ( ).bg.color, alpha );
            scenes [TutorialUIScene.Id.Connect].gameObject.SetActive ( true );
        }
		public void EndConnectRecov() {
			scene_load = false;
			scenes [TutorialUIScene.Id.Connect].gameObject.SetActive ( false );
		}

		/// <summary>
		/// Looks up the Connect scene directly, so it must have been found in OnStart.
		/// </summary>
		public void StartConnect( float alpha = 0.5f ) {
			if (scene_load )
				return;

			scenes [TutorialUIScene.Id.Connect].gameObject.GetComponent<ConnectController> ().bg.color = InAny.ChangeAlpha ( scenes [TutorialUIScene.Id.Connect].gameObject.GetComponent<ConnectController> ().bg.color, alpha );
			scenes [TutorialUIScene.Id.Connect].gameObject.SetActive (true );
		}
		public void EndConnect() {
			if (scene_load )
				return;

			// EndConnect tolerates a missing Connect scene.
			if( scenes.ContainsKey( TutorialUIScene.Id.Connect ) )
				scenes [TutorialUIScene.Id.Connect].gameObject.SetActive(false);
		}
	}
}
