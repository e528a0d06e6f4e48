/*
 * View contract for the disclosure button; Initialize and Update take the same three values, a
 * text, an IMaybe detail text and an IMaybe colour, so each refresh passes all of them again.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
    public interface IListSelectionDisclosureButtonView
    {
        void Initialize(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor);
        void Update(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor);
    }
}
