/*
 * Distinguishes the Conversion and Filtering phases of handling trigger data.
 */
namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public enum TriggerDataPhase
    {
        Conversion,
        Filtering
    }
}
