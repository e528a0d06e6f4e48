/*
 * Declares one parameterless operation, WipeOut, that returns nothing.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICanWipeOut
    {
        void WipeOut();
    }
}
