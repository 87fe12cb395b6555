// The result codes a parsed server answer leaves in a model's err: 0 when it succeeded, and the
// server's maintenance code (the same number as APIManager.errRes.Mentenance).
namespace KN_Parser
{
    public enum RESPONSE_ERROR_CODE
    {
        SUCCESS = 0,
        MAINTENANCE = 99,
    }
}
