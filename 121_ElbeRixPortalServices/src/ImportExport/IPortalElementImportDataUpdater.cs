/*
 * Contract with a single parameterless Update step for imported element data.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    public interface IPortalElementImportDataUpdater
    {
        void Update();
    }
}
