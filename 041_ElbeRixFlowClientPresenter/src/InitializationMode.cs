/*
 * Two modes: RecreatingView and EnteringView (0), which Initialize, InitializationMandatory,
 * Normal and RegularStart all alias.
 */
namespace ElbeRix.Flow.Client.Presenter
{
    public enum InitializationMode
    {
        EnteringView,
        RecreatingView,
        Initialize = EnteringView,
        InitializationMandatory = EnteringView,
        Normal = EnteringView,
        RegularStart = EnteringView
    }
}
