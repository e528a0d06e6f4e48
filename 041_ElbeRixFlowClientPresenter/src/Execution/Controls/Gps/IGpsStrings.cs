/*
 * Supplies GPS display strings: acquire and position labels, messages for missing permission and
 * missing location, and a yes/no prompt for enabling GPS.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps
{
    public interface IGpsStrings
    {
        string AcquireText { get; }
        string Position { get; }
        string NoPermissionText { get; }
        string NoLocationErrorText { get; }
        string EnableGpsTitle { get; }
        string EnableGpsMessage { get; }
        string Yes { get; }
        string No { get; }
    }
}
