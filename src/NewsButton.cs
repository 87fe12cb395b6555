/*
 * Goes back, records a checkpoint, then opens the news scene.
 */
using UnityEngine;

public class NewsButton : MonoBehaviour
{
	public void OnClick()
	{
		UISceneManager.Instance.Back (true);
		UISceneManager.Instance.SetCheckpoint ();
		UISceneManager.Instance.Transition (UIScene.Id.News);
	}
}
