/*
 * Carries one reward entry as plain fields, each exposed through a property with no checks. The
 * copy constructor passes the source to the base Model constructor and then copies all nine
 * fields. Since they are all value types, the copy's fields can be changed without touching the
 * source's.
 */
using UnityEngine;

[System.Serializable]
public class RewardItemModel : Model {
	private int id;
	private int group_id;
	private int login_count;
	private int item_type_masters_id;
	private ItemModel.ItemType type;
	private int masters_id;
	private int quantity;
	private int card_level;
	private int card_skill_level;

	public RewardItemModel(RewardItemModel origin) :base(origin)
	{
		// With a null origin the fields keep their defaults: zero for the integers and the enum's
		// zero value.
		if(origin == null) return;

		id = origin.id;
		group_id = origin.group_id;
		login_count = origin.login_count;
		item_type_masters_id = origin.item_type_masters_id;
		type = origin.type;
		masters_id = origin.masters_id;
		quantity = origin.quantity;
		card_level = origin.card_level;
		card_skill_level = origin.card_skill_level;
	}

	public RewardItemModel(){}
		
	public int Id{ 
		get {
			return id;
		} 
		set {
			id = value;
		}
	}

	public int GroupId{ 
		get {
			return group_id;
		} 
		set {
			group_id = value;
		}
	}

	public int LoginCount{ 
		get {
			return login_count;
		} 
		set {
			login_count = value;
		}
	}

	public int ItemTypeMastersId{ 
		get {
			return item_type_masters_id;
		} 
		set {
			item_type_masters_id = value;
		}
	}

	public int MastersId{ 
		get {
			return masters_id;
		} 
		set {
			masters_id = value;
		}
	}

	public int Quantity{ 
		get {
			return quantity;
		} 
		set {
			quantity = value;
		}
	}

	public int CardLevel{
		get {
			return card_level;
		} 
		set {
			card_level = value;
		}
	}

	public int CardSkillLevel{
		get {
			return card_skill_level;
		} 
		set {
			card_skill_level = value;
		}
	}

	/// <summary>
	/// Type is stored apart from ItemTypeMastersId and neither setter updates the other, so callers
	/// must keep the two consistent.
	/// </summary>
	public ItemModel.ItemType Type{ 
		get {
			return type;
		} 
		set {
			type = value;
		}
	}

}
