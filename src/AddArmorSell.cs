/*
 * Holds the enhanced armors chosen for sale and reports the money CardUtils.GetEnhancedValue
 * returns for them, recomputed on each read.
 */
using AW_DataClasses;

class AddArmorSell : Model
{
	private UserEnhancedArmorModel[] tosell;

	public AddArmorSell(UserEnhancedArmorModel[] user_card_id)
	{
		this.tosell = user_card_id;
	}

	public int MoneyGained { get { return CardUtils.GetEnhancedValue(tosell); } }
}
