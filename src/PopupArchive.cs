/*
 * Scene singleton that turns inspector-set arrays into lookups from button label to prefab and
 * from title label to sprite, which the popup views read. A later instance destroys its own
 * GameObject in Awake and leaves the first one registered; OnDestroy clears the reference only for
 * the registered instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupArchive : MonoBehaviour{

	//********************************
	//singleton
	public static PopupArchive Instance{ get; private set; }

	void OnDestroy(){
		if( Instance == this ){ Instance = null;}
	}
	//********************************

	[System.Serializable]
	public class Button{
		public PopupModel.ComponentLabel label;
		public GameObject buttonPrefab;
	}
	[System.Serializable]
	public class Title{
		public PopupModel.TitleLabel label;
		public Sprite titleSprite;
	}

	public Button[] buttons;
	public Title[] titles;
	public Dictionary<PopupModel.ComponentLabel, GameObject> map{ get; private set; }
	public Dictionary<PopupModel.TitleLabel, Sprite> mapTitles{ get;private set; }
	// Use this for initialization
	private void Awake(){
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		map = new Dictionary<PopupModel.ComponentLabel, GameObject >();
		foreach(Button bt in buttons){
			// Dictionary.Add throws on a duplicate label, so each label may appear once per array.
			map.Add(bt.label, bt.buttonPrefab);
		}

		mapTitles = new Dictionary<PopupModel.TitleLabel, Sprite >();
		foreach(Title title in titles){
			mapTitles.Add(title.label, title.titleSprite);
		}
	}
}
