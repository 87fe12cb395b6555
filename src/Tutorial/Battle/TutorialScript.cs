using System;
using System.Collections.Generic;
using System.Linq;

namespace Tutorial.Battle
{
    /// <summary>
    /// The tutorial battle's script: the commands that a step frees or waits for.
    /// All stands for a step that waits for no single command (the end of a wave).
    /// Each step frees its one command and points an arrow at it, until the player carries it out;
    /// an All step, and the battle past the last step, free every command with no arrow.
    /// </summary>
    [Serializable]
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

        public List<ActionId> steps = new List<ActionId>();
        public int current;

        ActionId Step
        {
            get { return current < steps.Count ? steps[current] : ActionId.All; }
        }

        public List<ActionId> FreeCommands()
        {
            return Step == ActionId.All ? Enum.GetValues(typeof(ActionId)).Cast<ActionId>().Where(a => a != ActionId.All).ToList() : new List<ActionId> { Step };
        }

        public List<ActionId> Arrows()
        {
            return Step == ActionId.All ? new List<ActionId>() : new List<ActionId> { Step };
        }

        /// <summary>The player carried out a command: the script goes on when it was the step's. True when it went on.</summary>
        public bool Done(ActionId actionId)
        {
            if (Step == ActionId.All || Step != actionId)
            {
                return false;
            }
            current++;
            return true;
        }
    }
}
