/*
 * Event data that carries a title and a body text, both fixed when the event is raised.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class CheckpointInformationEventArgs : EventArgs
    {

        public CheckpointInformationEventArgs(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; }
        public string Text { get; }
    }
}
