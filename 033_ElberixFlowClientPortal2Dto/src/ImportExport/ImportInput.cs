/*
 * Import request holding a list of file inputs, the configured mappings and the active page id;
 * both collections are created non-null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ImportInput
{
    public List<string> FileInputs { get; set; }

    public ImportMapperInput ConfiguredMappings { get; set; }

    public int ActivePageId { get; set; }
    public ImportInput()
    {
        FileInputs = new List<string>();
        ConfiguredMappings = new ImportMapperInput();
    }
}
