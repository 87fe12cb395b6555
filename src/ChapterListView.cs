/*
 * Lays out the chapter rows of one quest list inside a parent DropDown. Display picks which
 * chapters to show, clones a prefab row for each in reverse order, and keeps their ChapterElements
 * in CeGo. Update then fetches campaign data every frame for the stored quest type and has each
 * row recompute its stamina cost. When OnEnableToExpansion is set, Start and OnEnable open the
 * parent DropDown at the end of the frame, and OnDisable cancels a pending opening. The parent
 * object must carry a DropDown component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using AW_GameDefine;

public class ChapterListView : MonoBehaviour, IView<ChapterListModel>
{
    public GameObject prefab;
    public Transform origin;
    public bool OnEnableToExpansion = false;

    /// <summary>
    /// Set in Start so that OnEnable, which Unity runs before Start the first time, does not
    /// schedule a second expansion.
    /// </summary>
    private bool started = false;
    private Coroutine routine;

    /// <summary>
    /// Quest kind from the last Display; it picks the campaign lookup in Update and the subclass
    /// that model is cast to.
    /// </summary>
    private QuestModel.type type;

    private ChapterListModel model;
    /// <summary>
    /// Rows built by the last Display, refreshed by Update.
    /// </summary>
    private List<ChapterElement> CeGo;

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void Start()
    {
        started = true;
        DropDown dd = transform.parent.GetComponent<DropDown>();
        if (OnEnableToExpansion && !dd.Expanded)
        {
            // routine is cleared once the expansion runs, so OnDisable only stops a call that is
            // still pending.
            routine = StartCoroutine(WaitForEndOfFrame(() =>
            {
                dd.ToggleExpansion();
                routine = null;
            }));
        }
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void OnEnable()
    {
        DropDown dd = transform.parent.GetComponent<DropDown>();
        if (started && OnEnableToExpansion && !dd.Expanded)
        {
            routine = StartCoroutine(WaitForEndOfFrame(() =>
            {
                dd.ToggleExpansion();
                routine = null;
            }));
        }
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    void OnDisable()
    {
        // Clearing CeGo leaves Update with no rows to refresh until Display runs again; the cloned
        // row objects remain in the hierarchy.
        if (routine != null) StopCoroutine(routine);
        routine = null;

        if (CeGo != null)
        {
            CeGo.Clear();
        }
    }

    /// <summary>
    /// ドロップダウンボタンのエクスパンション処理
    /// </summary>
    private IEnumerator WaitForEndOfFrame(System.Action act)
    {
        // Waits until the current frame has finished rendering, then runs act.
        yield return new WaitForEndOfFrame();
        act();
    }

    public void Display(ChapterListModel data)
    {

    }

    /// <summary>
    /// Two passes: the first picks chapters in data order, and the second builds rows from them in
    /// reverse.
    /// </summary>
    public void Display(QuestModel.type type, ChapterListModel data, UserMissionModel mission_model, bool is_normal, Dictionary<GameDefine.CampaignType, int> campaign = null)
    {
        List<ChapterModel> models = new List<ChapterModel>();
        this.type = type;
        model = data;

        int index = 0;
        foreach (ChapterModel cm in data.chapterModels)
        {
            UserMissionModel.MissionInfo mi = null;

            if (mission_model != null && mission_model.mission_information_ssv != null)
            {
                foreach (UserMissionModel.MissionInfo info in mission_model.mission_information_ssv)
                {
                    if (info.id == cm.id)
                    {
                        mi = info;
                        // A chapter with a matching mission entry is marked cleared on the shared
                        // model object, which other holders of that object also see.
                        cm.is_clear = true;
                        break;
                    }
                }
            }

            index++;
            models.Add(cm);

            // For main quests, the first pass stops right after the first chapter with no mission
            // info. With chapters A, B and C where only A is cleared, the list is [A, B]. Other
            // quest types keep every chapter.
            if(type == QuestModel.type.MAIN)
            {
                if (mi == null) break;
            }
        }

        // Reversed so the last chapter picked is cloned first.
        models.Reverse();

        if (CeGo != null)
        {
            CeGo.Clear();
        }
        CeGo = new List<ChapterElement>();

        index = 0;
        foreach (ChapterModel cm in models)
        {
            // Mission info is looked up again because the first pass does not keep it per chapter.
            GameObject go = Utils.CloneObject(prefab, origin, false, false);
            ChapterElement ce = go.GetComponentInChildren<ChapterElement>();
            ce.model = cm;

            UserMissionModel.MissionInfo mi = null;

            if (mission_model != null && mission_model.mission_information_ssv != null)
            {
                foreach (UserMissionModel.MissionInfo info in mission_model.mission_information_ssv)
                {
                    if (info.id == cm.id)
                    {
                        mi = info;
                        break;
                    }
                }
            }
            ce.Display(cm, mi, is_normal, campaign);
            CeGo.Add(ce);
            index++;

            // For main quests, row building stops once index passes
            // lastest_clear_main_mission_masters_id. With a value of 2 and four models, rows are
            // made at index 1, 2 and 3, then it stops at 3.
            if (type == QuestModel.type.MAIN
                && mission_model != null)
            {
                if (mission_model.lastest_clear_main_mission_masters_id < index) break;
            }
        }
    }

    /// <summary>
    /// Runs every frame and fetches campaign data for the stored quest type. MAIN, EVENT_DROP and
    /// EVENT_POINT cast model to their list subclass to pass its group id, so Display must have
    /// received that subclass. A type with no case passes a null campaign, which shows the base
    /// cost.
    /// </summary>
    public void Update()
    {
        Dictionary<GameDefine.CampaignType, int> campaign = null;
        switch (type)
        {
            case QuestModel.type.MAIN:
                //キャンペーン情報初期化
                MainChapterListModel main_model = (MainChapterListModel)model;
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.Main,
                    main_model.main_mission_group_masters_id);

                break;
            case QuestModel.type.CHARACTER:
                //キャンペーン情報初期化
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.Character);

                break;
            case QuestModel.type.TERM:
                //キャンペーン情報初期化
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.TimeLimited);

                break;
            case QuestModel.type.WEEKDAY:
                //キャンペーン情報初期化
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.Weekly);

                break;
            case QuestModel.type.EVENT_DROP:
                //キャンペーン情報初期化
                EventDropChapterListModel event_drop_model = (EventDropChapterListModel)model;
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.EvDrop,
                    event_drop_model.event_drop_mission_group_masters_id);

                break;
            case QuestModel.type.EVENT_POINT:
                //キャンペーン情報初期化
                EventPointChapterListModel event_point_model = (EventPointChapterListModel)model;
                campaign = AW_GameInfoManager.GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.EvPoint,
                    event_point_model.event_point_mission_group_masters_id);

                break;
        }

        if (CeGo != null)
        {
            foreach (ChapterElement ce in CeGo)
            {
                ce.ReDisplay(campaign);
            }
        }
    }
}
