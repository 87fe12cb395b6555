/*
 * Sends the tutorial to the quest confirmation screen without passing a model.
 */
using UnityEngine;

namespace Tutorial
{
    class TutorialToQuestConfirme : MonoBehaviour
    {
        public void GoToQuestConfirme()
        {
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.QuestConfirmation, null, true);
        }
    }
}
