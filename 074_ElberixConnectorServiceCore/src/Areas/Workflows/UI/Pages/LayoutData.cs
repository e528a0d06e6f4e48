namespace Elberix.Connector.Service.Core.Areas.Workflows.UI.Pages;

/// <summary>
/// Shared state of the workflow pages; the service registers one for the whole application.
/// </summary>
public class LayoutData
{
}
