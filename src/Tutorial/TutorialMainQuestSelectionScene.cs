/*
 * Builds a main quest model with a single chapter from the first chapter of the tutorial quest
 * data and passes it to the controller. The data argument of Load is not read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class TutorialMainQuestSelectionScene : TutorialUIScene
    {
        public TutorialMainQuestSelectionController controller = null;

        public override void Load(IModel data)
        {
            TutorialData tData = TutorialBootManager.Instance.tutorial_data;

            var m = new MainChapterModel();
            // Only chapter_data[0] is read, so the tutorial data needs at least one chapter.
            m.name = tData.quest_data.chapter_data[0].chapter_name;
            m.spend_stamina = tData.quest_data.chapter_data[0].stamina;
            m.wave_total_number = tData.quest_data.chapter_data[0].wave_num;
            m.attribute_masters_id = tData.quest_data.chapter_data[0].attribute;
            m.difficulty = tData.quest_data.chapter_data[0].difficulty;
            MainChapterListModel ch = new MainChapterListModel();
            ch.chapterModels = new List<ChapterModel>();
            ch.chapterModels.Add(m);
            MainQuestModel mq = new MainQuestModel();
            mq.title = tData.quest_data.quest_name;
            mq.chapterListModel = ch;


            QuestListModel ql = new QuestListModel();
            // "Main" matches both the dictionary key and the category check the controller applies
            // before displaying.
            ql.category = "Main";
            ql.quest_models = new List<QuestModel>();
            ql.quest_models.Add(mq);

            MainQuestSelectionModel model_ = new MainQuestSelectionModel();
            Dictionary<string, QuestListModel> _questListModels_ = new Dictionary<string, QuestListModel>();
            _questListModels_.Add("Main", ql);
            model_.questListModels = _questListModels_;

            Dictionary<string, UserMissionListModel> userMissionModels = new Dictionary<string, UserMissionListModel>();
            UserMissionListModel umodel = new UserMissionListModel();
            // An empty mission array, so the list view gets a mission model that holds no entries.
            umodel.models = new UserMissionModel[0];
            userMissionModels.Add("Main", umodel);
            model_.userMissionModels = userMissionModels;

            // The controller keeps this model and draws it again each time it is enabled.
            controller.Dispatch(model_);
        }
    }
}
