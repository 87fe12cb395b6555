/*
 * Pages GameObjects through a fixed set of slot children. Awake collects the slots, Add stores
 * items hidden, and FlipPage moves by whole pages, showing items and parenting up to ROWS*COLS of
 * them into the slots.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SlotGrid : MonoBehaviour {

	//Inspector上でGridの列数・行数を設定
	public int ROWS, COLS;
	private int NUM_SLOTS;
	//一つ一つのマスオブジェクトはGridPanel直下の子オブジェクトとして
	//シーン上に置いておく．
	//slots : GridLayout管理オブジェクト
	private GameObject[] slots;
	//list : GridLayout管理対象オブジェクト
	private List<GameObject> data = new List<GameObject>();

	//表示開始インデックス(スライド用)
	private int index;

	//Unityでの初期化関数
	private void Awake() {
		slots = new GameObject[COLS * ROWS];
		Transform[] arr = GetComponentsInChildren<Transform>();
		Debug.Log (arr.Length + " slots");
		// Starts at 1 because GetComponentsInChildren also returns this object's own transform.
		for (int i = 1;i < arr.Length; ++i)
			slots [i - 1] = arr [i].gameObject;
		NUM_SLOTS = ROWS * COLS;
		// At Awake data is still empty, so this call changes nothing.
		FlipPage (0);	
	}

	//ページをめくる処理
	public void FlipPage(int direction)
	{
		int newIndex = index + direction * NUM_SLOTS;
		// For example, with 6 slots and 10 items, index 0 plus direction 1 gives 6, which is
		// accepted. From 6, direction 1 gives 12, which is ignored.
		if (newIndex >= 0 && newIndex < data.Count) {
			index = newIndex;
			foreach (GameObject go in data)
				go.SetActive (false);
			var items = data.ToArray ();
			// The last page may be partial: at index 6 with 10 items, only 4 are shown.
			for (int i = 0; newIndex + i < items.Length && i < NUM_SLOTS; ++i) {
				items [newIndex + i].SetActive (true);
				items [newIndex + i].transform.SetParent (slots [i].transform, false);
			}
		}
	}
	//要素の追加
	public void Add(GameObject go)
	{
		data.Add (go);
		go.SetActive (false);
	}
}
