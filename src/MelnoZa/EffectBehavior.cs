namespace melnoZa
{
    /// <summary>A result-screen effect that can be started and ended (ResultExpControl's gauges).</summary>
    public interface EffectBehavior
    {
        void EffectStart();
        void EffectEnd();
    }
}
