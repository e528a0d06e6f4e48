/*
 * Contract for importing and exporting one element's content as a string, tagged by Type.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    public interface IPortalElementImportExportContent<T>
    {
        string Type { get; }

        void Import(int elementId, string data);

        string Export(int elementId);
    }
}
