/*
 * Result code that some models start their err field from before reading the answer; OK is the
 * server's success code (APIManager.errRes.None).
 */
namespace QuavoVio
{
    public enum ERR_CD
    {
        OK = (int)APIManager.errRes.None,
    }
}
