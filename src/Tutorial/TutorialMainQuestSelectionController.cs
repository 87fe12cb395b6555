/*
 * Drives the tutorial main quest selection screen. On enable it shows the tutorial top and
 * navigation bars, starts the my-page BGM, selects the first quest toggle, redraws the stored
 * model and shows the guide object at one tutorial step. Dispatch(model) stores the model, clears
 * the list view and passes the "Main" quest list and mission list to the two-argument Dispatch.
 * That overload displays them only when the category is "Main".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Tutorial
{
    public class TutorialMainQuestSelectionController : Controller<MainQuestSelectionModel>
    {
        GameObject TopBar;
        GameObject NavBar;

		protected Dictionary<string,QuestListModel> questListModels = new Dictionary<string, QuestListModel>();
		public QuestListView MainQuestListView;

        MainQuestSelectionModel model_ = null;

        //Button用
        public Image button_image;

        [Header("Element 0が遷移してきた時に選択されています。")]
        public List<Toggle> questToggleList = new List<Toggle>();

		void Awake()
        {
			// activated starts out false on every Awake.
			activated = false;
        }

        void OnEnable()
        {
            //チュートリアル用処理

            TopBar = this.transform.parent.transform.Find("Tutorial Top bar").gameObject;

            if(TopBar!=null)
            {
                TopBar.SetActive(true);
            }

            NavBar = this.transform.parent.transform.Find("Tutorial Navigation bar").gameObject;

            if (NavBar != null)
            {
                NavBar.SetActive(true);
            }

            Audio.SystemBgmAudioHandler.Instance.PlayBgm(Audio.SystemBgmAudioHandler.Sfx.MYPAGE);

            // Only the first toggle is switched on and every other toggle is switched off.
            for (int i = 0; i < questToggleList.Count; i++)
            {
                if (i == 0)
                {
                    questToggleList[i].isOn = true;
                }
                else
                {
                    questToggleList[i].isOn = false;
                }
            }

            // Relies on model_ having been set by an earlier Dispatch call, such as the one from
            // the scene's Load.
            Dispatch(model_);

            // tutorial_mission_select_1_03 is shown only when TutorialSteps equals 27.
            if (TutorialBootManager.Instance.TutorialSteps == 27)
            {
                tutorial_mission_select_1_03.SetActive(true);
            }
        }

        //ボタン表示テスト
        public GameObject tutorial_mission_select_1_03;

        public bool activated { get; set; }

        public override void OnTransition(bool isOnBack)
        {
            
        }

        public override void Dispatch(MainQuestSelectionModel model)
        {
            model_ = model;
            MainQuestListView.Clear();

            // Both dictionaries must contain a "Main" key, or the indexer throws
            // KeyNotFoundException.
            Dispatch(model.questListModels["Main"], model.userMissionModels["Main"]);
        }

        public void Dispatch(QuestListModel model,UserMissionListModel mission_model)
        {
            if (model.category == "Main")
            {
                MainQuestListView.Display(model, mission_model, true, -1, -1);
            }
        }

        public void SwitchTab(string category)
        {
        }

        public void OnButtonClick()
        {
            
        }
    }
}
