// The grown stats of a card with its avatar cards: the keys of the table that
// CardUtils.CalculateAvaterParameSlotData returns (1 HP, 2 attack, 3 defence, 4 speed), as the
// battle connect managers read them.
public static class GrowAP
{
    public enum TYPE
    {
        HP = 1,
        ATK = 2,
        DEF = 3,
        VEL = 4,
    }
}
