/*
 * Drives one row of the scenario list: it shows a mission's name, difficulty, attribute, wave
 * count, stamina cost and new marker, and it plays the mission's story when chosen. Navigate opens
 * a confirmation popup. On OK, once the popup has closed, CallbackEndTransition either derives a
 * file name directly or runs ResultApiRequest to fetch the opening and ending scenario file names.
 * CallBackLoadFinish then loads both scenario text assets, hides the new marker and opens the
 * Scenario scene. base_data, set by Display, is shared by all of these and must be set before
 * Navigate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using AW_GameDefine;
using AssetBundles;
using System.Collections;
using AW_API_PostCreate;
using AW_MasterManager;

public class ScenarioChapterElement : MonoBehaviour, IView<ScenarioSelectionModel.MissionDataBase>
{
    private BattleLoadModel model;

    /// <summary>
    /// File names filled in by CallbackEndTransition or ResultApiRequest and used to build asset
    /// bundle paths in CallBackLoadFinish; they stay empty if that half is never requested.
    /// </summary>
    public string opening_scenario_name = string.Empty;
    public string ending_scenario_name = string.Empty;

    public Text quest_name;
    public Text waves_txt;
    public Text stamina_txt;
    public Image more_easy;
    public Image easy;
    public Image normal;
    public Image hard;
    public Image very_hard;
    public Image extream;
    public Image att_all;
    public Image att_atk;
    public Image att_bar;
    public Image att_def;
    public Image att_jam;
    public Image att_sup;
    public Image att_tec;
    public Image mission_clear_1;
    public Image mission_clear_2;
    public Image mission_clear_3;
    public Image clear_icon;
    public Image new_icon;
    public Image bg;
    public Sprite normal_sprite;
    public Sprite hard_sprite;

    private ScenarioSelectionModel.MissionDataBase base_data;

    /// <summary>
    /// load_flg marks that ResultApiRequest has ended; err holds its last error code and decides
    /// which branch CallBackLoadFinish takes.
    /// </summary>
    private bool load_flg;
    private int err = 0;

    /// <summary>
    /// Request ids keyed by loadApi; a key is present only if that half of the scenario was
    /// requested.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    private enum loadApi
    {
        opening_scenario_info = 0,
        ending_scenario_info
    }

    /// <summary>
    /// The popup shows base_data.name followed by a fixed suffix. OK subscribes
    /// CallbackEndTransition before going back, so loading starts only after the popup's transition
    /// has ended; Cancel just goes back.
    /// </summary>
    public void Navigate()
    {
        var transition = UISceneManager.Instance;
        var windowID = UIScene.Id.PopupMessage;
        var title = (int)PopupModel.TitleLabel.WithSE;
        var message = base_data.name;
        var message2 = "を再生しますか？";

        //クリック動作
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> ClickActions = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
        ClickActions.Add(PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
        {
            UISceneManager.Instance.OnTransitionEnd.AddListener(CallbackEndTransition);
            UISceneManager.Instance.Back(true);

        });

        ClickActions.Add(PopupModel.ComponentLabel.CancelBt, (PopupController controller, PopupModel.Payload payload) =>
        {
            UISceneManager.Instance.Back(true);
        });

        transition.LocalTransition(windowID, new PopupModel((PopupModel.TitleLabel)title, message, message2, ClickActions), true, string.Empty);
    }

    private void CallbackEndTransition(UIScene s)
    {
        // Unsubscribes at once, so the handler runs once per OK press and not on later
        // transitions.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallbackEndTransition);

        // A type of -1 skips the server: the opening name is the id after seven zeros, so id 12
        // gives 000000012. err keeps its current value, and the ending name is not touched.
        if (base_data.type == -1)
        {
            opening_scenario_name = string.Format("0000000{0}", base_data.opening_scenario_masters_id);
            CallBackLoadFinish();
        }
        else
        {
            UISceneManager.Instance.StartCoroutine(ResultApiRequest(CallBackLoadFinish));
        }
    }

    private IEnumerator ResultApiRequest(System.Action callback = null)
    {
        // Shows the connecting indicator; CallBackLoadFinish closes it with EndConnect before
        // anything else.
        UISceneManager.Instance.StartConnect(0.5f);

        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init();
        loadId.Clear();

        int index = 0;

        // Only types 0 and 1 are read; any other type leaves index at 0, so no request is queued
        // for that half.
        if (base_data.type == 0)
        {
            index = ((ScenarioSelectionModel.MainMissionData)base_data).opening_scenario_masters_id;
        }
        else if (base_data.type == 1)
        {
            index = ((ScenarioSelectionModel.CharacterMissionData)base_data).opening_scenario_masters_id;
        }

        Dictionary<string, string> post_data;

        if (index != 0)
        {
            // The scenario type sent is the mission type plus one, so type 0 sends 1 and type 1
            // sends 2.
            post_data = PostCreate.PostAlbumAdvName(user_id, uuid, (PostCreate.ScenarioType)(base_data.type+1), PostCreate.ScenarioFlg.Opening, index, PostCreate.EventFlg.NotEvent);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, post_data);
			loadId.Add((int)loadApi.opening_scenario_info, id);
        }

        if (base_data.type == 0)
        {
            index = ((ScenarioSelectionModel.MainMissionData)base_data).ending_scenario_masters_id;
        }
        else if (base_data.type == 1)
        {
            index = ((ScenarioSelectionModel.CharacterMissionData)base_data).ending_scenario_masters_id;
        }

        if (index != 0)
        {
            post_data = PostCreate.PostAlbumAdvName(user_id, uuid, (PostCreate.ScenarioType)(base_data.type + 1), PostCreate.ScenarioFlg.Ending, index, PostCreate.EventFlg.NotEvent);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, post_data);
			loadId.Add((int)loadApi.ending_scenario_info, id);
        }        

        // call run
        APIManager.Instance.CallRun();

        while (APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        // Starts as no error; a failed half sets err, runs the callback and stops before the other
        // half is read.
        err = (int)APIManager.ERROR_API.NONE;

        int api_err = 0;

        // Halves that were not queued are skipped, leaving their names as they were before.
        if (loadId.ContainsKey((int)loadApi.opening_scenario_info))
        {
            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.opening_scenario_info]);

            if (api_err == (int)APIManager.ERROR_API.NONE)
            {
                Dictionary<string, object> user_chapter_info_data = APIManager.Instance.getData(loadId[(int)loadApi.opening_scenario_info]);

                opening_scenario_name = (string)user_chapter_info_data["scenario_file_name"];
            }
            else
            {
                load_flg = true;
                err = api_err;

                if (callback != null)
                {
                    callback();
                }

                yield break;
            }
        }

        if (loadId.ContainsKey((int)loadApi.ending_scenario_info))
        {
            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ending_scenario_info]);

            if (api_err == (int)APIManager.ERROR_API.NONE)
            {
                Dictionary<string, object> user_chapter_info_data = APIManager.Instance.getData(loadId[(int)loadApi.ending_scenario_info]);

                ending_scenario_name = (string)user_chapter_info_data["scenario_file_name"];
            }
            else
            {
                load_flg = true;
                err = api_err;

                if (callback != null)
                {
                    callback();
                }

                yield break;
            }
        }

        // api_err is NONE from the last checked half, or its initial 0 if neither half was
        // requested.
        load_flg = true;
        err = api_err;

        if (callback != null)
        {
            callback();
        }
    }

    void CallBackLoadFinish()
    {
        // Closes the connecting indicator first; the checks after it go in priority order and only
        // one branch runs.
        UISceneManager.Instance.EndConnect();

        if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
        {
            //移行警告表示
            GameUtils.TakeOverUpdate();
        }
        else if (err == 0)
        {
            // Reached only when no update popup or takeover warning is due and err is 0.
            BattleLoadModel tempData = new BattleLoadModel();
            tempData.scenario_model = new ScenarioModel();

            ChildrenAssetLoader assetLoader = new ChildrenAssetLoader();
            // Bundle paths gain an adv/ prefix when LoadingDataResources is set: name X gives
            // adv/ADV_X, otherwise ADV_X, with X also used as the asset name inside.
            if (AssetBundleManager.LoadingDataResources)
            {
                assetLoader.parentName = "adv/ADV_" + opening_scenario_name;
            }
            else
            {
                assetLoader.parentName = "ADV_" + opening_scenario_name;
            }
            assetLoader.childrenName = opening_scenario_name;
            assetLoader.LoadCompCallbackAsset = (UnityEngine.Object asset) =>
            {
                tempData.scenario_model.source = asset as TextAsset;
            };
            AssetBundleManager.Instance.LoadAssetStorage(assetLoader);

            assetLoader = new ChildrenAssetLoader();
            if (AssetBundleManager.LoadingDataResources)
            {
                assetLoader.parentName = "adv/ADV_" + ending_scenario_name;
            }
            else
            {
                assetLoader.parentName = "ADV_" + ending_scenario_name;
            }
            assetLoader.childrenName = ending_scenario_name;
            assetLoader.LoadCompCallbackAsset = (UnityEngine.Object asset) =>
            {
                tempData.scenario_model.end_source = asset as TextAsset;
            };
            AssetBundleManager.Instance.LoadAssetStorage(assetLoader);

            // If the opening text is still missing when checked, the ending text is moved into
            // source, so a mission with only an ending scenario still has its story in the first
            // slot.
            if (tempData.scenario_model.source == null)
            {
                if (tempData.scenario_model.end_source != null)
                {
                    tempData.scenario_model.source = tempData.scenario_model.end_source;
                    tempData.scenario_model.end_source = null;
                }
            }

            // Hides the marker, so IsNew and CheckNewFlag report this row as seen from now on.
            new_icon.gameObject.SetActive(false);

            UISceneManager.Instance.LocalTransition(UIScene.Id.Scenario, tempData, true, string.Empty);
        }
        else if (err == 99)
        {
            GameUtils.Maintenance();
        }
        else
        {
            // Any other nonzero code goes to the generic error handler with that code.
            GameUtils.Error(err);
        }
    }

    /// <summary>
    /// Stores the mission for Navigate and sets the row's widgets. Icons are only switched on here,
    /// never off, so a second call could leave two difficulty or attribute icons active.
    /// </summary>
    public void Display(ScenarioSelectionModel.MissionDataBase data)
    {
        base_data = data;
        quest_name.text = data.name;

        //Changed Difficulty UI
        if (data.difficulty > 100)
        {
            // Difficulty picks one of six bands by strict thresholds: above 100, 80, 60, 40, 20,
            // else the lowest. For example, 60 is not above 60, so it lands in normal. The band's
            // child named Text shows the raw number.
            extream.gameObject.SetActive(true);
            Utils.FindChild(extream.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 80)
        {
            very_hard.gameObject.SetActive(true);
            Utils.FindChild(very_hard.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 60)
        {
            hard.gameObject.SetActive(true);
            Utils.FindChild(hard.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 40)
        {
            normal.gameObject.SetActive(true);
            Utils.FindChild(normal.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 20)
        {
            easy.gameObject.SetActive(true);
            Utils.FindChild(easy.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else
        {
            more_easy.gameObject.SetActive(true);
            Utils.FindChild(more_easy.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }

        //Changed Attribute UI
        switch ((GameDefine.Attribute)data.attribute_masters_id)
        {
            // An attribute id outside these seven cases shows no attribute icon.
            case GameDefine.Attribute.All:
                att_all.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Balance:
                att_bar.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Attack:
                att_atk.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Defence:
                att_def.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Technical:
                att_tec.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Support:
                att_sup.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Jamming:
                att_jam.gameObject.SetActive(true);
                break;
        }

		bool is_clear = false;
		
        clear_icon.gameObject.SetActive(is_clear);
        // The new icon mirrors data.is_new as set by ChapterScenarioListView from album flags;
        // IsNew reads it back.
        new_icon.gameObject.SetActive(data.is_new);
        waves_txt.text = "ＷＡＶＥ数" + data.wave_total_number;
        stamina_txt.text = "消費ＡＥ" + data.spend_stamina;
    }

    public bool IsNew()
    {
        return new_icon.gameObject.activeSelf;
    }
}
