/*
 * Replaces the children of a layout with one Material chip per pill string, created with the
 * inflater's context; an empty sequence leaves the layout empty.
 */
using System.Collections.Generic;
using Android.Views;
using Google.Android.Material.Chip;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask
{
    /// <summary>
    /// Shows the counts of a sub-task's errands as chips.
    /// </summary>
    public static class SubTaskItemBinder
    {
        public static void BindPills(LayoutInflater inflater, ViewGroup pillsLayout, IEnumerable<string> pills)
        {
            pillsLayout.RemoveAllViews();
            foreach (var pill in pills)
            {
                pillsLayout.AddView(new Chip(inflater.Context) { Text = pill });
            }
        }
    }
}
