/*
 * Abstract base for grid cell view models; the only member every cell kind shares is a Color
 * string.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public abstract class WebGridCell
    {
        public String Color { get; set; }
    }
}
