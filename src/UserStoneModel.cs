/*
 * Holds the player's paid and free stone counts, which init reads from a server dictionary;
 * GetStoneValue gives their sum.
 */
using System;
using System.Collections.Generic;
using P = AW_TableDefines.USER_PROFILE_DEFINE;

/// <summary>The player's stones as the server sends them under "user_stone": paid and free counts.</summary>
public class UserStoneModel : Model
{
    public int paidStone;
    public int freeStone;

    public int GetStoneValue()
    {
        return paidStone + freeStone;
    }

    /// <summary>
    /// A null dictionary or a missing key leaves the earlier count as it was. Convert.ToInt32 takes
    /// a boxed long or a numeric string alike, so 120 and "120" both give 120.
    /// </summary>
    public override void init(Dictionary<string, object> data)
    {
        if (data == null)
        {
            return;
        }
        if (data.ContainsKey(P.USER_STONE_POSSESSION))
        {
            paidStone = Convert.ToInt32(data[P.USER_STONE_POSSESSION]);
        }
        if (data.ContainsKey(P.USER_STONE_POSSESSION_FREE))
        {
            freeStone = Convert.ToInt32(data[P.USER_STONE_POSSESSION_FREE]);
        }
    }
}
