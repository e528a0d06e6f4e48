/*
 * An immutable key and value pair, both strings, set once in the constructor.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ChartDataItemModel
    {
        public ChartDataItemModel(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public string Value { get; }

    }
}
