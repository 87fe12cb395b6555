// The login bonus kinds, the numbers of a bonus master's login_bonus_type_masters_id. Type 1 is the
// daily bonus the server stand-in serves, 3 and 4 are the event kinds LoginBonusManager handles
// apart; the bonus handed out on the spot, whose screen shows no day count, is taken to be 2.
namespace login_bonus
{
    public enum LOGIN_BONUS_TYPE
    {
        ON_THE_SPOT = 2,
    }
}
