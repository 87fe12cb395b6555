/*
 * Component that holds one BattleExchangeData instance, created together with the component.
 */
namespace MelnoZa
{
    public class BattleData : UnityEngine.MonoBehaviour
    {
        public BattleExchangeData exchangeData = new BattleExchangeData();
    }
}
