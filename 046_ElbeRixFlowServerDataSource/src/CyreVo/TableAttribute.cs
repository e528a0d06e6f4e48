namespace CyreVo
{
    /// <summary>
    /// Sets the table name of a record, as [CyreVo.Table("DBHelpRequest")]; it is a Crud
    /// TableAttribute, so the stores read the name the same way.
    /// </summary>
    public class TableAttribute : ElbeRix.Flow.Server.DataSource.Crud.TableAttribute
    {
        public TableAttribute(string name) : base(name)
        {
        }
    }
}
