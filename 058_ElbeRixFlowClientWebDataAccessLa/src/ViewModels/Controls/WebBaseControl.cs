/*
 * Abstract base for web control view models, holding a prompt and a type string.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;

public abstract class WebBaseControl
{
    public string Prompt { get; set; }
    public string Type { get; set; }
}
