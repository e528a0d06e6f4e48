/*
 * Immutable holder for the text of one decoded barcode.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning
{
    public class ScannedValue
    {
        public string Value
        {
            get;
        }

        public ScannedValue(string value)
        {
            Value = value;
        }
    }
}
