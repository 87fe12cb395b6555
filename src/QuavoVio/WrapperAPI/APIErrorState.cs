// The error states that the takeover screens compare with APIManager.isErr: no error, and the three
// takeover refusals, with the numbers of the matching APIManager.errRes codes.
namespace QuavoVio.WrapperAPI
{
    public enum APIErrorState
    {
        NOERROR = (int)APIManager.errRes.None,
        TAKEOVER_DATA = (int)APIManager.errRes.TakeOverAlready,
        TAKE_OVER_DEL_USER = (int)APIManager.errRes.TakeOverUserDel,
        TAKE_OVER_BAN_USER = (int)APIManager.errRes.TakeOverUserBan,
    }
}
