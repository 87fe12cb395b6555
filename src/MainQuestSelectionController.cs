/*
 * Drives the quest selection screen, with three list views (main, character, event), a row of tab
 * toggles and a normal/hard difficulty button. Dispatch(model) shows the tab at start_tab_index,
 * clears all views and refills each quest category. The four event categories all go to the one
 * event view, along with the event id to open. OnButtonClick flips the difficulty, stores it in
 * UserLoginManager, keeps the current tab and dispatches the same model again. When the screen is
 * enabled on tab 2, Update starts a short coroutine that restores the event list's scroll
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Audio;

public class MainQuestSelectionController : Controller<MainQuestSelectionModel>
{
	[SerializeField]
	GameObject TopBar;
	[SerializeField]
	GameObject NavBar;

	/// <summary>
	/// Set only by Dispatch and reused by OnEnable, the category Dispatch and OnButtonClick.
	/// </summary>
	private MainQuestSelectionModel model_;

    /// <summary>
    /// クエストリスト
    /// </summary>
	public QuestListView MainQuestListView;
	public QuestListView CharQuestListView;
	public QuestListView EventQuestListView;
    private QuestListView[] ListViews;

    public Sprite normal;
    public Sprite hard;
    public Image button_image;

    private NavigateTo homeToggle_;

    /// <summary>
    /// Toggle i and ListViews[i] are driven together, so the toggles must be in the order main,
    /// character, event. A fourth toggle would index past ListViews.
    /// </summary>
    [SerializeField, Header("Element 0が遷移してきた時に選択されています。")]
    public List<Toggle> questToggleList = new List<Toggle>();

    protected Dictionary<string, QuestListModel> questListModels = new Dictionary<string, QuestListModel>();

    /// <summary>
    /// The button's sprite always shows the other mode: hard while normal is active, and normal
    /// while hard is active.
    /// </summary>
    private bool is_normal = true;//ハードモード使用

	public bool activated { get; set; }
    /// <summary>
    /// Init clears this flag. If Dispatch runs without a prior Init, it resets to normal mode once.
    /// </summary>
    private bool initFlag = true;

    private void Awake()
    {
        activated = false;

        if (homeToggle_ == null)
        {
            // The fixed hierarchy path must exist. Find returns null otherwise, and the
            // GetComponent call then throws.
            homeToggle_ = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 1").GetComponent<NavigateTo>();
        }
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// ボタンの初期化
    /// Main.ccから呼ばれるため下記OnEnableの前に初期化
    /// </summary>
    public void Init()
    {
        initFlag = false;

        //ハードモードボタンを状態を新規表示時のみ取得する。
        is_normal = UserLoginManager.Instance.MissionMode == 0;//1が難易度ハード
        button_image.sprite = (is_normal == true ? hard : normal);
    }

    void OnEnable()
    {

        Resources.UnloadUnusedAssets();
        // Before the first Dispatch there is no model, so only the asset unload runs.
        if (model_ == null) return;
        SystemBgmAudioHandler.Instance.PlayBgm (SystemBgmAudioHandler.Sfx.MYPAGE);
        UISceneManager.Instance.NavigationUI(true);
        
        // The difficulty button is hidden when the main category has no hard quests. The "Main"
        // entry must exist in questListModels.
        bool flag = model_.questListModels["Main"].hard_quest_models.Count == 0;
        button_image.gameObject.SetActive(!flag);
        // Tab index 2 is the event tab. Update will restore its scroll position.
        if (model_.start_tab_index == 2)
        {
            is_expantion = true;
        }
        else
        {
            is_expantion = false;
        }
        EventQuestListView.GetScrollSize();
    }

    public override void OnTransition(bool isOnBack)
	{
	}

	/// <summary>
	/// 選択済みのクエストを通知して対象シーンに遷移する。
	/// </summary>
	public override void Dispatch(MainQuestSelectionModel model)
	{
        if (initFlag == true)
        {
            is_normal = true;
            button_image.sprite = hard;
            initFlag = false;
        }
        if(ListViews == null)
        {
            // Built lazily in the same order as questToggleList: main, character, event.
            ListViews = new QuestListView[]{ MainQuestListView,CharQuestListView,EventQuestListView};
        }
        //タブ初期選択を切り替える
        for (int i = 0; i < questToggleList.Count; i++)
        {
            if (i == model.start_tab_index)
            {
                questToggleList[i].isOn = true;
                ListViews[i].gameObject.SetActive(true);
            }
            else
            {
                questToggleList[i].isOn = false;
                ListViews[i].gameObject.SetActive(false);
            }
        }
        // Assigned before the category dispatches because they read start_open_event_id and
        // start_open_event_group_id from model_.
        model_ = model;
        // Views are cleared before refilling, so repeated dispatches from OnButtonClick do not
        // stack entries.
        MainQuestListView.Clear ();
        CharQuestListView.Clear ();
        EventQuestListView.Clear ();


        // Every key used here must exist in both dictionaries or the indexer throws. The character
        // category takes the cleared-id list instead of a progress model.
        Dispatch (model.questListModels ["Main"] ,model.userMissionModels["Main"]);
        DispatchCharacter (model.questListModels ["Character"],model.charMissionClearId);
        Dispatch (model.questListModels ["EventPoint"],model.userMissionModels["EventPoint"]);
        Dispatch (model.questListModels ["EventDrop"],model.userMissionModels["EventDrop"]);
        Dispatch (model.questListModels ["TimeLimit"],model.userMissionModels["TimeLimit"]);
        Dispatch (model.questListModels ["Weekday"],model.userMissionModels["Weekday"]);
    }
	/// <summary>
	/// Waits 0.1 seconds before setting the event list's scroll position, then ends the connecting
	/// state that Update started.
	/// </summary>
	IEnumerator SetPosition()
	{
		yield return new WaitForSeconds( 0.1f );
		EventQuestListView.ScrollPositionSet();
		UISceneManager.Instance.EndConnect();
	}

    /// <summary>
    /// フォーマットデータから進捗(クリア済み？)に合わせて表示する
    /// </summary>
	public void Dispatch(QuestListModel model ,UserMissionListModel mission_model) {
		// A category that matches none of these branches is ignored.
		if(model.category == "Main") {
            MainQuestListView.Display(model, mission_model, is_normal);
        } else if (model.category == "Weekday") {
            EventQuestListView.Display(model, mission_model, is_normal,model_.start_open_event_id,model_.start_open_event_group_id);

		} else if (model.category == "TimeLimit") {
			EventQuestListView.Display(model, mission_model, is_normal, model_.start_open_event_id, model_.start_open_event_group_id);

		} else if(model.category == "EventDrop") {
			EventQuestListView.Display(model, mission_model, is_normal, model_.start_open_event_id, model_.start_open_event_group_id);
		} else if(model.category == "EventPoint") {
			EventQuestListView.Display(model, mission_model, is_normal, model_.start_open_event_id, model_.start_open_event_group_id);
		}
    }

    public void DispatchCharacter(QuestListModel model,List<int> clearId)
    {
        if (model.category == "Character") {
            CharQuestListView.DisplayCharacter(model, clearId, is_normal);
		}
    }
    // Update is called once per frame
    bool is_expantion = false;
    void Update ()
	{
		if (is_expantion)
		{
			UISceneManager.Instance.StartConnect(0.5f);
			// The coroutine runs on UISceneManager, so disabling this controller's object does not
			// stop it.
			UISceneManager.Instance.StartCoroutine(SetPosition());
			// Cleared at once, so each enable on the event tab starts only one coroutine.
			is_expantion = false;
        }
    }

    public void SwitchTab(string category)
    {
    }
    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void OnButtonClick()
    {
        if(is_normal==true)
        {
            button_image.sprite = normal;
            is_normal = false;
        }
        else
        {
            button_image.sprite = hard;
            is_normal = true;
        }
        // The open tab is saved so that the redispatch below reopens it instead of the original
        // start tab.
        for (int i = 0; i < questToggleList.Count; i++)
        {
            if (questToggleList[i].isOn)
            {
                model_.start_tab_index = i;
                break;
            }
        }
        // Stored so that Init on the next visit starts in the same mode.
        UserLoginManager.Instance.MissionMode = (is_normal == true ? 0 : 1);
        Dispatch (model_);
    }

	public void OnClickBackButton()
	{
		// Unity's component check is false when Awake found no button or when the button has been
		// destroyed.
		if (homeToggle_)
		{
			homeToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.Main, null);
		}
	}

}
