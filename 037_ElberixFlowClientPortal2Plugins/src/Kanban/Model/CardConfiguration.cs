/*
 * Describes a Kanban card: a header with a variables flag, data rows, coloring rows and a card
 * tooltip kept apart from the board tooltip. The lists start empty rather than null, which
 * KanbanPluginPackage relies on when it iterates CardDataRows for translations.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;

namespace Elberix.Flow.Client.Portal2.Plugins.Kanban.Model
{
    public class CardConfiguration
    {
        public string Header { get; set; }
        public bool HeaderHasVariables { get; set; }
        public List<CardDataRow> CardDataRows { get; set; }
        public List<CardColoringRow> CardColoringRows { get; set; }
        public TooltipConfiguration TooltipConfiguration { get; set; }

        public CardConfiguration()
        {
            Header = "";
            HeaderHasVariables = false;
            CardDataRows = new List<CardDataRow>();
            CardColoringRows = new List<CardColoringRow>();
            TooltipConfiguration = new TooltipConfiguration();
        }
    }
}
