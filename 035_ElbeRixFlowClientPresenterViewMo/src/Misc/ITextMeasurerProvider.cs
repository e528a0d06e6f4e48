/*
 * Supplies text measurers for grid header and body text, chosen by context and row height.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Misc
{
    using System.Threading.Tasks;
    using Execution.Controls.Grid;
    using Shared.Typography;
    
    public interface ITextMeasurerProvider
    {
        ITextMeasurer GetTextMeasurer(TextMeasurerContext context, GridRowHeight rowHeightMode);
        Task Setup();
    }

    public enum TextMeasurerContext
    {
        GridHeader,
        GridBody,
        /// <summary>
        /// Minified is an alias of GridHeader and yields identical measurers.
        /// </summary>
        Minified = GridHeader
    }
}
