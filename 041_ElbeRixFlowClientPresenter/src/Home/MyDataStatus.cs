/*
 * Bit flags that combine: None is 0, and Available | Processing is 5.
 */
namespace ElbeRix.Flow.Client.Presenter.Home;

[Flags]
public enum MyDataStatus
{
    None = 0,
    Available = 1 << 0,
    Missing = 1 << 1,
    Processing = 1 << 2,
    Error = 1 << 3,
    Pending = 1 << 4
}
