/*
 * Computes a calendar for a job's control at a given day, month and year, and updates that
 * control's selected date. Only the calculation takes skipSelectedDate.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface ICalendarService
    {
        WebCalendar CalculateCalendar(string jobIdentity, int rowIndex, int controlIndex, IWebSession webSession, int day, int month, int year, bool skipSelectedDate);
        
        WebCalendarCurrentMonthDayChanged UpdateSelectedDate(string jobIdentity, int rowIndex, int controlIndex, IWebSession webSession, int day, int month, int year);
    }
}
