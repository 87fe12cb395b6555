public class CardUpgradeProductionModel : Model
{
	/// ------------------------------------------------------------
	/// <remarks>
	/// 限界突破前のカードID
	/// </remarks>
	public int before_card_id = 0;

	/// ------------------------------------------------------------
	/// <remarks>
	/// 限界突破後のカードID
	/// </remarks>
	public int after_card_id = 0;
	
	/// ------------------------------------------------------------
	/// <remarks>
	/// 限界突破後のレアリティ
	/// </remarks>
	public int after_rearity = 0;
}
