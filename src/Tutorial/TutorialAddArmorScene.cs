/*
 * Tutorial armor menu scene. When enabled, it shows the top and navigation bars, shows the 1_02
 * guide if that is the current step, and binds the top bar to UserStatusManager with the tutorial
 * user data. Closing the 1_02 guide swaps in the 1_04 guide and sets step 1_04. Choosing armor
 * making sets step 1_05 and moves to the AddArmorMake scene, whose controller reacts to that step.
 */
using DG.Tweening;
using Cutin;
using Pjfb;
using UnityEngine;

// 強化外装画面のシーン
namespace Tutorial
{
    public class TutorialAddArmorScene : TutorialUIScene
    {
        public GameObject armor_make_1_02;
        public GameObject armor_make_1_04;

        private void OnEnable()
        {
            // Both bars are found by name as siblings under the parent; if Find returns null,
            // accessing .gameObject throws.
            GameObject topObj = transform.parent.transform.Find("Tutorial Top bar").gameObject;
            topObj.SetActive(true);
            GameObject sideBar = transform.parent.transform.Find("Tutorial Navigation bar").gameObject;
            sideBar.SetActive(true);
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_02)
            {
                armor_make_1_02.SetActive(true);
            }
            // Binding the top bar here lets later screens, such as the craft confirmation, read
            // coins from UserStatusManager.Instance.TopBarView.
            UserStatusManager.Instance.TopBarView = topObj.GetComponent<TopBarView>();
            UserStatusManager.Instance.TopBarView.Display(TutorialBootManager.Instance.us_data, TutorialBootManager.Instance.s_data);
        }

        public override void BeforeTransition()
        {
            // Completion is signalled only after the RowsAnimator exit animation ends, so a
            // RowsAnimator must exist among the children.
            GetComponentInChildren<RowsAnimator>().Exit(() => onBeforeTransitionComplete.Invoke());
        }

        public void GoToAddArmorMake()
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
            // The step is set before the transition so that the crafting controller's Dispatch
            // sees 1_05.
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_05);
            TutorialUISceneManager.instance.LocalTransition(TutorialUIScene.Id.AddArmorMake, null, true);
        }

        public void GoToAddArmorFusion()
        {
        }

        public void GoToAddArmorOverview()
        {
            UISceneManager.Instance.SetCheckpoint();
        }

        public void GoToAddArmorPushLimits()
        {
            UISceneManager.Instance.SetCheckpoint();
        }

        public void GoToAddArmorSell()
        {
            UISceneManager.Instance.SetCheckpoint();
        }
        public void ArmorMake102Close()
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            armor_make_1_02.SetActive(false);
            armor_make_1_04.SetActive(true);
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_04);
        }
    }
}
