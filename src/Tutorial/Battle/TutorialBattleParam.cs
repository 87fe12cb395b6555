/*
 * Wraps one battle exchange data object as the tutorial battle's parameters.
 */
using MelnoZa;

namespace Tutorial.Battle 
{
    public class TutorialBattleParam
    {
		public BattleExchangeData battleParam;
    }
}
