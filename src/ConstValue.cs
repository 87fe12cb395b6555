// The game's shared constant values.
public class ConstValue
{
    // A fusion's result as the server sends it in success_type; the same numbers as the fusion
    // animation's CharaExtend.ExtendInterface.SuccessFlag (0 is a plain success).
    public enum cardCombineSuccessType
    {
        NORMAL = 0,
    }
}
