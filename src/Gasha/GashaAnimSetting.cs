/*
 * Holds inspector-edited tables of animation directions grouped by rarity and returns one rarity's
 * table on request. On enable it builds each direction's branchValue list, which the event
 * receiver indexes when choosing branch particles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gasha
{
	public class GashaAnimSetting : MonoBehaviour
	{
		public enum CutinType
		{
			None,
			Haruyuki,
			HaruBlack,
			HaruKuro
		}

		[System.Serializable]
		public class DirectionData
		{
			[Range(1, 100)]
			public int ratio;
			[Header("分岐数値")]
			public int arrow;
			public int rise;
			public int attack;
			public bool isPlungeBlack;
			public CutinType cutinType;
			public bool useSingleCutin;

			[HideInInspector]
			public List<int> branchValue;

			public void BranchFormat()
			{
				// The list is rebuilt from scratch on each call, so index 0 is always rise and
				// index 1 is always attack.
				this.branchValue = new List<int>();
				this.branchValue.Add(rise);
				this.branchValue.Add(attack);
			}
		}

		[System.Serializable]
		public class RarityDirection
		{
			public int thisRarity = 0;
			public List<DirectionData> directionTable = new List<DirectionData>();
		}

		public List<RarityDirection> rarityList = new List<RarityDirection>();

		private void OnEnable()
		{
			foreach (var rarity in rarityList)
			{
				foreach (var directionData in rarity.directionTable)
				{
					directionData.BranchFormat();
				}
			}
		}

		public List<DirectionData> GetRarityTable(int rarityValue)
		{
			var target = rarityList.Find(data => { return data.thisRarity == rarityValue; });
			if (target != null)
			{
				return target.directionTable;
			}

			Debug.LogError("Error: GashaAnimSetting : GetRarityTable none Rarity");

			// After logging, falls back to the first rarity's table. With an empty rarityList this
			// index throws.
			return rarityList[0].directionTable;
		}
	}
}
