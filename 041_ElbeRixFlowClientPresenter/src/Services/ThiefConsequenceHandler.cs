/*
 * Reacts to a thief consequence by asking the thief viewer to show itself.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class ThiefConsequenceHandler : IConsequenceHandler<ThiefConsequence>
    {
        private readonly IThiefViewer _thiefViewer;

        public ThiefConsequenceHandler(IThiefViewer thiefViewer)
        {
            _thiefViewer = thiefViewer;
        }

        public void Handle(ThiefConsequence consequence)
        {
            // Nothing from the consequence is passed to the viewer.
            _thiefViewer.ShowThief();
        }
    }
}
