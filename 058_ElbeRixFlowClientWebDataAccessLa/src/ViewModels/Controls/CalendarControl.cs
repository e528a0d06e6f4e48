/*
 * Grid control view model that also carries a WebCalendar, created in the constructor so it starts
 * non-null.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class CalendarControl : GridControl
    {
        public WebCalendar Calendar { get; set; }

        public CalendarControl() : base()
        {
            this.Calendar = new WebCalendar();
        }
    }
}
