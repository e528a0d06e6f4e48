/*
 * Bundles the file input and the mapper input for one navigation item import.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport
{
    public class NavigationItemImportInput
    {
        public ImportFileInput FileInput { get; set; }

        public ImportMapperInput ImportMapperInput { get; set; }

        /// <summary>
        /// Both parts start as new objects, so neither property is null after construction.
        /// </summary>
        public NavigationItemImportInput()
        {
            FileInput = new ImportFileInput();
            ImportMapperInput = new ImportMapperInput();
        }
    }
}
