/*
 * Loading-scene UI for the tutorial. On enable it parses the tips JSON once and shows one random
 * tip. It also hides the sibling top bar and navigation bar if they exist. Load casts the incoming
 * model and starts the tutorial load through the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// チュートリアルロードシーンのクラス
/// </summary>
public class UISceneTutorialLoad : UIScene
{
    public TutorialLoadModel model;
    public TutorialLoadController controller;
	string[]	tips;

	public TextAsset Tips;
	public Text TipsText;


	public UISceneTutorialLoad()
    {
    }

    public override void Load(IModel data)
    {
        model = (TutorialLoadModel)data;
        controller.TutorialStart(model);
    }
	void OnEnable()
	{
		InitTips();
		ShowRandomTip();

	var lTopBarParent = transform.parent.transform.Find("Top bar");
		if (lTopBarParent != null) {
			GameObject lTopGo = lTopBarParent.gameObject;
			if (lTopGo != null) {
				lTopGo.SetActive (false);
			}
		}

		var lNavigatorParent = transform.parent.transform.Find("Navigation bar");
		if (lNavigatorParent != null) {
			GameObject lNavigatorGo = lNavigatorParent.gameObject;
			if (lNavigatorGo != null) {
				lNavigatorGo.SetActive (false);
			}
		}
    }

	void ShowRandomTip()
	{
		// The integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can be
		// picked; an empty list makes the index throw.
		TipsText.text = GameUtils.NormalizeCarriageReturns(tips[Random.Range(0, tips.Length)]);
	}

	void InitTips()
	{
		// Parsed tips are cached in the field, so later enables only pick a new tip.
		if (tips != null)
		{
			return;
		}
		// Expects a top-level object whose "tips" entry is an array of strings.
		fsData data = fsJsonParser.Parse(Tips.text);
		List<string> tipslist = new List<string>();
		foreach (fsData key in data.AsDictionary["tips"].AsList)
		{
			tipslist.Add(key.AsString);
		}
		tips = tipslist.ToArray();
	}
}
