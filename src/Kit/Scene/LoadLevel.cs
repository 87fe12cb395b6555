/*
 * Loads a scene by name asynchronously inside a coroutine and, only after the load has finished,
 * destroys every GameObject listed in ToDestroy. Entries that are already null or destroyed are
 * skipped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Kit.Scene
{

public class LoadLevel : MonoBehaviour
{
    public GameObject[] ToDestroy;

    public void DestroyAfterLoadLevelAdditiveAsync(string levelName) { 
      StartCoroutine(StartLoad(levelName));
    }

	IEnumerator StartLoad(string levelName) {
        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);

        yield return async;

        if (ToDestroy != null && ToDestroy.Length > 0) {
            foreach(GameObject go in ToDestroy) {
                if (go != null) {
                    Destroy(go);
                }
            }
        }
	}
}
}
