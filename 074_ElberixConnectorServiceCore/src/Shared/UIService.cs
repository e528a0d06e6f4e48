using Radzen;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Service.Core.Shared.Components.ProgressDialogComponent;

namespace Elberix.Connector.Service.Core.Shared
{
    /// <summary>Page-wide UI a connector page drives (068's list page): a progress dialog while work runs.</summary>
    public interface IUIService
    {
        void ShowProgressDialog(ProgressDialogOptions options);

        void HideProgressDialog();
    }

    /// <summary>Shows the progress dialog through the circuit's Radzen dialog service.</summary>
    public class UIService(DialogService dialogService) : IUIService
    {
        public void ShowProgressDialog(ProgressDialogOptions options) =>
            dialogService.Open<ProgressDialog>(options.Title, new Dictionary<string, object> { { "DialogModel", new ProgressDialogModel { Text = options.Title } } },
                new DialogOptions { Width = "450px", Height = "230px" });

        public void HideProgressDialog() => dialogService.Close();
    }
}

namespace Elberix.Connector.Service.Core.Shared.Components.ProgressDialogComponent
{
    public class ProgressDialogOptions
    {
        public string Title { get; set; }
    }
}
