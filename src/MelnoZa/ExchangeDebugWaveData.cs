/*
 * Unity component holding a list of battle waves, each with its enemy data.
 */
using System.Collections.Generic;
using MelnoZa;
using UnityEngine;

namespace MelnoZa
{
    public class ExchangeDebugWaveData : MonoBehaviour
    {
        public List<BattleExchangeData.BattleWaveData> battleWaveData = new List<BattleExchangeData.BattleWaveData>();
    }
}
