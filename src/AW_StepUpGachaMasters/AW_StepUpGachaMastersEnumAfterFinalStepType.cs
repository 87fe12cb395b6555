// What a step-up gacha does after its final step: the after_final_step_type numbers of the step-up
// gacha master (1 end, 2 stay on the last step, 3 go back to the first step; see StepUpGachaMaster.colcCount).
namespace AW_StepUpGachaMasters
{
    public static class AW_StepUpGachaMastersEnumAfterFinalStepType
    {
        // 3: back to the first step, so the gacha can be drawn again.
        public const int LOOP = 3;
    }
}
