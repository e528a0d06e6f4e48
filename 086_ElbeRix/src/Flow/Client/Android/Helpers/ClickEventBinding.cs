/*
 * Binds an ICommand to a view. A click runs the command when CanExecute(null) is true, and the
 * view's Enabled flag follows CanExecute through CanExecuteChanged.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.ViewModels;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    public class ClickEventBinding : MvxAndroidTargetBinding
    {
        private View _view;
        private ICommand _command;

        public ClickEventBinding(View view) : base(view)
        {
            _view = view;
            _view.Click += ViewOnClick;
        }


        private void ViewOnClick(object sender, EventArgs eventArgs)
        {
            if (_command != null && _command.CanExecute(null))
                _command.Execute(null);
        }

        protected override void SetValueImpl(object target, object value)
        {
			// Detaching from the previous command first stops it from toggling this view after it
			// has been replaced.
			if (_command != null)
				_command.CanExecuteChanged -= CommandOnCanExecuteChanged;
            _command = (ICommand)value;
			if (_command != null)
				_command.CanExecuteChanged += CommandOnCanExecuteChanged;
			// A null command leaves the view disabled.
			_view.Enabled = (_command != null) && _command.CanExecute(null);
        }

        /// <summary>
        /// Detaches the click and command handlers and clears _view, so a late CanExecuteChanged
        /// finds no view and does nothing.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _view.Click -= ViewOnClick;
				if (_command != null)
					_command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                _view = null;
            }


            base.Dispose(isDisposing);
        }

        public override Type TargetType
        {
            get { return typeof(IMvxCommand); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

		private void CommandOnCanExecuteChanged(object sender, EventArgs eventArgs)
		{
			if (_view != null)
				_view.Enabled = _command.CanExecute(null);
		}
    }
}
