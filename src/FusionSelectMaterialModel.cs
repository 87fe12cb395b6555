/*
 * Holds the card-material selection for fusion: the owned card pool, a fixed set of selection
 * slots, and the grid model built from them. SetGridData recomputes the fusion model's Grayout
 * list and wraps pool, Grayout and the slots into a new CardsGridModel. Confirm copies the filled
 * slots back to the fusion model.
 */
using AW_DataClasses;
using AW_MasterManager;
using System.Collections.Generic;
using System.Linq;

public class FusionSelectMaterialModel : Model
{
	private FusionModel fusionModel;
	public static int MAX_SELECT_NUM = 10;
	public CardsGridModel grid;

	private UserCardModel[] _cardsPool;

	public UserCardModel[] pool
	{
		get { return _cardsPool; }
		set { _cardsPool = value; }
	}

	private List<UserCardModel> cardsSelected;

	public List<UserCardModel> CardsSelected
	{
		get { return this.cardsSelected; }
		set { this.cardsSelected = value; }
	}

	public FusionSelectMaterialModel(FusionModel model, CardsGridModel data, List<UserCardModel> cardsSelected)
	{
		this.fusionModel = model;
		this.grid = data;
		this.cardsSelected = new List<UserCardModel>(MAX_SELECT_NUM);
		for (int i = 0; i < MAX_SELECT_NUM; i++)
		{
			this.cardsSelected.Add(null);
		}
		for (int i = 0; i < cardsSelected.Count; i++)
		{
			this.cardsSelected[i] = cardsSelected[i];
		}
	}
	/// <summary>
	/// Builds its slots from the fusion model's current selection and also takes that model's pool.
	/// The other constructor leaves pool unset.
	/// </summary>
	public FusionSelectMaterialModel(FusionModel model)
	{
		List<UserCardModel> cardsSelected = new List<UserCardModel>(model.CardsSelected);
		this.pool = model.pool;
		this.fusionModel = model;
		this.cardsSelected = cardsSelected;

		this.cardsSelected = new List<UserCardModel>(MAX_SELECT_NUM);
		for (int i = 0; i < MAX_SELECT_NUM; i++)
		{
			this.cardsSelected.Add(null);
		}
		for (int i = 0; i < cardsSelected.Count; i++)
		{
			this.cardsSelected[i] = cardsSelected[i];
		}
	}


	public FusionModel Model
	{
		get { return this.fusionModel; }
	}

	public virtual void SetGridData()
	{
		// Grayout is rebuilt from scratch on every call. The main card and the deck cards are
		// added first.
		Model.Grayout.Clear();
		if (Model.MainCardSelected != null)
		{
			Model.Grayout.Add(Model.MainCardSelected);
		}
		var deckCards = Model.GetDeckCards();
		for (int i = 0; i < deckCards.Length; i++)
		{
			Model.Grayout.Add(deckCards[i]);
		}

		// Pool cards whose user record has lock_flg set are grayed out. Cards with no entry in
		// userCards are skipped.
		foreach (var p in pool)
		{
			if (Model.userCards.ContainsKey(p.UserCardId))
			{
				var x = Model.userCards[p.UserCardId];
				if (x.lock_flg)

				{
					Model.Grayout.Add(p);
				}
			}
		}

		//Handle Materials Cards
		foreach (var p in pool)
		{
			UserCardList.CardList x = p.CardList;
			// Any card whose card_group equals this constant is grayed out.
			if (x.card_group == 800000000)
			{
				Model.Grayout.Add(p);
			}
		}

		//Handle only same cards
		if (Model.MainCardSelected != null && Model.MainCardSelected.CardModel.MaxCardLevel <= Model.MainCardSelected.Level )
		{
			for (int i = 0; i < Model.pool.Length; i++)
			{
				var c = Model.pool[i];
				if (Model.MainCardSelected.CardModel.CardSkillId != c.CardModel.CardSkillId)
				{
					var q = Model.Grayout.Where(x => x.UserCardId == c.UserCardId).FirstOrDefault();
					if (q == null)
					{ 
						Model.Grayout.Add(c);
					}
				}
			}
		}


		// The slot array, including its nulls, becomes the grid's top list, so a card's number is
		// its slot position plus one.
		var topCards = CardsSelected.ToArray();
		var grid_ = new CardsGridModel(
			this.pool,
			Model.Grayout.ToArray(),
			topCards,
			false);
		grid = grid_;
	}
	/// <summary>
	/// Confirm current selection to the fusion model
	/// </summary>
	public void Confirm()
	{
		fusionModel.CardsSelected.Clear();
		for (int i = 0; i < cardsSelected.Count; i++) {
			if (cardsSelected[i] != null) {
				fusionModel.CardsSelected.Add (cardsSelected [i]);
			}
		}
	}
}
