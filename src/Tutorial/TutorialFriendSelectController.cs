/*
 * Friend-select controller for the tutorial. Dispatch shows the helper list through
 * FriendSelectView, and at step TS_MISSION_SELECT_1_04 shows the first guide with the second
 * hidden. The OK handler swaps to the second guide and advances to step 1_05, so a later Dispatch
 * no longer shows the first guide.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using DG.Tweening;
using Audio;
using GameCore;

namespace Tutorial
{
    public class TutorialFriendSelectController : Controller<FriendSelectModel>
    {
        public FriendSelectView view;
        public GameObject tutorial_mission_select_1_04;
        public GameObject tutorial_mission_select_1_05;


        public override void Dispatch(FriendSelectModel data)
        {
            view.Display(data);

            if(TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_04)
            {
                tutorial_mission_select_1_04.SetActive(true);
                tutorial_mission_select_1_05.SetActive(false);
            }
        }

        public void OnTapMission_1_04_Ok()
        {
            SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            tutorial_mission_select_1_04.SetActive(false);
            tutorial_mission_select_1_05.SetActive(true);
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_05);
        }


    }
}
