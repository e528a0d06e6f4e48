/*
 * Immutable pair of a title and a content string, both set once by the constructor and read-only
 * afterwards.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
    public class CalendarBlurb
    {
        public CalendarBlurb(string title, string content)
        {
            Title = title;
            Content = content;
        }

        public string Title { get; }
        public string Content { get; }
    }
}
