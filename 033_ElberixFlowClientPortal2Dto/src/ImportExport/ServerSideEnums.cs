/*
 * Holds three small import types: the input for validating navigation items against a selected
 * page, a validation result with a pass flag and messages, and a theme file's content.
 * ImportValidationResult's constructors all chain to the parameterless one, so resultMessages is
 * never null after construction. The two-argument form also adds its single message.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ImportValidationInput
{
    public ImportValidationInput(System.Collections.Generic.IList<NavigationItemExportDto> items, int selectedPageId)
    {
        this.items = items;
        this.selectedPageId = selectedPageId;
    }

    public System.Collections.Generic.IList<NavigationItemExportDto> items { get; set; }
    public int selectedPageId { get; set; }
}

public class ImportValidationResult
{
    public bool isValid { get; set; }
    public System.Collections.Generic.List<string> resultMessages { get; set; }

    public ImportValidationResult()
    {
        resultMessages = new System.Collections.Generic.List<string>();
    }
    public ImportValidationResult(bool isValid) : this()
    {
        this.isValid = isValid;
    }
    public ImportValidationResult(bool isValid, string result) : this()
    {
        this.isValid = isValid;
        resultMessages.Add(result);
    }
}

public class ThemeFileInput
{    
    public string Content { get; set; }
}
