/*
 * Drives the raid event top screen, which shows either the player's own bosses or relief requests,
 * depending on is_boss. Dispatch stores the model in data_ and calls Display, which clears both
 * containers and clones one row per entry from bossTemplate. Update runs every frame: it advances
 * each row's timer, destroys expired rows and refreshes the help badge count from data_. The
 * discard and help buttons open confirmation popups. Their OK handlers start the model's request
 * coroutine, and the finish handlers check for a forced update or a takeover mismatch before
 * acting on err.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using AW_API_PostCreate;
using QuavoVio;

public class RaidEventTopController : Controller<RaidEventTopModel>, IView<RaidEventTopModel> {
	/// <summary>
	/// Marked SerializeField, so values set in the inspector replace these defaults.
	/// </summary>
	[SerializeField] string CHECK_DISCARD_CONFIRM_TEXT = "レイドボスを破棄します\nよろしいですか？";
	[SerializeField] string CHECK_HELP_CONFIRM_TEXT = "救援要請を行います\nよろしいですか？";
	[SerializeField] string CHECK_HELP_FINISH_TEXT = "救援要請を行いました";

	/// <summary>
	/// True shows the boss tab and false shows the relief tab; onClickHelpBtn and onClickBossBtn
	/// flip it and then redraw.
	/// </summary>
	private bool is_boss = true;
	public RaidEventTopListItemView bossTemplate;
	public Transform bossOrigin;
	public Transform helpOrigin;
	public GameObject boss;
	public GameObject help;

	private RaidEventTopModel data_;

	public RaidEventTopView view_;
	public GameObject none_;
	public GameObject finish_;

	public GameObject HelpBatch;

	public override void Dispatch( RaidEventTopModel data ) {
		// Sibling bars are looked up by name under the parent, and any that are missing are
		// skipped.
		Transform topbar = transform.parent.transform.Find("Top bar");
		if(topbar != null) {
			topbar.gameObject.SetActive(true);
		}
		Transform navibar = transform.parent.transform.Find("Navigation bar");
		if(navibar != null) {
			navibar.gameObject.SetActive(true);
		}
		data_ = data;
		Display( data );
		
	}

	public void Display( RaidEventTopModel data ) {
		// Both containers are cleared before the null check, so a null model leaves empty lists
		// while view_ still receives Display(null).
		Utils.CleanChildren( bossOrigin );
		Utils.CleanChildren( helpOrigin );

		view_.Display(data);

		if (data == null) {
			return;
		}

		// Once the event close time has passed, only finish_ is shown and no rows are built.
		if (AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck(data.term_master.event_close_date)) {
			none_.SetActive(false);
			finish_.SetActive(true);
		} else {
			if ( is_boss ) {
				// Returning here skips CheckNotDiscovery, so none_ keeps whatever state it already
				// had.
				if ( data.boss_list == null ) return;

				foreach ( RaidEventTopListModel model in data.boss_list ) {
					Action<RaidEventTopListModel> func = ( m ) => {
						RaidEventTopListItemView view = Utils.Clone( bossTemplate, bossOrigin );
						view.IsBoss = true;
						view.Display( m );
						
						// In C# 5 and later, foreach gives each iteration its own model variable,
						// so each row's buttons capture that row's summary id.
						view.button_.GetComponent<Button>().onClick.AddListener(() => {
							OnDiscard(model.Summary.id);
						});
						view.button2_.GetComponent<Button>().onClick.AddListener(() => {
							OnHelp(model.Summary.id);
						});
						
					};

					func( model );
				}
				CheckNotDiscovery();

			} else {
				if ( data.relief_list == null ) return;

				foreach ( RaidEventTopListModel model in data.relief_list ) {
					Action<RaidEventTopListModel> func = ( m ) => {
						// Relief entries whose boss HP is already 0 get no row.
						if (model.Summary.now_hp != 0) {
							RaidEventTopListItemView view = Utils.Clone( bossTemplate, helpOrigin );
							view.IsBoss = false;
							view.Display( m );
						}
					};

					func( model );
				}
			}
		}
	}

	public void Update() {

		// Walks backwards because DestroyImmediate removes a child at once; going from the end
		// keeps the indices of the remaining children valid.
		if ( bossOrigin.transform.childCount > 0 ) {
			for ( int i = bossOrigin.transform.childCount - 1; i >= 0; i-- ) {
				RaidEventTopListItemView _bossView = bossOrigin.GetChild( i ).GetComponent<RaidEventTopListItemView>();
				_bossView.UpdateRemainsTime(
					AW_GameTimeManager.GameTimeManager.Instance.Now
				);

				if ( _bossView.Inactive_Flag ) {
					DestroyImmediate( bossOrigin.GetChild( i ).gameObject );
					// Rechecked after each boss removal so none_ appears as soon as the last boss
					// row expires; the relief loop below does not do this.
					CheckNotDiscovery();
				}
			}
		}

		if ( helpOrigin.transform.childCount > 0 ) {
			for ( int i = helpOrigin.transform.childCount - 1; i >= 0; i-- ) {
				RaidEventTopListItemView _bossView = helpOrigin.GetChild( i ).GetComponent<RaidEventTopListItemView>();
				_bossView.UpdateRemainsTime(
					AW_GameTimeManager.GameTimeManager.Instance.Now
				);

				if ( _bossView.Inactive_Flag ) {
					DestroyImmediate( helpOrigin.GetChild( i ).gameObject );
				}
			}
		}

		// The badge counts relief entries in data_ by their limit time, not the rows on screen, so
		// relief entries with 0 HP are counted even though they have no row.
		int helpList = __checkHelpList();
        
		if ( helpList > 0 ) {
			HelpBatch.SetActive( true );
			HelpBatch.GetComponentInChildren<Text>().text = helpList.ToString();
		}
		else {
			HelpBatch.SetActive( false );
		}
	}

	void CheckNotDiscovery() {
		if (bossOrigin.transform.childCount > 0) {
			none_.SetActive(false);
		} else {
			none_.SetActive(true);
		}
	}

	/// <summary>
	/// Counts relief entries whose limit_datetime has not passed, according to EventEndCheck. data_
	/// must already be set by Dispatch, because a null data_ throws here.
	/// </summary>
	int __checkHelpList() {
		if ( data_.relief_list == null ) return 0;
		int _count = 0;
		foreach ( RaidEventTopListModel model in data_.relief_list ) {
			if ( !AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck(model.Summary.limit_datetime) ) _count++;
		}
		return _count;
	}

	public void onClickDescriptionBtn() {
		RaidEventDetailModel model = new RaidEventDetailModel();
		model.event_raid_masters_id = data_.raid_event_id;
		UISceneManager.Instance.Transition( UIScene.Id.RaidEventDetail, model );
	}

	public void onClickHistoryBtn() {
		RaidEventHistoryListModel model = new RaidEventHistoryListModel();
		model.event_raid_masters_id = data_.raid_event_id;
		UISceneManager.Instance.Transition( UIScene.Id.RaidEventHistory, model );
	}

	/// <summary>
	/// Switching tabs redraws from the cached data_ without a new request.
	/// </summary>
	public void onClickHelpBtn() {
		boss.SetActive(false);
		help.SetActive(true);
		is_boss = false;
		Display(data_);
	}

	public void onClickBossBtn() {
		boss.SetActive(true);
		help.SetActive(false);
		is_boss = true;
		Display(data_);
	}

	public void OnClickMainMissionBtn() {
		UISceneManager.Instance.Transition(
				UIScene.Id.MainQuestSelection
		);
	}

	/// <summary>
	/// Rows marked as history ignore clicks; other rows open the mission confirmation.
	/// </summary>
	public void OnClickListItemBtn( RaidEventTopListItemView view ) {

		if ( view.IsHistory ) return;

		view.TransitionMissionConf();
	}

	public void OnDiscard(int summaryId) {
		
		// A checkpoint is set before the popup opens; both OK and Cancel call Back(true) to close
		// it before doing anything else.
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageQuestion, new PopupModel(
		    PopupModel.TitleLabel.Confirm,
		    CHECK_DISCARD_CONFIRM_TEXT,
		    string.Empty,
		    new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
		        {
		            PopupModel.ComponentLabel.OkBt, ( c, p ) => {
					UISceneManager.Instance.Back(true);
					StartCoroutine(data_.RequestDiscard(summaryId,
						OnDiscardFinish	));
		            }
		        }, {
		            PopupModel.ComponentLabel.CancelBt, ( c, p ) => {
						UISceneManager.Instance.Back(true);
		            }
		        }
		    }
		));
		
	}

	public void OnHelp(int summaryId) {

		UISceneManager.Instance.SetCheckpoint();
		
		UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageQuestion, new PopupModel(
		    PopupModel.TitleLabel.Confirm,
		    CHECK_HELP_CONFIRM_TEXT,
		    string.Empty,
		    new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
		        {
		            PopupModel.ComponentLabel.OkBt, ( c, p ) => {
		        	UISceneManager.Instance.Back(true);
					// Keeps the id so OnHelpFinish can mark that boss as already requested.
					tmp_summaryId = summaryId;
					StartCoroutine(
					data_.RequestHelp(summaryId, OnHelpFinish));}
		        }, {
		            PopupModel.ComponentLabel.CancelBt, ( c, p ) => {
						UISceneManager.Instance.Back(true);
		            }
		        }
		    }
		));
	}

	private int tmp_summaryId;

	private void OnDiscardFinish() {

		// Checks run in a fixed order: forced update, then takeover id mismatch, then err. An err
		// of 0 reloads the top screen, 99 shows maintenance and any other value shows a generic
		// error.
		if ( AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
			GameUtils.showUpdate();
		}else if ( UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str ) {
			GameUtils.TakeOverUpdate();
		} else {
			if ( data_.err == 0 ) {
				if ( UISceneManager.Instance != null ) UISceneManager.Instance.Transition( UIScene.Id.RaidEventTop, null );
			} else if ( data_.err == 99) {
				GameUtils.Maintenance();
			} else {
				GameUtils.Error(data_.err);
			}
		}
	}


	private void OnHelpFinish() {

		if ( AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
			GameUtils.showUpdate();
		}else if ( UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str ) {
			GameUtils.TakeOverUpdate();
		} else {
			if ( data_.err == 0 ) {
				// After the boss is marked, the id is reset to 0 so a later finish does not reuse
				// it; the OK on the confirmation popup reloads the top screen.
				if ( tmp_summaryId > 0 ) {
					data_.setHelp(tmp_summaryId);
					tmp_summaryId = 0;
				}
				UISceneManager.Instance.SetCheckpoint();
		
				UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(
				    PopupModel.TitleLabel.Confirm,
				    CHECK_HELP_FINISH_TEXT,
				    string.Empty,
				    new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
				        {
				            PopupModel.ComponentLabel.OkBt, ( c, p ) => {
								UISceneManager.Instance.Back(true);
								UISceneManager.Instance.Transition( UIScene.Id.RaidEventTop, null );
				            }
				        }
				    }
				));
			} else if ( data_.err == 99) {
				GameUtils.Maintenance();
			} else {
				GameUtils.Error(data_.err);
			}
		}
	}



}
