/*
 * Size choices numbered 0 to 5; ActualSize, Quarter, Half and ThreeQuarter alias Original, Small,
 * Medium and Large.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public enum FileSizeMode
    {
        Original,
        Small,
        Medium,
        Large,
        UserDecide,
        None,
        ActualSize = Original,
        Quarter = Small,
        Half = Medium,
        ThreeQuarter = Large
    }
}
