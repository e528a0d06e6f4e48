/*
 * Base for view models that report property changes and also act as a load mask. Show and Hide set
 * IsBusy and raise a change for it, and SetLoadMaskBusyness calls one of them according to a flag.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using System.ComponentModel;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public abstract class ViewModel 
        : INotifyPropertyChanged,
          ILoadMask
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string property)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public bool IsBusy { get; private set; }

        void ILoadMask.Hide()
        {
            IsBusy = false;
            RaisePropertyChanged(nameof(IsBusy));
        }

        void ILoadMask.Show()
        {
            IsBusy = true;
            RaisePropertyChanged(nameof(IsBusy));
        }

        public void SetLoadMaskBusyness(bool busy)
        {
            if (busy)
            {
                ((ILoadMask)this).Show();
            }
            else
            {
                ((ILoadMask)this).Hide();
            }
        }
    }
}
