/*
 * Describes one kanban column: its status value, text, code and colour, a maximum card count with
 * a flag that lifts that limit, visibility, an order id and a position.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;

public class ColumnConfiguration
{
    public string StatusValue { get; set; }
    public string Text { get; set; }
    public Guid Code { get; set; }
    public string Color { get; set; }
    public int MaxCount { get; set; }
    public bool NoMaxCountLimit { get; set; }
    public bool Visible { get; set; }
    public int OrderId { get; set; }
    public int Position { get; set; }

    public ColumnConfiguration()
    {
    }
}
