/*
 * Go requests a transition to the Scenario scene without passing a model.
 */
using UnityEngine;
using UnityEngine.Events;
using KN_SSV3;
using SSV3;

public class ToNovel : MonoBehaviour
{
	public NovelArchive.NovelLabel targetNovel;
	public void Go()
	{
		UISceneManager.Instance.Transition(UIScene.Id.Scenario, null);
	}
}
