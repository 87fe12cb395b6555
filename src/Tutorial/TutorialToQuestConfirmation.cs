/*
 * Advances the tutorial to TS_MISSION_SELECT_1_04, then opens friend select with the model of the
 * enclosing ChapterElement.
 */
using UnityEngine;

namespace Tutorial
{
    public class TutorialToQuestConfirmation : MonoBehaviour
    {
        public void Transition()
        {
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_04);

            // GetComponentInParent also checks this object itself, and a ChapterElement must be
            // found before e.model is read.
            ChapterElement e = GetComponentInParent<ChapterElement>();

			TutorialUISceneManager.Instance.LocalTransition(Tutorial.TutorialUIScene.Id.FriendSelect, e.model, true);
		}
    }
}
