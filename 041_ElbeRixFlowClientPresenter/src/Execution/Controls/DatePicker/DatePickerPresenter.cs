/*
 * Shows an optional date with its prompt, empty-allowed flag and date-time strings, and passes
 * chosen dates back through the mutator.
 */
using System;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public class DatePickerPresenter : ControlPresenter<IDatePickerView>, IDatePickerPresenter
    {
        private readonly IDatePickerQuerist _querist;
        private readonly IDatePickerMutator _mutator;

        private readonly IDateTimeStrings _strings;

        public DatePickerPresenter(
            IDatePickerQuerist querist,
            IDatePickerMutator mutator,
            IDateTimeStrings strings)
        {
            _querist = querist;
            _mutator = mutator;

            _strings = strings;

            // The command takes a maybe, so the view can submit an empty date as well as a set
            // one.
            OnSetValue = new ActionStartableCommand<IMaybe<DateTime>>(SetValue);
        }

        public IStartableCommand<IMaybe<DateTime>> OnSetValue { get; }

        public override void Initialize(IDatePickerView view) =>
            view.Initialize(_querist.Prompt(), _querist.Value(), _querist.AllowEmpty(), _strings);

        private void SetValue(IMaybe<DateTime> value)
        {
            // No write happens when the new value equals the stored one by ValueEquals.
            if (value.ValueEquals(_querist.Value())) return;

            _mutator.SetValue(value);
        }
    }
}
