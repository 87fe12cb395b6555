/*
 * Carries data from the upgrade screen into material selection: the card pool, base card, current
 * material slots, excluded cards and the operation that started the selection. It holds data only,
 * since its IModel loading members throw. SelectCard edits targetMaterials in place so the caller
 * can pass the slots back.
 */
using FullSerializer;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardUpgradeSelectMaterialModel : IModel
{
	public enum SelectOperation
	{
		/// <summary>
		/// Base is value 0, which is also the default of selectOperation.
		/// </summary>
		Base,
		MaterialAdd,
		MaterialSubstitute,
		// The upgrade screen's names: an empty slot is filled, a filled one replaced.
		REMOVE = MaterialAdd,
		REPLACE = MaterialSubstitute
	}

	public UserCardModel[] cardPool { get; protected set; }

	public UserCardModel targetBase { get; protected set; }

	public UserItemModel[] targetMaterials { get; protected set; }

	public UserCardModel[] exclude { get; protected set; }

	public SelectOperation selectOperation { get; protected set; }

	/// <summary>
	/// Copies each array element and the base card through their copy constructors; selectOperation
	/// is not copied and stays Base. A null origin leaves every property null.
	/// </summary>
	public CardUpgradeSelectMaterialModel(CardUpgradeSelectMaterialModel origin)
	{
		if (origin == null)
		{
			return;
		}
		this.cardPool = System.Linq.Enumerable.ToArray<UserCardModel>(System.Linq.Enumerable.Select<UserCardModel, UserCardModel>(origin.cardPool, (UserCardModel x) => new UserCardModel(x)));
		this.targetBase = new UserCardModel(origin.targetBase);
		this.targetMaterials = System.Linq.Enumerable.ToArray<UserItemModel>(System.Linq.Enumerable.Select<UserItemModel, UserItemModel>(origin.targetMaterials, (UserItemModel x) => new UserItemModel(x)));
		this.exclude = System.Linq.Enumerable.ToArray<UserCardModel>(System.Linq.Enumerable.Select<UserCardModel, UserCardModel>(origin.exclude, (UserCardModel x) => new UserCardModel(x)));
	}

	public CardUpgradeSelectMaterialModel(UserCardModel[] pool, UserCardModel targetBase, UserItemModel[] targetMaterials, SelectOperation operation, UserCardModel[] exclude = null)
	{
		this.cardPool = pool;
		this.targetBase = targetBase;
		this.targetMaterials = targetMaterials;
		this.selectOperation = operation;
		this.exclude = exclude;
	}

	/// <summary>
	/// Instances come from constructors only; loading through IModel is not supported.
	/// </summary>
	public void Init(fsData json)
	{
		throw new NotSupportedException();
	}

	public IEnumerator Request()
	{
		throw new NotSupportedException();
	}

	public IEnumerator Update()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Base does nothing. For the material operations every non-null slot changes: a slot equal to
	/// c under == becomes a new empty UserItemModel, any other becomes c, and null slots stay null.
	/// For example, [A, null, B] with A tapped gives [empty, null, A].
	/// </summary>
	public void SelectCard(UserItemModel c)
	{
		switch (this.selectOperation)
		{
			case SelectOperation.MaterialAdd:
			case SelectOperation.MaterialSubstitute:
				for (int i = 0; i < this.targetMaterials.Length; ++i)
				{
					if (this.targetMaterials[i] != null)
					{
						this.targetMaterials[i] = this.targetMaterials[i] == c ? new UserItemModel() : c;
					}
				}
				break;
		}
	}
}
