namespace Tutorial.Battle
{
    /// <summary>
    /// The tutorial battle's script: the commands that a step frees or waits for.
    /// All stands for a step that waits for no single command (the end of a wave).
    /// </summary>
    public class TutorialScript
    {
        public enum ActionId
        {
            Attack,
            Defence,
            Special,
            Armor,
            Target,
            All,
        }
    }
}
