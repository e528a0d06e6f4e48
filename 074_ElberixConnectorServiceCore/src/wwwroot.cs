/*
 * Lists CSS file entries, each a wwwrootFile holding one string.
 */
namespace Elberix.Connector.Service.Core;

public class wwwroot
{
    public List<wwwrootFile> CssFile { get; set; }
}

public class wwwrootFile
{
    public string File { get; set; }
}
