/*
 * Menu scene for the enhanced armor screens: on enable it shows a badge for each combine
 * experience or money campaign active at the player's level, and each GoTo method plays the menu
 * sound before switching scene. The overview, push limits and sell routes set a checkpoint first,
 * while make and fusion do not.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;

public class AddArmorScene : UIScene
{
    public Image CampExp;
    public Image CampMoney;

    public void OnEnable() {
        // キャンペーン
        var group = AW_GameInfoManager.GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);
        // Both badges are hidden first so a badge from an earlier enable does not stay lit when
        // the campaign is gone or the lookup returns null.
        CampExp.gameObject.SetActive(false);
        CampMoney.gameObject.SetActive(false);
        if (group != null) {
            if (group.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineEAEXP)) {
            	CampExp.gameObject.SetActive(true);
            }
            if (group.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineEAMoney)) {
            	CampMoney.gameObject.SetActive(true);
            }
        }
    }
      public override void BeforeTransition()
        {
            // Completion is signalled only from the RowsAnimator exit callback, which runs after
            // every row has slid out plus its exit delay.
            GetComponentInChildren<RowsAnimator>().Exit(() =>
            {
                onBeforeTransitionComplete.Invoke();
            });
        }

    public void GoToAddArmorMake()
    {
        PlaySe();
        UISceneManager.Instance.Transition(UIScene.Id.AddArmorMake, null, true, string.Empty);
    }

    public void GoToAddArmorFusion()
    {
        PlaySe();
        UISceneManager.Instance.Transition(UIScene.Id.AddArmorFusion, null, true, string.Empty);
    }

    public void GoToAddArmorOverview()
    {
        PlaySe();
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.AddArmorOverview, null, true, string.Empty);
    }

    public void GoToAddArmorPushLimits()
    {
        PlaySe();
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.AddArmorPushLimits, null, true, string.Empty);
    }

    public void GoToAddArmorSell()
    {
        PlaySe();
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.AddArmorSelectCardSell, null, true, string.Empty);
    }

    public void PlaySe ()
    {
        SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
    }
}
