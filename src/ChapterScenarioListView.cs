/*
 * Fills a scroll list with one cloned row per mission of a chapter group and marks rows as new
 * from the user's album info. The caller passes a type that selects main missions (0) or character
 * missions (1), the group, and album info keyed by scenario master id. Each row's
 * ScenarioChapterElement then draws itself from its mission. For character groups the view also
 * loads that character's face and name sprites. CheckNewFlag later reads the built rows back to
 * decide whether a new marker should show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using AW_GameDefine;

public class ChapterScenarioListView : MonoBehaviour, IView<ScenarioSelectionModel.MissionGroupListBase>
{
    /// <summary>
    /// Row template, cloned under origin once per mission; origin's children are what CheckNewFlag
    /// walks.
    /// </summary>
    public GameObject prefab;
    public Transform origin;

    public Image face;
    public Image char_name;

    /// <summary>
    /// Empty; rows are built only through the three-argument overload.
    /// </summary>
    public void Display(ScenarioSelectionModel.MissionGroupListBase data)
    {
    }

    public void Display(int type, ScenarioSelectionModel.MissionGroupListBase data, Dictionary<int, ScenarioSelectionModel.UserAlbumScenarioInfoListData> info_dic)
    {
        // Any type other than 0 or 1 leaves the list untouched.
        if (type == 0)
        {
            ScenarioSelectionModel.MainMissionGroupList m_list = (ScenarioSelectionModel.MainMissionGroupList)data;

            // Reverses the group's own list in place, so the caller's data is reordered as well
            // and the rows appear in reversed order.
            m_list.mission_list.Reverse();
            int index = 0;
            foreach (ScenarioSelectionModel.MainMissionData temp in m_list.mission_list)
            {
                GameObject newElement = Utils.CloneObject(prefab, origin);

                // The opening id wins: when it is nonzero the ending id is never looked at, even
                // if the opening id has no album entry. A mission with both ids zero, or with an
                // id missing from info_dic, keeps whatever is_new it already had, because the flag
                // is only ever set to true here.
                if (temp.opening_scenario_masters_id != 0)
                {
                    if (info_dic.ContainsKey(temp.opening_scenario_masters_id))
                    {
                        ScenarioSelectionModel.UserAlbumScenarioInfoListData info = info_dic[temp.opening_scenario_masters_id];

                        if (info.opening_scenario_new_flag == 1)
                        {
                            temp.is_new = true;
                        }
                    }
                }
                else if (temp.ending_scenario_masters_id != 0)
                {
                    if (info_dic.ContainsKey(temp.ending_scenario_masters_id))
                    {
                        ScenarioSelectionModel.UserAlbumScenarioInfoListData info = info_dic[temp.ending_scenario_masters_id];

                        if (info.ending_scenario_new_flag == 1)
                        {
                            temp.is_new = true;
                        }
                    }
                }

                // The element stores temp, so the is_new set above is what its new icon shows.
                ScenarioChapterElement se = newElement.GetComponentInChildren<ScenarioChapterElement>();
                se.Display(temp);
                index++;
            }
        }
        else if (type == 1)
        {
            ScenarioSelectionModel.CharacterMissionGroupList g_list = (ScenarioSelectionModel.CharacterMissionGroupList)data;
            g_list.mission_list.Reverse();
            int index = 0;
            foreach (ScenarioSelectionModel.CharacterMissionData temp in g_list.mission_list)
            {
                GameObject newElement = Utils.CloneObject(prefab, origin);

                if (temp.opening_scenario_masters_id != 0)
                {
                    if (info_dic.ContainsKey(temp.opening_scenario_masters_id))
                    {
                        ScenarioSelectionModel.UserAlbumScenarioInfoListData info = info_dic[temp.opening_scenario_masters_id];

                        if (info.opening_scenario_new_flag == 1)
                        {
                            temp.is_new = true;
                        }
                    }
                }
                else if (temp.ending_scenario_masters_id != 0)
                {
                    if (info_dic.ContainsKey(temp.ending_scenario_masters_id))
                    {
                        ScenarioSelectionModel.UserAlbumScenarioInfoListData info = info_dic[temp.ending_scenario_masters_id];

                        if (info.ending_scenario_new_flag == 1)
                        {
                            temp.is_new = true;
                        }
                    }
                }

                ScenarioChapterElement se = newElement.GetComponentInChildren<ScenarioChapterElement>();
                se.Display(temp);
                index++;
            }

            // The sprites are assigned only when the bundle callback fires; the lambda captures
            // g_list, so card_masters_id selects which character's face and name are used.
            ChildrenAssetLoader charBundleLoader = new ChildrenAssetLoader();
            charBundleLoader.parentName = Utility.GetBundlePath(Utility.PathList.CHARACTER_MISSION_PATH);
            charBundleLoader.LoadCompCallbackAssetBundle = (AssetBundleOperation bundle) =>
            {
                face.sprite = bundle.LoadSprite(CardPaths.CharacterMissionFace(g_list.card_masters_id));
                char_name.sprite = bundle.LoadSprite(CardPaths.CharacterMissionName(g_list.card_masters_id));
            };

            AssetBundleManager.Instance.LoadAssetStorage(charBundleLoader);
        }
    }

    //Checker for NEw Dot to appear
    public bool CheckNewFlag()
    {
        bool isNew = false;

        // Returns true at the first row whose new icon is active; with no rows it returns false.
        // Each child must carry a ScenarioChapterElement somewhere below it.
        for (int i = 0; i < origin.childCount; i++)
        {
            ScenarioChapterElement a = origin.GetChild(i).gameObject.GetComponentInChildren<ScenarioChapterElement>();

            if (a.IsNew() == true)
            {
                isNew = true;
                break;
            }
        }

        return isNew;
    }
}
