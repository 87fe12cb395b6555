/*
 * Holds the sell screen's data: the armor pool inherited as addarmors, the grid model, and the
 * numbered selection slots, capped by MAX_SELECTED_CARDS. The copy constructor builds new
 * UserEnhancedArmorModel objects for the pool and selections, and a null origin leaves defaults
 * with an empty selection list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AddArmorSelectCardSellModel : AddArmorModel, IModel
{
	public const int MAX_SELECTED_CARDS = 10;

	public CardsGridModel grid;
	public List<UserEnhancedArmorModel> selectedEnhanceds = new List<UserEnhancedArmorModel>();

	public AddArmorSelectCardSellModel (AddArmorSelectCardSellModel origin) : base (origin)
	{
		if(origin==null) return;
		this.grid = new CardsGridModel(origin.grid);
		this.addarmors = origin.addarmors.Select(x => { return new UserEnhancedArmorModel(x); }).ToArray();;
		this.selectedEnhanceds = origin.selectedEnhanceds.Select(x => { return new UserEnhancedArmorModel(x); }).ToList();
	}
	public AddArmorSelectCardSellModel (UserEnhancedArmorModel[] pool) : base (null)
	{
		this.addarmors = pool;
	}
	public AddArmorSelectCardSellModel() : base (null)
	{
		
	}
}
