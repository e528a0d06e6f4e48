/*
 * A MudBlazor time picker whose text converter parses leniently and tries to repair bad input. The
 * first render enables immediate input updates, installs OnGet as the converter's parser and
 * fetches the formatter used for repairs.
 */
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Helpers.TimeFormat;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components;

public class CustomTimePicker : MudTimePicker
{
    private DoubleDigitTimeFormatter _timeFormatter;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _inputReference.Immediate = true;
            Converter.GetFunc = OnGet;
            _timeFormatter = TimePickerFormatHelper.DoubleDigitFormatter;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private TimeSpan? OnGet(string value)
    {
        Error = false;
        if (string.IsNullOrEmpty(value)) return null;
        //if Converter can parse the text, we will show the corrected version of it
        if (DateTime.TryParseExact(value, TimeFormat, CultureInfo.CurrentUICulture, DateTimeStyles.None, out var result))
        {
            return result.TimeOfDay;
        }
        //if not we need to separate it to work on it and try to fix it.
        try
        {
            // Example: "02:30 PM" contains PM and parses with hh:mm tt to 14:30, while "14:30"
            // parses with HH:mm.
            return (value.Contains("AM", StringComparison.InvariantCultureIgnoreCase) || value.Contains("PM", StringComparison.InvariantCultureIgnoreCase)) ? DateTime.ParseExact(value, "hh:mm tt", CultureInfo.InvariantCulture).TimeOfDay : DateTime.ParseExact(value, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
        }
        catch (Exception)
        {
            Error = true;
            ErrorText = "Invalid time input";
            // The formatter is set only after the first render, so earlier input can't be
            // repaired.
            if (_timeFormatter == null) return null;
            var text = _timeFormatter!.FixToFormat(value);
            // Unchanged text means nothing could be fixed.
            if (text == value) return null;
            // The repaired text is written back to the field before it is parsed again with
            // TimeFormat.
            Text = text;
            return DateTime.TryParseExact(text, TimeFormat, CultureInfo.CurrentUICulture, DateTimeStyles.None, out var resultFix) ? resultFix.TimeOfDay : null;
        }
    }
}
