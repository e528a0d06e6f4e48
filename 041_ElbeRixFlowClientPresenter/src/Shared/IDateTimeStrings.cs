/*
 * Relative date labels, a clear label and a selection hint, extending IStrings.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IDateTimeStrings : IStrings
    {
        string Today { get; }
        string Yesterday { get; }
        string DaysAgo { get; }
        string Clear { get; }
        string SelectionHint { get; }
    }
}
