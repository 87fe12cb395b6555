using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PushLimitsCardParam : MonoBehaviour {
	/// <summary>
	/// カード
	/// </summary>
	public CardView BaseCard;

	/// <summary>
	/// カードパネル
	/// </summary>
	public GameObject cardPanel;

	/// <summary>
	/// カード名前
	/// </summary>
	public Text CardName;

	/// <summary>
	/// レベル(分子)
	/// </summary>
	public Text LvlBefore;

	/// <summary>
	/// レベルスラッシュ(分母の前)
	/// </summary>
	public Text LvlSlashBefore;

	/// <summary>
	/// レベル(分母)
	/// </summary>
	public Text LvlMaxBefore;

	/// <summary>
	/// レベルアフター(分子)
	/// </summary>
	public Text LvlAfter;

	/// <summary>
	/// レベルアフター(分母の前)
	/// </summary>
	public Text LvlSlashAfter;

	/// <summary>
	/// レベルアフター(分母)
	/// </summary>
	public Text LvlMaxAfter;
	/// <summary>
	/// overlapカウント表示画像のリスト　ここから左から順番に重ね点が格納されている
	/// </summary>
	public List<OverlapImage> overlapCountImageList;

	/// <summary>
	/// OverlapCountを格納する
	/// </summary>
	int tempOverLap;

	public void SetOverlapCount(int overlapCount, int maxOverlapCount)
	{
		tempOverLap = overlapCount;
		for(int i = 0; i < overlapCountImageList.Count; i++)
		{
			if(maxOverlapCount > i)
			{
				overlapCountImageList[i].SetBackImage(true);
			}
			else
			{
				overlapCountImageList[i].SetBackImage(false);
			}
		}
		ApplyOverLap();
	}

	/// <summary>
	/// OverLapを追加する
	/// </summary>
	public void AddOverlapCount()
	{
		tempOverLap++;
		ApplyOverLap();
	}


	/// <summary>
	/// OverLap実行
	/// </summary>
	void ApplyOverLap()
	{
		for(int i = 0; i < overlapCountImageList.Count; i++)
		{
			if(tempOverLap > i)
			{
				overlapCountImageList[i].SetFrontImage(true);
			}
			else
			{
				overlapCountImageList[i].SetFrontImage(false);
			}
		}
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
