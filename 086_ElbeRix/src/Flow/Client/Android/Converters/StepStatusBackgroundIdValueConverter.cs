/*
 * Maps a StepStatus to a fixed integer for bindings, with None and Deferred sharing one constant.
 */
using System;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class StepStatusBackgroundIdValueConverter : MvxValueConverter<StepStatus, int>
    {
        protected override int Convert(StepStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case StepStatus.None: return 2130837579;
                case StepStatus.Deferred: return 2130837579;
                case StepStatus.Faulted: return 2130837578;
                case StepStatus.Completed: return 2130837577;
                // Any StepStatus value not listed above gets the same default as the execution and
                // step drawable converters, including values cast from out-of-range integers.
                default:return 2130837605;
            }
        }
    }
}
