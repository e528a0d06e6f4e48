/*
 * Lets table creation and removal be handled without knowing the row type. The generic subclass
 * forwards Create and Drop to the connection's CreateTable<T> and DropTable<T> for its own T.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public abstract class TableDeclaration
    {
        public abstract void Create(ICrudConnection connection);
        public abstract void Drop(ICrudConnection connection);
    }

    public class TableDeclaration<T> : TableDeclaration
        where T : new()
    {
        public override void Create(ICrudConnection connection)
        {
            connection.CreateTable<T>();
        }

        public override void Drop(ICrudConnection connection)
        {
            connection.DropTable<T>();
        }
    }
}
