/*
 * Connects a time picker view to a querist for reading and a mutator for writing, with times
 * stored as "HH:mm" strings.
 */
using System;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker {
  public class TimePickerPresenter : ControlPresenter<ITimePickerView>, ITimePickerPresenter {
    private readonly ITimePickerQuerist _querist;
    private readonly ITimePickerMutator _mutator;
    private readonly ITimePickerStrings _strings;

    public TimePickerPresenter(ITimePickerQuerist querist, ITimePickerMutator mutator, ITimePickerStrings strings) {
      _querist = querist;
      _mutator = mutator;
      _strings = strings;

      OnSetValue = new ActionStartableCommand<IMaybe<DateTime>>(SetValue);
    }

    public IStartableCommand<IMaybe<DateTime>> OnSetValue { get; }

    public override void Initialize(ITimePickerView view) {
      view.Initialize(_querist.Prompt(), ValueAsDateTime(_querist.Value()), _querist.AllowEmpty(), _strings);
    }

    private IMaybe<DateTime> ValueAsDateTime(string value) {
      // Text without two digits, a colon and two digits yields no value. Otherwise the text is
      // parsed as a 24-hour time in the invariant culture.
      if (!Regex.IsMatch(value, "[0-9]{2}:[0-9]{2}")) {
        return Actually.No<DateTime>();
      }

      return DateTime.ParseExact(value, "HH:mm",
        System.Globalization.CultureInfo.InvariantCulture).ToSome();
    }

    private void SetValue(IMaybe<DateTime> value) {
      // Hours and minutes are written zero-padded, so 9:05 becomes "09:05". An absent value
      // becomes an empty string, which reads back as no value.
      string valueStr = value.Select(x => $"{x.Hour:D2}:{x.Minute:D2}").Otherwise(string.Empty);
      _mutator.SetValue(valueStr);
    }
  }
}
