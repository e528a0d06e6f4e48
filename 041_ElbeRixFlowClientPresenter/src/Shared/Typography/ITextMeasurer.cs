using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Typography
{
    /// <summary>
    /// Measures text with various constraints.
    /// </summary>
    public interface ITextMeasurer
    {
        /// <summary>
        /// Returns maximum widths of all measured strings in each column index that was given.
        /// </summary>
        /// <param name="textsByColumn">Strings of a column key</param>
        ValueTask<Dictionary<int, int>> MeasureWidths(
            Dictionary<int, List<string>> textsByColumn);

        /// <summary>
        /// Measures text height in a width that can also specify of the text
        /// can overflow or not ("wrap" property), along with an arbitrary
        /// number for maximum number of lines.
        /// <see cref="ILabel.Wrap"/>
        /// </summary>
        /// <param name="text">Text to measure height</param>
        /// <param name="width">Constraint for text width</param>
        /// <param name="wrapText">Whether to wrap text in a new line or not</param>
        /// <param name="maxLines">Arbitrary number to count text lines</param>
        /// <returns>Height of the text in that width in pixels</returns>
        int MeasureHeight(string text, int width, bool wrapText, int maxLines);
    }
}
