/*
 * Turns an ExecutionStatus into a fixed integer for view bindings. Canceled and RanToCompletion
 * each have their own constant. Every other status gets the default that is shared with the step
 * status converters.
 */
using System;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Droid.Platform;
using static ElbeRix.Flow.Common.ExecutionInfo;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class ExecutionStatusDrawableIdValueConverter : MvxValueConverter<ExecutionStatus, int>
    {
        protected override int Convert(ExecutionStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case ExecutionStatus.Canceled:      return 2130837508;
                case ExecutionStatus.RanToCompletion: return 2130837524;
                default:return 2130837605;
            }
        }
    }
}
