/*
 * Immutable key and value pair, both held as strings and set once in the constructor.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class SerieDataItem
    {
        public SerieDataItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }
}
