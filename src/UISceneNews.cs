using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AW_GameInfoManager;
using QuavoVio;

/// <summary>
/// お知らせ一覧 (News): the information entries open now, fetched afresh (NEWS_LIST), a copy of itemOrigin with
/// its title each; a web-site entry (type 2) opens its page on NewsDetails. The entries shown count as read
/// (UserLoginManager.InfoOpenIds), which clears the home screen's counter.
/// </summary>
public class UISceneNews : UIScene
{
	public Transform listParent;
	public Button itemOrigin;

	public override void RequestScene(IModel data)
	{
		model = new Model();
		UISceneManager.Instance.StartCoroutine(RequestNews());
	}

	private IEnumerator RequestNews()
	{
		APIManager.Instance.init();
		int id = APIManager.Instance.CallStack(APIDefine.API_IDS.NEWS_LIST, AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid));
		APIManager.Instance.CallRun();
		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}
		model.err = APIManager.Instance.isErr(id);
		if (model.err == 0)
		{
			GameInfoManager.Instance.setInformation(APIManager.Instance.getData(id));
		}
		OnLoadComplete();
	}

	public override void Load(IModel data)
	{
		listParent.CleanChildren();
		itemOrigin.gameObject.SetActive(false);
		List<string> read = UserLoginManager.Instance.InfoOpenIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		foreach (InformationData info in GameInfoManager.Instance.getInformation())
		{
			Button item = itemOrigin.Clone(listParent);
			item.name = "info " + info.id;
			item.gameObject.SetActive(true);
			item.GetComponentInChildren<Text>(true).text = info.title;
			if (info.type == 2)
			{
				NewsModel page = new NewsModel { target = info.target, back = true };
				item.onClick.AddListener(() => UISceneManager.Instance.Transition(UIScene.Id.NewsDetails, page));
			}
			if (!read.Contains(info.id.ToString()))
			{
				read.Add(info.id.ToString());
			}
		}
		UserLoginManager.Instance.InfoOpenIds = string.Join(",", read.ToArray());
	}

	// Back to the screen before the news, past the news entries that a page's back (UISceneNewsDetails.OnBack) left.
	public void OnClose()
	{
		UISceneManager.Instance.Back(UIScene.Id.News, null, true, false, true, true);
	}
}
