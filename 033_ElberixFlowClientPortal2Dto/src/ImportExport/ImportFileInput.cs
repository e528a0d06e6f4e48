namespace Elberix.Flow.Client.Portal2.Dto.ImportExport {

    /// <summary>
    /// File import input
    /// </summary>
    public class ImportFileInput {

        /// <summary>
        /// File content
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Id of the page selected for import
        /// </summary>
        public int SelectedPageId { get; set; }
    }
}
