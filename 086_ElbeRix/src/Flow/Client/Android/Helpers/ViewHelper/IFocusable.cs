/*
 * Exposes a ControlViewModelBase through a read-only ViewModel property on the implementing type.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Helpers.ViewHelper
{
    public interface IFocusable
    {
        ControlViewModelBase ViewModel { get; }
    }
}
