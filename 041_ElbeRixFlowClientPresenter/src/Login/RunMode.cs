/*
 * Run modes with values 0, 1, 2, 4 and 8; ActualRun, Normal and Anonymous are aliases.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public enum RunMode
    {
        Regular,
        ExecuteOnly,
        Diagnostic = 2,
        Portal = 4,
        Development = 8,
        /// <summary>
        /// Aliases share values, so one switch cannot list both Regular and Normal as cases.
        /// </summary>
        ActualRun = Regular,
        Normal = Regular,
        Anonymous = ExecuteOnly
    }
}
