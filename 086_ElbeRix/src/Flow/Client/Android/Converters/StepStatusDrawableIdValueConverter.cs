/*
 * Maps each of the four listed StepStatus values to its own fixed integer for bindings. The
 * Deferred and Faulted constants equal those the task status converter returns for Deffered and
 * Faulted.
 */
using System;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class StepStatusDrawableIdValueConverter : MvxValueConverter<StepStatus, int>
    {
        protected override int Convert(StepStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value) 
            {
                case StepStatus.None: return 2130968576;
                case StepStatus.Deferred: return 2130837643;
                case StepStatus.Faulted: return 2130837537;
                case StepStatus.Completed: return 2130837519;
                // Unlisted values get the shared default constant.
                default:return 2130837605;
            }
        }
    }
}
