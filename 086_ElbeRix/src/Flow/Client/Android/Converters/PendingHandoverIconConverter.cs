/*
 * Binding converter from a PendingWorkflowActionPartStatus to a drawable resource ID for a status
 * icon; WaitForSignaling, Provided and Rejected each map to their own drawable.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;
using ElbeRix.Flow.Client.Runtime;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class PendingHandoverIconConverter : MvxValueConverter<PendingWorkflowActionPartStatus, int>
    {
        #region implemented abstract members of MvxValueConverter

        protected override int Convert(PendingWorkflowActionPartStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch(value)
            {
                case PendingWorkflowActionPartStatus.WaitForSignaling:
                    return Resource.Drawable.bo_statusdienstreisend;
                case PendingWorkflowActionPartStatus.Provided:
                    return Resource.Drawable.bo_statusuebernommen;
                case PendingWorkflowActionPartStatus.Rejected:
                    return Resource.Drawable.bo_statusdurchgefuehrt;
                // Any other status, including an integer cast to the enum outside its members,
                // returns 0, which Android never uses as a resource ID, so no icon drawable is
                // chosen.
                default:
                    return 0;
            }
        }

        #endregion
    }
}
