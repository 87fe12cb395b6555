/*
 * Drives the quest confirmation screen. Dispatch stores the model, resolves campaign modifiers,
 * shows the friend card and selects the main deck, and the arrow handlers cycle through five deck
 * slots. Starting a quest runs OnClickStartQuest, then CallBackUpdateUserStatus, which checks
 * campaign-scaled stamina and fills the shared mission start post data. It then starts
 * ScenarioApiRequest, which queues up to two scenario-name API calls, waits for them and hands off
 * to CallBackLoadFinish. CallBackLoadFinish goes to battle loading or loads the opening scenario
 * asset. selectedDeck is zero-based across all of this, while every value shown or sent is
 * one-based.
 */
using Certification;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CardData; 
using SimpleDebug;
using QuavoVio;
using AssetBundles;
using AW_GameDefine;
using AW_GameInfoManager;

public class QuestConfirmationController : Controller<QuestConfirmationModel> 
{
	public bool activated = false;
	public bool load_once = false;

	/// <summary>
	/// Each member is a key into loadId, mapping a scenario request to the id returned by
	/// APIManager.CallStack.
	/// </summary>
	enum loadApi
	{
		opening_scenario_info,
		ending_scenario_info,
	}

	Dictionary<int,int> loadId = new Dictionary<int, int>();

	/// <summary>
	/// Stays null until getCampaign runs in Dispatch. Its values are treated as percentages when
	/// stamina is computed.
	/// </summary>
	private Dictionary<GameDefine.CampaignType,int> Campaign = null;

	public QuestConfirmationModel model;
	public new QuestConfirmationView view;
	public DeckView deck;
	public DeckCardView frined_view;
	public CardStats frined_stats;
	
	/// <summary>
	/// Zero-based deck index, kept in the range 0 to 4 by the arrow handlers; add 1 for the deck
	/// number shown, sent to the server or passed to deck lookups.
	/// </summary>
	int selectedDeck;
	
	public Text DeckName;
	public Text DeckNumber;
	public Button StartBattleButton;

	public OnProcessEvent OnProcess;
	public UnityEvent OnNavigate;
	
	public Button AbilityButton;
	
	/// <summary>
	/// Set to false when the scenario request starts and to true once its results, or an error, are
	/// recorded.
	/// </summary>
	bool load_flg = false;
	/// <summary>
	/// Holds the last API error code from ScenarioApiRequest, where 0 means success.
	/// CallBackLoadFinish reads it.
	/// </summary>
	int err = 0;

	//シナリオ名
	public string opening_scenario_name = string.Empty;
	public string ending_scenario_name = string.Empty;
	[Serializable]
	public class OnProcessEvent : UnityEvent<float> 
	{
	}
	
	public BannerMarker marker;

	/// <summary>
	/// Clears the scenario names so that names from an earlier quest are not reused if the screen
	/// is shown again.
	/// </summary>
	private void OnEnable()
	{
		opening_scenario_name = string.Empty;
		ending_scenario_name = string.Empty;
	}

	/// <summary>
	/// Sets partyFormationSelectDeckNo to -1 whenever the screen is disabled after a model has been
	/// dispatched.
	/// </summary>
	private void OnDisable()
	{
		if ( model != null )
		{
			model.partyFormationSelectDeckNo = -1;
		}
	}

	public override void Dispatch(
		QuestConfirmationModel data
		)
	{
		model = data;

		// Must run before view.Display, which receives the Campaign map this call fills.
		getCampaign(data);

		view.Display( data ,this.Campaign );
		
		// Five markers, one per deck slot, matching the modulo 5 used by the arrow handlers.
		for ( var i = 0 ; i < 5 ; ++i )
			marker.Add( i );
		
		// main_deck_no is one-based, so a main deck of 3 selects index 2.
		selectedDeck = data.main_deck_no - 1;
		ChangeDeck();
		
		//兵器系
		if ( data.friend_model.user_ea_data != null )
		{
			// -1 is passed in the enhanced armament position when the friend has none.
			frined_view.Display( data.friend_model.user_card_data.card_masters_id , data.friend_model.user_ea_data.enhanced_armament_masters_id , -1 , true );
		}
		else
		{
			frined_view.Display( data.friend_model.user_card_data.card_masters_id , -1 , -1 , true );
		}
		
		// Uses the friend deck's first slot, key 0, which is the first entry of its slot list.
		frined_stats.Display( CardUtils.CalculateAvaterParameSlotData(model.friend_deck_details.slot_data[0]) );
	}

