/*
 * The legion battle result answer: the points the battle earned, which the result screen shows.
 */
using System;
using System.Collections.Generic;
using AW_TableDefines;

public class LegionBattleResult
{
    public int get_point;   // 獲得ポイント

    public LegionBattleResult() { }

    public void init(Dictionary<string, object> data)
    {
        get_point = Convert.ToInt32(data[EV_LEGION_BATTLE_RESULT_DEFINE.GET_POINT]);
    }
}
