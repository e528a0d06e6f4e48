/*
 * Web defaults that keep the base preferences but turn on input auto-focus and turn off the
 * checkpoint sound.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition;

public class WebDefaultPreferences : DefaultPreferences
{
    public WebDefaultPreferences(string deviceLanguageCode) : base(deviceLanguageCode) { }

    public override bool AutoFocusInputField => true;

    public override bool CheckpointSound => false;
}