	/// <summary>
	/// キャンペーンデータの取得
	/// </summary>
	private void getCampaign(QuestConfirmationModel data)
	{
		GameDefine.CampaignMissionType type = GameDefine.CampaignMissionType.None;
		int mission_masters_id = 0;
		// Only Main, DropType and PointType supply a mission group id; the other types keep 0. A
		// type not listed keeps None.
		switch ( data.selectedChapterModel.chapter_type )
		{
			//メイン
		case AW_API_PostCreate.PostCreate.MissionType.Main:
			type = GameDefine.CampaignMissionType.Main;
			mission_masters_id = ((MainChapterModel)data.selectedChapterModel).main_mission_group_masters_id;
			break;
			//週替わり
		case AW_API_PostCreate.PostCreate.MissionType.Weekday:
			type = GameDefine.CampaignMissionType.Weekly;
			break;
			//キャラクターシリーズ
		case AW_API_PostCreate.PostCreate.MissionType.Character:
			type = GameDefine.CampaignMissionType.Character;
			break;	
			//期間限定
		case AW_API_PostCreate.PostCreate.MissionType.Period:
			type = GameDefine.CampaignMissionType.TimeLimited;
			break;	
			//ドロップ強化クエスト
		case AW_API_PostCreate.PostCreate.MissionType.DropType:
			type = GameDefine.CampaignMissionType.EvDrop;
			mission_masters_id = ((EventDropChapterModel) data.selectedChapterModel).event_drop_mission_group_masters_id;
			break;	
			//ポイント強化クエスト
		case AW_API_PostCreate.PostCreate.MissionType.PointType:
			type = GameDefine.CampaignMissionType.EvPoint;
			mission_masters_id = ((EventPointChapterModel) data.selectedChapterModel).event_point_mission_group_masters_id;
			break;
		}
		
		// The lookup also depends on the user's current level.
		this.Campaign = GameInfoManager.Instance.getMissionCampaign(UserStatusManager.Instance.UserStatusModel.Level,type,mission_masters_id);
	}

	
	public void Dispatch (
		UserEnhancedArmorModel data
		)
	{
	}
	
	void Awake()
	{
		deck.OnCardTap.AddListener( OnCardCustomize );
		deck.OnCardAdd.AddListener( OnCardSelection );
	}
	
