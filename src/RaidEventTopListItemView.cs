/*
 * Shows one row of a raid boss list. Display fills the name, level, HP slider, discoverer and boss
 * image from a RaidEventTopListModel, then picks buttons and badges from IsBoss, IsHistory,
 * AttackCount and helpRec. IsBoss and IsHistory must be set before Display is called. The
 * controller calls UpdateRemainsTime every frame; once the limit time passes, Inactive_Flag turns
 * true and the controller destroys the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class RaidEventTopListItemView : MonoBehaviour, IView<RaidEventTopListModel> {

	private RaidEventTopListModel data_;

	public bool Inactive_Flag { get; protected set; }
	public bool IsBoss {
		get;
		set;
	}

	public bool IsHistory {
		get;
		set;
	}

	public Text name_;
	public Text lvNum_;
	public Text hp_;
	public Slider hpSlider_;
	public Text time_;
	public Text user_;
	public Image Boss;
	public Image entry_;

	public GameObject button_;
	public GameObject button2_;
	public GameObject success_;
	public GameObject failed_;

	public void Display( RaidEventTopListModel data ) {
		entry_.gameObject.SetActive(false);
		data_ = data;

		name_.text = data.RaidBossMaster.name;
		lvNum_.text = data.Master.level.ToString();

		hpSlider_.minValue = 0;
		hpSlider_.maxValue = data.Master.hp;
		hpSlider_.value = data.Summary.now_hp;
		hp_.text = data.Summary.now_hp.ToString();

		user_.text = data.DiscoverUserName;

		string _name = string.Format("eventraidid_{0}", (data.Summary.event_raid_masters_id));
		string _image = string.Format("tab_boss_image_{0}", data.RaidBossMaster.id);
		
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		// The asset path depends on the loading mode. The sprite is assigned in the callback when
		// the asset arrives, which may be after Display returns.
		if ( AssetBundleManager.LoadingDataResources ) {
			loader.parentName = "eventraid/" + _name + "/";
			loader.childrenName = _image;
		} else {
			loader.parentName = _name;
			loader.childrenName = _image;
		}
		
		loader.LoadCompCallbackSprite = (asset) => {
			Boss.sprite = asset;
		};

		AssetBundleManager.Instance.LoadAssetStorage( loader );
		
		
		DisplayRemainsTime();

		// On the boss tab, a boss with no attacks shows only the discard button; once it has been
		// attacked, it shows the help button unless helpRec is set.
		if(IsBoss) {
			if(data_.AttackCount == 0) {
				button_.SetActive(true);
				button2_.SetActive(false);
			} else {
				button_.SetActive(false);
				if(data.helpRec) {
					button2_.SetActive(false);
				} else {
					button2_.SetActive(true);
				}
			}
		} else {
			button_.SetActive(false);
			if(data_.AttackCount > 0 && !IsHistory) {
				entry_.gameObject.SetActive(true);
			}
		}

		if(IsHistory) {
			// 撃破成功、失敗の表示
			if(data.Summary.withdrawal_flag == 0 && data.Summary.now_hp <= 0) {
				success_.SetActive(true);
			} else {
				failed_.SetActive(true);
			}
		}

		// Because this runs after DisplayRemainsTime, an already expired row starts out active and
		// is only flagged on the next UpdateRemainsTime.
		Inactive_Flag = false;
	}

	public void DisplayRemainsTime() {
		if ( Inactive_Flag ) return;

		if ( data_.Summary.discover_datetime > data_.Now_Date ) {
			Debug.LogError("----ERROR_DISCOVER_TIME----");
			Inactive_Flag = true;
			return;
		}

		if ( data_.Now_Date > data_.Summary.limit_datetime ) {
			Inactive_Flag = true;
			return;
		}

		// Hours come from TotalHours, so they can go past 24: 1 day, 2 h, 3 min and 4 s gives
		// "26:03:04".
		TimeSpan span = data_.Summary.limit_datetime - data_.Now_Date;
			// 秒数を HH:MM:SS 形式に変換
		time_.text = string.Format( "{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds );
	}

	public void UpdateRemainsTime( DateTime date ) {
		data_.Now_Date = date;
		DisplayRemainsTime();
	}

	public void RequestHelp(Action<RaidEventTopListModel> callback = null) {
		UISceneManager.Instance.StartCoroutine(data_.ApiRequestHelp(callback));
	}

	public void TransitionMissionConf() {
		RaidEventMissionConfModel model = new RaidEventMissionConfModel(data_.Summary.id);
		UISceneManager.Instance.Transition(
			UIScene.Id.RaidEventMissonConf,
			model
		);
	}
}
