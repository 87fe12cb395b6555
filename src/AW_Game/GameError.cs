// The client's own error codes, given to GameUtils.Error and compared with Model.err: the numbers of
// APIManager.errRes, so each indexes GameDefine.CONNECT_ERROR_STRING.
namespace AW_Game
{
    public static class GameError
    {
        // No error (errRes.None).
        public const int NONE = (int)QuavoVio.APIManager.errRes.None;

        // Data that the client holds does not fit (errRes.DataErr; GachaResult10View passes 6 for the same case).
        public const int INTERNAL_DATA = (int)QuavoVio.APIManager.errRes.DataErr;
    }
}
