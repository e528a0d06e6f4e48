/*
 * Pairs a list of SerieDataItem entries with a legend; the list is kept by reference, not copied.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class SerieDataCollection
    {
        public List<SerieDataItem> Serie { get; }

        public string Legend { get; }

        public SerieDataCollection(List<SerieDataItem> serie, string legend)
        {
            Serie = serie;
            Legend = legend;
        }
    }
}
