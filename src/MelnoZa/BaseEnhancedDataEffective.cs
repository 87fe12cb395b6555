/*
 * Declares the callback that receives the calculation place, the attacker and its targets.
 */
namespace MelnoZa
{
	public delegate void EnhancedCalc(BattleEnhancedEffectiveBase.CalcPlace calcPlace,CharaActor attacker,System.Collections.Generic.List<CharaActor> attackTarget);
}
