/*
 * Sets the numeric value; it takes a nullable decimal.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
    public interface INumericInputMutator
    {
        void SetValue(decimal? value);
    }
}
