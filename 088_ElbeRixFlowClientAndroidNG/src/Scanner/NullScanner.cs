/*
 * A scanner that does nothing: it reports no settings, answers settings updates with
 * NothingToUpdate, and ignores profile reloads and enable or disable calls. It derives from
 * AbstractExternalScanner directly, not from the Android base, so it takes no Application.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

internal class NullScanner : AbstractExternalScanner
{
    public NullScanner(IUIThreadRunner runner) : base(runner)
    {
    }

    public override bool HasSettings => false;
    public override void EditSettings(object context)
    {
    }

    public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
    {
        return ScannerSettingsUpdateResult.NothingToUpdate;
    }

    public override void ReloadProfile()
    {
    }

    public override void EnableScanner()
    {
    }

    public override void DisableScanner()
    {
    }
}
