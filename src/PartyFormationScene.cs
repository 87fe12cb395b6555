/*
 * Serves as the hub screen of the party menu. On Start it looks up the navigation bar and shows a
 * balloon for each combine campaign (card EXP or money) active at the player's level. Each GoTo
 * method plays the menu sound and then transitions to its screen with a newly built model.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;

public class PartyFormationScene : UIScene
{
    public RowsAnimator anim;
    public GameObject navbar;
    public Image CampExp;
    public Image CampMoney;

	/// <summary>
	/// Both balloons are hidden first and shown only when their campaign type is present; a null
	/// campaign map leaves both hidden.
	/// </summary>
	void Start () {
		// 画面初期化時にNavgationBarのオブジェクトを取得する
		navbar = GameObject.Find("Navigation bar");
		var campInfo = AW_GameInfoManager.GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);
	// カードYP経験値倍化中はふきだしを表示させる
		CampExp.gameObject.SetActive(false);
        CampMoney.gameObject.SetActive(false);
		if (campInfo != null) {
			if (campInfo.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineCardEXP)) {
				CampExp.gameObject.SetActive(true);
			}
            if (campInfo.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineCardMoney)) {
                CampMoney.gameObject.SetActive(true);
            }
		}
    }

    // 画面が有効になった時に通信中アニメーションを終了する.
    private void OnEnable() {
        UISceneManager.Instance.EndConnect();
    }

	public override void BeforeTransition () {
        // The transition continues only after the exit animation finishes and invokes
        // onBeforeTransitionComplete.
        anim.Exit(() => { onBeforeTransitionComplete.Invoke(); });
	}

	public void GoToPartyFormationMain() {
		PlaySe();
        UISceneManager.Instance.Transition (UIScene.Id.PartyFormationMain, new PartyFormationMainModel());
	}

	public void GoToPushLimits() {
		PlaySe();
        UISceneManager.Instance.Transition (UIScene.Id.PushLimits, new PushLimitsModel(true));
	}

	public void GoToCardUpgrade() {
		PlaySe();
        UISceneManager.Instance.Transition (UIScene.Id.CardUpgrade, new CardUpgradeModel(true));
	}

	public void GoToCardOverview() {
		PlaySe();
		CardsGridModel model = new CardsGridModel ();
        UISceneManager.Instance.Transition (UIScene.Id.CardOverview, model);
	}
	
	public void GoToPartySell() {
        PlaySe();
        CardsGridModel model = new CardsGridModel();
        UISceneManager.Instance.Transition(UIScene.Id.PartySell, model);
    }

    public void GoToFusion() {
        PlaySe();
        FusionModel model = new FusionModel();
        UISceneManager.Instance.Transition(UIScene.Id.Fusion, model);
    }

	public void PlaySe(){
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
	}

// アーマータブに切り替える
	public void GoToAddArmor(){
		// Depends on the hierarchy names "GameObject" and "Button 3" under the bar found in Start;
		// turning that Toggle on switches the navigation bar to its tab.
		Transform hoge = navbar.transform.FindChild("GameObject");
		hoge.FindChild("Button 3").GetComponent<Toggle>().isOn = true;
   }
}
