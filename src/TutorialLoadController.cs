/*
 * Moves from the main game to the tutorial through an intermediate loading scene. TutorialStart
 * stores the model, zeroes the bar and loads Loading additively. LoadingProcess feeds progress to
 * the bar and OnProcess each frame until the load is done. It then clears caches and tweens,
 * unloads the main scene, clears the UI scene manager instance and loads Tutorial as a single
 * scene. Process waits for that and unloads Loading. All coroutines are started on
 * AssetBundleManager, not on this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// チュートリアルロードシーンのコントローラ
/// </summary>
public class TutorialLoadController : Controller<TutorialLoadModel>
{
	[System.Serializable]
	public class OnProcessEvent : UnityEvent<float> { }

	public Slider bar;
	TutorialLoadModel model;

	[SerializeField]
	public OnProcessEvent OnProcess;
	public UnityEvent OnNavigate;

	/// <summary>
	/// Left empty; the scene starts loading through TutorialStart instead.
	/// </summary>
	public override void Dispatch(TutorialLoadModel data) {
    }

	public void TutorialStart( TutorialLoadModel data)

	{
		model = data;

		this.bar.value = 0.0f;
		CallBackConnectEnd();
	}

	void CallBackConnectEnd()
	{
        AssetBundleManager.Instance.LoadScene("Loading", "Loading", LoadSceneMode.Additive);
		AssetBundleManager.Instance.StartCoroutine(LoadingProcess());
	}

	IEnumerator LoadingProcess()
	{
		while (!AssetBundleManager.Instance.SceneLoadDone)
		{
			this.bar.value = AssetBundleManager.Instance.SceneLoadProgress;
			OnProcess.Invoke(this.bar.value);
			// OnProcess has already received the raw value; only the bar is snapped to full above
			// 0.89.
			if (this.bar.value > 0.89f)
			{
				this.bar.value = 1.0f;
			}
			yield return new WaitForEndOfFrame();
		}
		AssetBundleManager.Instance.CleanCache();
		DOTween.KillAll(true);
		Resources.UnloadUnusedAssets();
		SceneManager.UnloadScene("main");

		UISceneManager.Instance.InstanceNull();

		AssetBundleManager.Instance.LoadScene("Tutorial", "Tutorial", LoadSceneMode.Single);
		AssetBundleManager.Instance.StartCoroutine(Process());
	}
    IEnumerator Process()
    {
        while (!AssetBundleManager.Instance.SceneLoadDone)
        {
            yield return new WaitForEndOfFrame();
        }

        DOTween.KillAll(true);
        Resources.UnloadUnusedAssets();
		SceneManager.UnloadScene("Loading");
	}
}
