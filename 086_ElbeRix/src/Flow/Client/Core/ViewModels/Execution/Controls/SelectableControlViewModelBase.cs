/*
 * Base class for controls that can hold scan focus and take barcodes. HasScanFocus raises a change
 * notification when set. SelectControl passes the given control to any subscribers of
 * OnSelectControl. HandleBarcodeScanned does nothing unless a subclass overrides it, as the text
 * and numeric boxes do.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public abstract class SelectableControlViewModelBase: ControlViewModelBase
    {
        public delegate void SelectControlEventHandler(ControlViewModelBase invokeControl);

        private bool hasScanFocus;

        public event SelectControlEventHandler OnSelectControl;

        public void SelectControl(ControlViewModelBase invokeControl)
        {
            // The event field is null while nobody is subscribed, so this check prevents a
            // NullReferenceException.
            if (OnSelectControl != null)
            {
                OnSelectControl(invokeControl);
            }
        }

        public virtual void HandleBarcodeScanned(string barcode)
        { }

        public bool HasScanFocus
        {
            get { return hasScanFocus; }
            set 
            {
                hasScanFocus = value;
                RaisePropertyChanged(() => HasScanFocus);
            }
        }
    }
}
