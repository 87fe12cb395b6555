// The server's error numbers (an answer's res) that the client tells apart; 99 is maintenance,
// as the screens that compare getErr() with 99 show.
public enum ErrorNo
{
    GAME_IN_MAINTENANCE = 99,
}
