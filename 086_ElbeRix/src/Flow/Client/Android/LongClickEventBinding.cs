/*
 * Binds a command to a view's long click. The constructor hooks LongClick, SetValueImpl swaps in
 * the bound command and keeps the view's Enabled state in step with its CanExecute, and Dispose
 * unhooks both events.
 */
using System;
using System.Windows.Input;
using Android.Views;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.ViewModels;

namespace ElbeRix.Flow.Client.Android
{
    public class LongClickEventBinding : MvxAndroidTargetBinding
    {
        View _view;
        ICommand _command;

        public LongClickEventBinding(View view) : base(view)
        {
            _view = view;
            _view.LongClick += ViewOnLongClick;
        }

        /// <summary>
        /// The command runs with a null parameter, and only while it reports that it can execute.
        /// </summary>
        void ViewOnLongClick(object sender, View.LongClickEventArgs eventArgs)
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            // Unsubscribing from the previous command first means only the current command can
            // toggle Enabled. A value that is not an IMvxCommand makes the cast throw.
            if (_command != null)
            {
                _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
            }
            _command = (IMvxCommand) value;
            if (_command != null)
            {
                _command.CanExecuteChanged += CommandOnCanExecuteChanged;
            }

            // A null command leaves the view disabled.
            _view.Enabled = _command != null && _command.CanExecute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _view.LongClick -= ViewOnLongClick;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                }
                // Clearing the view makes CommandOnCanExecuteChanged ignore any notification that
                // arrives after disposal.
                _view = null;
            }
            base.Dispose(isDisposing);
        }

        public override Type TargetType
        {
            get { return typeof (IMvxCommand); }
        }

        /// <summary>
        /// One-way, so changes flow from the view model to the view only.
        /// </summary>
        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        void CommandOnCanExecuteChanged(object sender, EventArgs eventArgs)
        {
            if (_view != null)
            {
                _view.Enabled = _command.CanExecute(null);
            }
        }

    }
}
