namespace KN_StateManager
{
    // A basic state machine; a file names it in a using alias and calls nothing on it.
    public class BasicStateMachine
    {
    }
}
