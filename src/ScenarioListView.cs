/*
 * Builds one row per mission group under origin and marks rows that contain unseen scenarios.
 * Display with type 0 renders main groups, type 1 goes through DisplayCharacter, and other types
 * add nothing; each row hands its group to a ChapterScenarioListView. A row gets a new badge when
 * any mission's opening or ending scenario is in the album dictionary with its new flag at 1.
 * CheckNewFlag later recomputes badges from the rows' ChapterScenarioListView instead of the
 * model.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioListView : MonoBehaviour, IView<ScenarioSelectionModel>
{
	public Transform origin;
	public GameObject prefab;

	public void Display(ScenarioSelectionModel data)
	{
	}

	public void Display(ScenarioSelectionModel data, int type)
	{
		if (type == 0) // Mainクエスト
		{
			foreach (var item in data.main_mission_group_list)
			{
				var go = Object.Instantiate(prefab);
				// Passing false keeps the prefab's local layout instead of preserving its world
				// position under the new parent.
				go.transform.SetParent(origin, false);

				Utils.FindChild(go, "Title").GetComponentInChildren<Text>().text = item.group_name;
				bool isNewFlag = false;
				foreach (var item2 in item.mission_list)
				{
					// Id 0 means no scenario, and ids absent from the album are skipped. The first
					// hit on either side ends the search for this group.
					if (item2.opening_scenario_masters_id != 0 && data.user_album_scenario_info_list.ContainsKey(item2.opening_scenario_masters_id))
					{
						var album = data.user_album_scenario_info_list[item2.opening_scenario_masters_id];
						if (album.opening_scenario_new_flag == 1)
						{
							isNewFlag = true;
							break;
						}
					}
					if (item2.ending_scenario_masters_id != 0)
					{
						if (!data.user_album_scenario_info_list.ContainsKey(item2.ending_scenario_masters_id))
						{
							// Moves on to the next mission; the opening check above has already
							// run for this one.
							continue;
						}
						var album = data.user_album_scenario_info_list[item2.ending_scenario_masters_id];
						if (album.ending_scenario_new_flag == 1)
						{
							isNewFlag = true;
							break;
						}
					}
				}
				if (!isNewFlag)
				{
					Utils.FindChild(go, "new").GetComponentInChildren<Image>().gameObject.SetActive(false);
				}
				else
				{
					Utils.FindChild(go, "new").GetComponentInChildren<Image>().gameObject.SetActive(true);
				}

				go.GetComponentInChildren<ChapterScenarioListView>().Display(type, item, data.user_album_scenario_info_list);
			}
		}
		else if (type == 1) // キャラクター
		{
			DisplayCharacter(type, data);
		}
		else // イベントクエスト
		{
		}
	}

	public void Clear()
	{
		// Destroy is deferred to the end of the frame, so childCount does not shrink during the
		// loop and every index stays valid.
		for (int i = 0; i < origin.childCount; i++)
		{
			Destroy(origin.GetChild(i).gameObject);
		}
	}

	public void DisplayCharacter(int type, ScenarioSelectionModel model)
	{
		foreach (var group in model.character_mission_group_list)
		{
			// Groups with no missions, such as ones whose init received null data, get no row.
			if (group.mission_list.Count < 1) continue;

			var go = Object.Instantiate(prefab);
			go.transform.SetParent(origin, false);

			go.GetComponent<DropDown>().SetBG(true);

			// キャラクター別の情報表示
			SetDetailCharacter(go, group);

			bool isNewFlag = false;
			foreach (var item2 in group.mission_list)
			{
				if (item2.opening_scenario_masters_id != 0 && model.user_album_scenario_info_list.ContainsKey(item2.opening_scenario_masters_id))
				{
					var album = model.user_album_scenario_info_list[item2.opening_scenario_masters_id];
					if (album.opening_scenario_new_flag == 1)
					{
						isNewFlag = true;
						break;
					}
				}
				if (item2.ending_scenario_masters_id != 0)
				{
					if (!model.user_album_scenario_info_list.ContainsKey(item2.ending_scenario_masters_id))
					{
						continue;
					}
					var album = model.user_album_scenario_info_list[item2.ending_scenario_masters_id];
					if (album.ending_scenario_new_flag == 1)
					{
						isNewFlag = true;
						break;
					}
				}
			}
			if (!isNewFlag)
			{
				Utils.FindChild(go, "new").GetComponentInChildren<Image>().gameObject.SetActive(false);
			}
			else
			{
				Utils.FindChild(go, "new").GetComponentInChildren<Image>().gameObject.SetActive(true);
			}

			go.GetComponentInChildren<ChapterScenarioListView>().Display(type, group, model.user_album_scenario_info_list);
		}
	}

	void SetDetailCharacter(GameObject go, ScenarioSelectionModel.CharacterMissionGroupList group)
	{
		var total = group.mission_list.Count;
		var cleared = 0;

		GameObject clear = Utils.FindChild(go, "clear");
		if (null != clear)
		{
			var g = clear.GetComponentInChildren<Image>();
			// The clear mark is made fully transparent and the new mark fully opaque; the caller
			// then sets the new mark's visibility through SetActive.
			g.color = new Color(1, 1, 1, 0f);
		}

		GameObject isNew = Utils.FindChild(go, "new");
		if (null != isNew)
		{
			var g = isNew.GetComponentInChildren<Image>();
			g.color = new Color(1, 1, 1, 1f);
		}

		GameObject text = Utils.FindChild(go, "Subtitle");
		if (null != text)
		{
			// cleared stays 0 here, so a group of 5 missions reads 0/5.
			text.GetComponentInChildren<Text>().text = string.Format("{0}/{1}", cleared, total);
		}
	}

	public void CheckNewFlag()
	{
		for (int i = 0; i < origin.childCount; i++)
		{
			// Each row's badge follows its ChapterScenarioListView result; rows lacking a new
			// child or image are left unchanged.
			if (origin.GetChild(i).gameObject.GetComponentInChildren<ChapterScenarioListView>().CheckNewFlag() == true)
			{
				var new_go = Utils.FindChild(origin.GetChild(i).gameObject, "new");
				if (new_go != null)
				{
					var new_btn = new_go.GetComponentInChildren<Image>();
					if (new_btn != null)
					{
						new_btn.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				var new_go = Utils.FindChild(origin.GetChild(i).gameObject, "new");
				if (new_go != null)
				{
					var new_btn = new_go.GetComponentInChildren<Image>();
					if (new_btn != null)
					{
						new_btn.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
