namespace Elberix.Connector.Service.Core.Areas.Management.Database.UI.Components;

/// <summary>A table the operator may leave out of a migration's data copy (one list entry).</summary>
public class OptionalTableModel
{
    public string Id { get; set; }

    public string TableName { get; set; }

    public bool Checked { get; set; }
}
