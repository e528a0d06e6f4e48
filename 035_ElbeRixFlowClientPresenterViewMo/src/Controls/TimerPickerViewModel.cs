/*
 * Time picker control that keeps an optional DateTime and reports each change to the presenter as
 * a Maybe. The Value setter converts the nullable with FromNullable and starts OnSetValue.
 * Initialize sets the backing field directly from the presenter's IMaybe, so the initial value is
 * not sent back. ClearCommand starts enabled.
 */
using System;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.MaybeExtensions;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class TimerPickerViewModel : ControlViewModel, ITimePickerView
    {
        private readonly ITimePickerPresenter _presenter;
        private DateTime? _value;
        private readonly Cmd _clearCommand;

        public TimerPickerViewModel(ITimePickerPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _clearCommand = new Cmd(Clear, true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public DateTime? Value
        {
            get => _value;
            // The assignment runs first, so the presenter is started with the value just stored.
            // No property change is raised here.
            set => _presenter.OnSetValue.Start(FromNullable(_value = value));
        }

        public ICommand ClearCommand => _clearCommand;
        
        public ITimePickerStrings Strings { get; private set; }

        public string Prompt { get; private set; }
        public bool AllowEmpty { get; private set; }
        /// <summary>
        /// Derived on each read, so it always tracks AllowEmpty: AllowEmpty false gives
        /// RequiresValue true.
        /// </summary>
        public bool RequiresValue => !AllowEmpty;

        /// <summary>
        /// Clear goes through the Value setter, so the presenter is told about the cleared value,
        /// and then the UI is notified.
        /// </summary>
        private void Clear()
        {
            Value = null;
            RaisePropertyChanged(nameof(Value));
        }

        void ITimePickerView.Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, ITimePickerStrings strings)
        {
            Strings = strings;
            Prompt = title;
            // An empty IMaybe becomes null, and a present one becomes that DateTime as a nullable.
            _value = value.Select(v => (DateTime?) v).Otherwise(() => null);
            AllowEmpty = allowEmpty;
        }
    }
}