	/// <summary>
	/// The tapped card is not used; the whole quest model is passed to the customize scene.
	/// </summary>
	void OnCardCustomize( DeckUserCardModel c )
	{
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.CharacterCustomize,
			model,
			true,
			string.Empty
			);
	}
	
	void OnCardSelection( DeckUserCardModel c )
	{
	}
	
	public void OnClickAbilityButton()
	{
		// Uses the one-based deck number. Each value returned serves as an index into
		// user_card_list.List.
		Dictionary<int,int> cards = model.user_deck.getMainCard( selectedDeck + 1 );
		
		Dictionary<int,int> abilityId = new Dictionary<int, int>();
		int n = 0;
		foreach( KeyValuePair<int,int> pair in cards )
		{
			// ユーザーカードリスト取得
			AW_DataClasses.UserCardList.CardList card = model.user_card_list.List[pair.Value];
			
			// Keys come from a dictionary, so Add cannot collide here.
			abilityId.Add(pair.Key,card.ability_id);
		}
		
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(
			UIScene.Id.PopupAbility,
			new AbilityModel( deck , frined_view , abilityId , model.friend_model ),
			false ,
			string.Empty
			);
	}
	
	public void OnClickLeftArrow()
	{
		// The start button is disabled first; ChangeDeck re-enables it only when the newly
		// selected slot holds a deck.
		StartBattleButton.interactable = false;
		
		// Adding 5 keeps the operand non-negative, so index 0 wraps to 4: (0 - 1 + 5) % 5 = 4.
		selectedDeck = (selectedDeck - 1 + 5) % 5;
		ChangeDeck();
	}
	
	public void OnClickRightArrow()
	{
		StartBattleButton.interactable = false;
		
		// Index 4 wraps to 0: (4 + 1) % 5 = 0.
		selectedDeck = (selectedDeck + 1) % 5;
		ChangeDeck();
	}
	
	public void OnClickBackButton()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		UISceneManager.Instance.Back( UIScene.Id.QuestConfirmation , (IModel)null , true , true , false , true );
	}
	
	void ChangeDeck()
	{
		deck.Display( model.user_deck , model.user_card_list , model.user_ea , selectedDeck + 1 , false );
		
		if ( model.user_deck.Decks.ContainsKey( selectedDeck + 1 ) )
		{
			DeckName.text = (model.user_deck.Decks[selectedDeck + 1].name);
			StartBattleButton.interactable = true;
		}
		else
		{
			// An empty slot gets a generated label, so index 2 shows "デッキ3".
			DeckName.text = string.Format( "{0}{1}" , "デッキ" , selectedDeck + 1 );
			StartBattleButton.interactable = false;
		}
		
		// Shows the one-based position out of five, for example "3/5" for index 2.
		DeckNumber.text = string.Format( "{0}/{1}" , (selectedDeck + 1) , 5 );
		
		marker.Hilite( selectedDeck );
		
		// The ability button follows the same rule as the start button: it is usable only for a
		// slot that holds a deck.
		if ( model.user_deck.Decks.ContainsKey( selectedDeck + 1 ) )
		{
			AbilityButton.interactable = true;
		}
		else
		{
			AbilityButton.interactable = false;
		}
	}

	public void OnClickStartQuest()
	{
		// Each path that follows ends the connection state with EndConnect, whether through the
		// stamina popup or through CallBackLoadFinish.
		UISceneManager.Instance.StartConnect(
			0.50f
		);

		//カウント処理
		this.CallBackUpdateUserStatus();
	}
	
	/// <summary>
	/// バトルシーンに画面遷移
	/// </summary>
	private void BattleStart()
	{
		//バトルロードデータの作成
		BattleLoadModel battleModel = new BattleLoadModel();
		// Converts back to the one-based deck number.
		battleModel.select_deck_no = selectedDeck + 1;
		battleModel.quest_confirmation_model = model;

		UISceneManager.Instance.LocalTransition(
			UIScene.Id.BattleLoad,
			battleModel,
			true,
			string.Empty
			);
	}

	/// <summary>
	/// ユーザーステータスを更新し、更新結果のフラグをチェック
	/// </summary>
	private void CallBackUpdateUserStatus()
	{
		//開始に必要なスタミナ
		int stamina = this.model.selectedChapterModel.spend_stamina;

		//キャンペーンチェック
		if( this.Campaign != null && this.Campaign.ContainsKey(GameDefine.CampaignType.MissionAE))
		{
			// Applies the MissionAE campaign percentage and rounds half up. A cost of 15 at 50
			// gives 15 * 50 / 100 + 0.5 = 8.0, which becomes 8.
			stamina = (int)(stamina *
			             (float)this.Campaign[GameDefine.CampaignType.MissionAE] / 100
			             + 0.5f);
		}

		//最低1は必要
		if(stamina < 1) stamina = 1;

		// Only compares current stamina with the cost; no stamina is deducted here.
		if(UserStatusManager.Instance.UserStatusModel.ingame_now_stamina < stamina)
		{
			//スタミナ不足表示
			UISceneManager.Instance.EndConnect();

			int title = (int)PopupModel.TitleLabel.OsiraseCloseTitle;
			string message = "ＡＥが不足しています。";
			string message2 = string.Empty;
			
			//ボタンイベントの作成
			Dictionary<PopupModel.ComponentLabel, Action<PopupController,PopupModel.Payload>> OnSetEvents = new Dictionary<PopupModel.ComponentLabel, Action<PopupController,PopupModel.Payload>>();

			//閉じるボタンのイベントを作る
			OnSetEvents.Add(PopupModel.ComponentLabel.CloseBt ,(PopupController controller1 , PopupModel.Payload payload1) =>
			                {
				UISceneManager.Instance.BackLocal(1 , null , true );
			});

			//タイトルとメッセージを指定する
			PopupModel model = new PopupModel(
				(PopupModel.TitleLabel)title,
				message,
				message2,
				OnSetEvents
				);

			UISceneManager.Instance.LocalTransition(
				UIScene.Id.PopupMessageClose,
				model,
				true,
				string.Empty
				);
		}
		else
		{
			//ミッションスタートアクセス
			BattleConnectManager.MissionStartPostData post_data = BattleConnectManager.Instance.mission_start_post_data;
			
			// post_data is the shared instance held by BattleConnectManager, so these assignments
			// change it in place for later use.
			post_data.mission_type = model.selectedChapterModel.chapter_type;
			post_data.mission_masters_id = model.selectedChapterModel.id;
			post_data.deck_no = (selectedDeck + 1);
			post_data.helper_user_cards_id = model.friend_model.user_card_data.id;
			post_data.resume_wave_no = 1;
			
			// Only Period chapters write the two time-limited ids; for other types these fields
			// are not touched here.
			if(post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Period)
			{
				post_data.time_limited_mission_group_masters_id = ((TermChapterModel)model.selectedChapterModel).time_limited_mission_group_masters_id;
				post_data.time_limited_mission_term_masters_id = ((TermChapterModel)model.selectedChapterModel).time_limited_mission_term_masters_id;
			}

			post_data.helper_user_master_id = model.friend_model.user_status_data.user_masters_id;
			post_data.helper_user_select_deck = model.friend_model.user_status_data.select_deck_no;
			post_data.helper_user_level = model.friend_model.player_level;

			//シナリオ情報取得
			UISceneManager.Instance.StartCoroutine(ScenarioApiRequest( CallBackLoadFinish ));
		}
	}

	/// <summary>
	/// シナリオ情報をロード
	/// </summary>
	/// <returns></returns>
	private IEnumerator ScenarioApiRequest( Action callback = null )
	{
		// Marks loading as in progress until the results below are recorded.
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		
		APIManager.Instance.init(false);

		// Cleared so that ids from an earlier run are gone. Otherwise Add below would throw on a
		// key left over from that run.
		loadId.Clear();
		
		//第一メインシナリオ情報
		int temp_index = 0;
		temp_index = model.selectedChapterModel.opening_scenario_masters_id;
		// A scenario id of 0 means there is no opening scenario; no request is queued and loadId
		// lacks this key.
		if( temp_index != 0 )
		{
			var post_data = AW_API_PostCreate.PostCreate.PostAlbumAdvName( user_id , uuid , ChangeScenarioType( model.selectedChapterModel.chapter_type ) , AW_API_PostCreate.PostCreate.ScenarioFlg.Opening , temp_index , AW_API_PostCreate.PostCreate.EventFlg.NotEvent );
			id = APIManager.Instance.CallStack( QuavoVio.APIDefine.API_IDS.USER_ALBUM_ADV_NAME , post_data);
			loadId.Add( (int)loadApi.opening_scenario_info , id );
		}

		temp_index = model.selectedChapterModel.ending_scenario_masters_id;

		//第二メインシナリオ情報
		if( temp_index != 0 )
		{
			var post_data = AW_API_PostCreate.PostCreate.PostAlbumAdvName( user_id , uuid , ChangeScenarioType( model.selectedChapterModel.chapter_type ) , AW_API_PostCreate.PostCreate.ScenarioFlg.Ending , temp_index , AW_API_PostCreate.PostCreate.EventFlg.NotEvent );
			id = APIManager.Instance.CallStack( QuavoVio.APIDefine.API_IDS.USER_ALBUM_ADV_NAME , post_data);
			loadId.Add( (int)loadApi.ending_scenario_info , id );
		}

		// Runs the stacked calls together; the loop then polls once per frame until they finish.
		APIManager.Instance.CallRun(null , true , true);

		while( !APIManager.Instance.isFinish() )
		{
			yield return null;
		}

		err = 0;

		// Stays 0 when neither request was queued, so err ends as 0 in that case.
		int api_err = 0;

		if( loadId.ContainsKey( (int)loadApi.opening_scenario_info ) == true )
		{
			api_err = APIManager.Instance.isErr( loadId[(int)loadApi.opening_scenario_info] );
			
			if( api_err == 0 )
			{
				Dictionary<string, object> data = APIManager.Instance.getData( loadId[(int)loadApi.opening_scenario_info] );
				
				//シナリオ情報
				opening_scenario_name = (string)data["scenario_file_name"];
			}
			else
			{
				// On an error, the callback fires at once with err set. The ending name is not
				// fetched and the clear flag is not set.
				load_flg = true;
				err = api_err;
				if(callback != null)callback();
				yield break;
			}
		}

		if( loadId.ContainsKey( (int)loadApi.ending_scenario_info ) == true )
		{
			api_err = APIManager.Instance.isErr( loadId[(int)loadApi.ending_scenario_info] );
			
			if( api_err == 0 )
			{
				Dictionary<string, object> data = APIManager.Instance.getData( loadId[(int)loadApi.ending_scenario_info] );

				//シナリオ情報
				ending_scenario_name = (string)data["scenario_file_name"];
			}
			else
			{
				load_flg = true;
				err = api_err;
				if(callback != null)callback();
				yield break;
			}
		}

		// Reached only when every queued request succeeded.
		load_flg = true;
		err = api_err;

		//クリアフラグの設定
		UserLoginManager.Instance.SetMissionClearFlg(model.selectedChapterModel.is_clear);
		
		if(callback != null)callback();
	}

	/// <summary>
	/// シナリオタイプの変換
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private AW_API_PostCreate.PostCreate.ScenarioType ChangeScenarioType( AW_API_PostCreate.PostCreate.MissionType type )
	{
		// Main is the default. Period keeps it because its case assigns nothing, and so do any
		// unlisted types.
		AW_API_PostCreate.PostCreate.ScenarioType temp = AW_API_PostCreate.PostCreate.ScenarioType.Main;

		switch(type)
		{
		case AW_API_PostCreate.PostCreate.MissionType.Main :
			
			temp = AW_API_PostCreate.PostCreate.ScenarioType.Main;
			break;
		
		case AW_API_PostCreate.PostCreate.MissionType.Character :
		
			//キャラクターシリーズ
			temp = AW_API_PostCreate.PostCreate.ScenarioType.Character;
			break;
		
		case AW_API_PostCreate.PostCreate.MissionType.Weekday :
		
			//週替わり
			temp = AW_API_PostCreate.PostCreate.ScenarioType.Main;
			break;
		
		case AW_API_PostCreate.PostCreate.MissionType.Period :
		
			//期間限定
				
			break;
				
		case AW_API_PostCreate.PostCreate.MissionType.DropType :

			//ドロップ強化クエスト
			temp = AW_API_PostCreate.PostCreate.ScenarioType.DropType;
			break;
				
		case AW_API_PostCreate.PostCreate.MissionType.PointType :

			//ポイント強化クエスト
			temp = AW_API_PostCreate.PostCreate.ScenarioType.PointType;
			break;
		}

		return temp;
	}

	/// <summary>
	/// Called once by ScenarioApiRequest, on success or on the first error.
	/// </summary>
	private void CallBackLoadFinish()
	{
		//エンディングシナリオidの設定
		BattleConnectManager.Instance.ending_scenario_masters_id = this.ending_scenario_name;

		//フラグ設定
		BattleConnectManager.Instance.chapter_clear_flag = model.selectedChapterModel.is_clear;

		// Cleared chapters and chapters without an opening scenario skip the scenario scene and go
		// straight to battle loading.
		if( model.selectedChapterModel.is_clear == true		||
			model.selectedChapterModel.opening_scenario_masters_id == 0	)
		{
			UISceneManager.Instance.EndConnect();
			BattleStart();
		}
		else
		{
			//バトルロードデータの作成
			BattleLoadModel battleModel = new BattleLoadModel();
			battleModel.select_deck_no = selectedDeck + 1;
			battleModel.quest_confirmation_model = model;
			
			// On an API error the connection state ends and no scene transition happens, so the
			// user stays on this screen.
			if( err != 0 )
			{
				UISceneManager.Instance.EndConnect();
				return;
			}

			//シナリオモデルの作成
			ScenarioModel s_model = new ScenarioModel();
			         
			//シナリオの情報
			ChildrenAssetLoader loader = new ChildrenAssetLoader();
			
			// The asset path depends on LoadingDataResources; a name "x" becomes "adv/ADV_x" or
			// "ADV_x".
			if(AssetBundleManager.LoadingDataResources)
			{
				loader.parentName	= "adv/ADV_" + this.opening_scenario_name;
			}
			else
			{
				loader.parentName	= "ADV_" + this.opening_scenario_name;
			}
			
			loader.childrenName = this.opening_scenario_name;
			// The source is assigned when the asset finishes loading. battleModel holds this same
			// ScenarioModel object, so the Scenario scene sees the later assignment.
			loader.LoadCompCallbackAsset = (Asset) =>
			{
				s_model.source		= Asset as TextAsset;
			};
			
			AssetBundleManager.Instance.LoadAssetStorage( loader );
			
			//シナリオデータを設定
			battleModel.scenario_model = s_model;

			UISceneManager.Instance.EndConnect();

			UISceneManager.Instance.LocalTransition(
				UIScene.Id.Scenario,
				battleModel,
				true,
				string.Empty
				);
		}
	}
}
