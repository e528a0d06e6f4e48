/*
 * Maps a TaskStatus nested in ExecutionInfo to a fixed integer for bindings. Only Deffered and
 * Faulted get a nonzero constant, and every other status returns 0.
 */
using System;
using Cirrious.CrossCore.Converters;
using static ElbeRix.Flow.Common.ExecutionInfo;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class TasksStatusDrawableIdValueConverter : MvxValueConverter<TaskStatus, int>
    {
        protected override int Convert(TaskStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                    case TaskStatus.Deffered: return 2130837643;
                    case TaskStatus.Faulted: return 2130837537;
                default:
                    return 0;
            }
        }
    }
}
