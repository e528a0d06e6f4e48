/*
 * Records why an incoming trigger value was dropped: the exception message and the phase in which
 * it failed, such as conversion or filtering.
 */
namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public class TriggerDataFailure
    {
        public TriggerDataFailure(string errorMessage, TriggerDataPhase phase)
        {
            ErrorMessage = errorMessage;
            Phase = phase;
        }

        public string ErrorMessage { get; }

        public TriggerDataPhase Phase { get; }
    }
}
