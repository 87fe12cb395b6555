using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AW_GameInfoManager;

/// <summary>
/// お知らせ一覧 (News): the information entries of the login data open now, a copy of itemOrigin with its
/// title each; a web-site entry (type 2) opens its page on NewsDetails. The entries shown count as read
/// (UserLoginManager.InfoOpenIds), which clears the home screen's counter.
/// </summary>
public class UISceneNews : UIScene
{
	public Transform listParent;
	public Button itemOrigin;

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

	public void OnClose()
	{
		UISceneManager.Instance.Back(true);
	}
}
