/*
 * Serves calendar control requests: building the calendar for a date and changing the selected
 * date. Both run through BaseService.Work, so the calendar service receives the caller's session
 * under its key's lock. Any change it makes to that session is saved back to the cache afterwards.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    /// <summary>
    /// Derives from BaseService to get the header values and the lock-and-save behaviour of Work.
    /// </summary>
    public class CalendarStackService : BaseService
    {
        private readonly ICalendarService calendarService;

        public CalendarStackService(ICacheDataProvider cacheDataProvider, ICalendarService calendarService) : base(cacheDataProvider)
        {
            this.calendarService = calendarService ?? throw new ArgumentNullException(nameof(calendarService));
        }

        public WebCalendar Post(CalendarRequest calendarRequest)
        {
            // All request fields are passed through unchanged. The session argument is the one
            // Work loaded, which is null when no session exists for the SESSION_KEY header.
            return Work(GetCurrentContext(), session => calendarService.CalculateCalendar(calendarRequest.JobIdentity,
                                                                                          calendarRequest.RowIndex, 
                                                                                          calendarRequest.ControlIndex,
                                                                                          session,
                                                                                          calendarRequest.Day,
                                                                                          calendarRequest.Month,
                                                                                          calendarRequest.Year,
                                                                                          calendarRequest.SkipSelectedDate));
        }

        public WebCalendarCurrentMonthDayChanged Post(SelectedDateRequest calendarRequest)
        {
            // Same pattern as CalculateCalendar but without SkipSelectedDate; the result reaches
            // the caller only after Work has stored the session.
            return Work(GetCurrentContext(), session => calendarService.UpdateSelectedDate(calendarRequest.JobIdentity,
                                                                                           calendarRequest.RowIndex, 
                                                                                           calendarRequest.ControlIndex,
                                                                                           session,
                                                                                           calendarRequest.Day,
                                                                                           calendarRequest.Month,
                                                                                           calendarRequest.Year));
        }
    }
}
