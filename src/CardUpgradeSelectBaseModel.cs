/*
 * Holds the state of base-card selection for an upgrade: the card pool, the chosen base, the
 * material items and the cards that cannot be used as materials. The copy constructor builds a new
 * UserCardModel or UserItemModel from each entry of the source; a null source leaves every
 * property null. The IModel members Init, Request and Update do nothing.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class CardUpgradeSelectBaseModel : IModel
{
	/// <summary>
	/// カードのコンスト
	/// </summary>
	public CardUpgradeSelectBaseModel( CardUpgradeSelectBaseModel origin )
	{
		if( origin == null )
		{
			return;
		}
		
		this.cardPool = (origin.cardPool.Select( (x) => {
			return new UserCardModel(x);
		})).ToArray();
		
		this.targetBase = new UserCardModel( origin.targetBase );
		
		this.targetMaterials = (origin.targetMaterials.Select( (x) => {
			return new UserItemModel(x);
		})).ToArray();
		
		this.exclude = (origin.exclude.Select( (x) => {
			return new UserCardModel(x);
		})).ToArray();
	}
	
	
	
	public CardUpgradeSelectBaseModel(UserCardModel[] pool, UserCardModel targetBase, UserItemModel[] targetMaterials, UserCardModel[] exclude = null)
	{
		cardPool = pool;
		this.targetBase = targetBase;
		this.targetMaterials = targetMaterials;
		this.exclude = exclude;
	}

	/// <summary>
	/// The grid of cards, not filtered or sorted
	/// </summary>
	public UserCardModel[] cardPool { get; set; }

	/// <summary>
	/// ベースとなるカード
	/// </summary>
	public UserCardModel targetBase { get; protected set; }

	/// <summary>
	/// 素材のカード or アイテム
	/// </summary>
	public UserItemModel[] targetMaterials { get; protected set; }

	/// <summary>
	/// 素材に出来ない素材のカードリスト
	/// </summary>
	public UserCardModel[] exclude { get; protected set; }


	public void Init(FullSerializer.fsData json)
	{
	}

	public IEnumerator Request()
	{
		yield break;
	}

	public IEnumerator Update()
	{
		yield break;
	}
	
	public void SelectCard( UserCardModel c )
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		// Selecting the current base again clears it; any other card replaces it.
		this.targetBase = (c == this.targetBase ? null : c);
	}
	
	public void SelectItem( UserItemModel i )
	{
		// Example: with slots [A, null, null], choosing B gives [A, B, null], and choosing A again
		// then gives [B, null, null]. Items stay packed at the front, the array never shrinks, and
		// a new item beyond MAX_CARD_UPGRADE_MATERIALS is ignored.
		List<UserItemModel> set = new List<UserItemModel>(this.targetMaterials.Where(x => x != null));
		if (set.Contains(i)) {
			set.Remove(i);
		} else if (set.Count < Constants.MAX_CARD_UPGRADE_MATERIALS) {
			set.Add(i);
		}
		UserItemModel[] slots = new UserItemModel[Math.Max(this.targetMaterials.Length, set.Count)];
		set.CopyTo(slots);
		this.targetMaterials = slots;
	}
}
