/*
 * View model for a date picker that holds the presenter's date as a nullable DateTime. The
 * constructor enrols and then starts OnInitialize. Initialize, reachable only through
 * IDatePickerView, takes the title, the starting value, the empty-allowed flag and the strings.
 * User edits go back to the presenter through the Value setter, and ClearCommand empties the
 * value.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using ICommand = System.Windows.Input.ICommand;
    using Execution.Controls;
    using Execution.Controls.DatePicker;
    using Framework.Util;
    using Shared;

    public class DatePickerViewModel : ControlViewModel, IDatePickerView
    {
        private DateTime? _value;
        private readonly IDatePickerPresenter _presenter;
        private readonly Cmd _clearCommand;

        public DatePickerViewModel(
            IDatePickerPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _clearCommand = new Cmd(Clear);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public IDateTimeStrings Strings { get; private set; }

        public bool AllowEmpty { get; private set; }

        public bool RequiresValue => !AllowEmpty;

        public string Prompt { get; private set; }

        public DateTime? Value
        {
            get => _value;
            set
            {
                // Every set, including the null from Clear, starts OnSetValue with the value
                // wrapped as a maybe; the setter raises no change notice of its own.
                _value = value;
                _presenter.OnSetValue.Start(_value.FromNullable());
            }
        }

        public ICommand ClearCommand => _clearCommand;

        /// <summary>
        /// Clear goes through the Value setter, so OnSetValue is started with an empty maybe, and
        /// then the binding refreshes through the change notice.
        /// </summary>
        private void Clear()
        {
            Value = null;
            RaisePropertyChanged(nameof(Value));
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        void IDatePickerView.Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, IDateTimeStrings strings)
        {
            Prompt = title;
            AllowEmpty = allowEmpty;
            // Writes the field rather than Value, so initializing does not start OnSetValue. An
            // empty maybe becomes null, and a present date becomes that DateTime.
            _value = value.Select(v => (DateTime?)v).Otherwise(() => null);
            Strings = strings;
        }
    }
}
