// The controller of the item sell screen. It tells the quantity popup the most of an item that can be
// chosen: every one the player holds, and never less than the number already chosen.
using UnityEngine;

public class ItemSellController : Controllable
{
    public int CalcSelectSellItemMax(int possession, int selected)
    {
        return Mathf.Max(possession, selected, 0);
    }
}
