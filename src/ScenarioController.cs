/*
 * Plays a scenario novel over the current screen, then routes the player onward. Dispatch hides
 * the top and navigation bars and spawns a novel player whose end event calls NovelEndHandler. If
 * the model holds an ending scenario, that scenario is swapped in and Dispatch runs again through
 * SceneChange. Otherwise the bars are restored and the next screen is picked from the model's
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ScenarioController : Controller<BattleLoadModel>
{
	BattleLoadModel model;
	public DigitalNovelPlayer novelPlayerPrefab;
	DigitalNovelPlayer dnp;
	/// <summary>
	/// Bars hidden by Dispatch and shown again once no further scenario follows. GameObject.Find
	/// skips inactive objects, so a replayed Dispatch adds nothing and the first entries remain.
	/// </summary>
	HashSet<GameObject> toBeReactivated = new HashSet<GameObject>();

	public override void OnTransition(bool isOnBack)
	{
	}

	public override void Dispatch(BattleLoadModel data)
	{
		model = data;

		// 画面上のUIを一時的に無効化
		var topBar = GameObject.Find("Top bar");
		if (topBar != null)
		{
			topBar.SetActive(false);
			toBeReactivated.Add(topBar);
		}
		var navBar = GameObject.Find("Navigation bar");
		if (navBar != null)
		{
			navBar.SetActive(false);
			toBeReactivated.Add(navBar);
		}

		model = data;

		// NovelPlayerを表示
		dnp = Utils.Clone(novelPlayerPrefab, transform);
		dnp.local = true;
		dnp.NovelEnd.AddListener(NovelEndHandler);
		dnp.source = data.scenario_model.source;
	}

	void NovelEndHandler()
	{
		dnp.NovelEnd.RemoveListener(NovelEndHandler);
		Destroy(dnp.gameObject);
		Debug.Log("NOVEL END");

		// クエスト確認画面から来た
		if (model.quest_confirmation_model != null)
		{
			foreach (var gameObject in toBeReactivated)
			{
				gameObject.SetActive(true);
			}
			toBeReactivated.Clear();
			UISceneManager.Instance.LocalTransition(UIScene.Id.BattleLoad, model);
		}
		else
		{
			bool scenarioFlg = false;
			if (model.scenario_model != null && model.scenario_model.end_source != null)
			{
				// Clearing end_source makes the second end of novel fall through to the routing
				// below instead of looping.
				model.scenario_model.source = model.scenario_model.end_source;
				model.scenario_model.end_source = null;

				UISceneManager.Instance.StartCoroutine(SceneChange());
				scenarioFlg = true;
			}

			if (!scenarioFlg)
			{
				foreach (var gameObject in toBeReactivated)
				{
					gameObject.SetActive(true);
				}
				toBeReactivated.Clear();
				if (model.is_battle_end_script)
				{
					UISceneManager.Instance.Transition(UIScene.Id.MainQuestSelection, null, true);
				}
				else
				{
					if (model.transScene == UIScene.Id.None)
					{
						if (UISceneManager.Instance != null)
						{
							UISceneManager.Instance.Back();
						}
					}
					else
					{
						// Main is entered first, and transScene is reached only after that
						// transition ends, through CallBackTransitionMain, which unsubscribes
						// itself so it fires once.
						UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTransitionMain);
						UISceneManager.Instance.Transition(UIScene.Id.Main, null);
					}
				}
			}
		}
	}

	void CallBackTransitionMain(UIScene s)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTransitionMain);
		UISceneManager.Instance.Transition(model.transScene, null, true, model.param);
	}

	IEnumerator SceneChange()
	{
		GameSceneManager.Instance.CheckScene();
		yield return null;
		Dispatch(model);
	}
}
