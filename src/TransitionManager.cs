/*
 * Switches UI screens using a table of transitions keyed by the current screen and an event, and
 * keeps the open screens on a stack whose top is the current one. Start registers a single
 * instance, gathers every UIScene under the parent and loads the initial scene. Each transition
 * runs as a coroutine that calls the preload, waits, finds the first matching entry, and then
 * either pops back to the target or loads it and passes the new top to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Obsolete("The TransitionManager is deprecated. Please use the UISceneManager instead.")]
public class TransitionManager : MonoBehaviour {

    [System.Serializable]
	public class Transition {
		public UIScene SceneFrom;
		public GameEvent Input;
		public UIScene SceneTo;
	}
	
	public delegate object[] PreloadFunction();
	public delegate void LikeAFunction(UIScene s);
		
	private System.Collections.ArrayList scenes;
	private Stack<UIScene> currentScenes = new Stack<UIScene>();
	
	public static TransitionManager instance { get; protected set;}
	public UIScene InitialScene;
	
	public Transition[] Transitions;
	
	void Start() {
		if(instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		scenes = new ArrayList(transform.parent.gameObject.GetComponentsInChildren<UIScene>(true));
		LoadScene(InitialScene);
	}

	/// <summary>
	/// The arguments are packed into one array because starting a coroutine by name passes a single
	/// object. ActuallyPerformTransition reads them back by index 0 to 4.
	/// </summary>
	public void PerformTransition(GameEvent e, PreloadFunction preload, LikeAFunction callback, float interval = 0, bool unloadOnly = false) {
        object[] values = {e, preload, callback, interval, unloadOnly};
        StartCoroutine("ActuallyPerformTransition",values);
	}

    public IEnumerator ActuallyPerformTransition(object[] valueData) {
        bool unloadOnly = (bool)valueData[4];
        // The preload runs before the wait, and its result is only logged.
        object[] data = (valueData[1] as PreloadFunction)(); // calling the preload
        Debug.Log(data);
        yield return new WaitForSeconds((float)valueData[3]);
        Debug.Log("[Transition] current scene " + currentScenes.Peek().ID + " | with input " + valueData[0] + " | " + valueData[3]);
        foreach(Transition t in Transitions) {
            Debug.Log("[Transition] Evaluating transition from " + t.SceneFrom.ID + " with " + t.Input + " to " + t.SceneTo.ID);
            // An entry matches when the event equals Input and SceneFrom is either the current top
            // or has the ID ANY. Entries are tried in array order, and the first match ends the
            // coroutine.
            if((((GameEvent) valueData[0] == t.Input && t.SceneFrom.ID == currentScenes.Peek().ID) ||  // if present and event matches
               (t.SceneFrom.ID == "ANY"  && (GameEvent) valueData[0] == t.Input))) { // if ANY and event matches
                // Scenes are popped until the top has SceneTo's ID; nothing is loaded and the
                // callback is not called.
                if (unloadOnly) { // we only need to unload until we match SceneTo
                    while (currentScenes.Peek().ID != t.SceneTo.ID) {
                        UnloadScene();
                    }
                    yield break;
                }
                else {
                    // An overlay replaces only the top scene and keeps a lone base scene, so a
                    // stack of Home and Popup becomes Home and the target. A non-overlay target
                    // first deactivates and clears the whole stack.
                    if (t.SceneTo.Overlay) {
                        if(currentScenes.Count > 1) {
                            UnloadScene();
                        }
                    }
                    else {
                        ClearScene();
                    }
                    LoadScene(t.SceneTo);
                    (valueData[2] as LikeAFunction)(currentScenes.Peek());
                    yield break;
                }
                
            }
        }
        Debug.Log("[Transition] No transition found!");
    }

    /// <summary>
    /// Finds the registered scene by object name, where a later duplicate wins, then activates it,
    /// moves it under the manager's parent and pushes it as the new top.
    /// </summary>
    private void LoadScene(UIScene s) {
        UIScene theScene = null;
        foreach (UIScene scene in scenes) {
            if (scene.name == s.name) {
                theScene = scene;
            }
        }
        if (theScene == null) {
            Debug.LogError("Cannot find UIScene " + s.name);
            return;
        }
        theScene.gameObject.SetActive(true);
        theScene.transform.SetParent(transform.parent,false);
		currentScenes.Push(theScene.GetComponent<UIScene>());
    }   

	private void UnloadScene() {
		currentScenes.Pop().gameObject.SetActive(false);
	}
	private void ClearScene() {
		foreach(UIScene s in currentScenes) {
			s.gameObject.SetActive(false);
		}
		currentScenes.Clear();
	}
}
