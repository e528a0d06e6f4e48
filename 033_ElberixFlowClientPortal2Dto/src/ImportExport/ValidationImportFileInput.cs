/*
 * Request to validate import files, each given as a name with content, against a selected page id.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class FileToValidate
{
    public string Name { get; set; }
    public string Content { get; set; }

}
public class ValidationImportFileInput
{
    public List<FileToValidate> FilesToValidate { get; set; }
    public int SelectedPageId { get; set; }    
}
