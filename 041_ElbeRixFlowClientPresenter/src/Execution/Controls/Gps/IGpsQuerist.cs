/*
 * Reads a GPS control's prompt, its location as an IMaybe of GpsLocation, and a failure text.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps
{
    public interface IGpsQuerist
    {
        string Prompt();
        IMaybe<GpsLocation> Value();
        string FailureText();
    }
}
