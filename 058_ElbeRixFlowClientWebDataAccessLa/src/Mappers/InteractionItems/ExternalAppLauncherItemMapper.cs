using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    /// <summary>
    /// This item is asking the client to start an application e.g. WordPerfect existing on the device .., 
    /// but since this is never supported on the web client, we send a not supported item instead.
    /// </summary>
    public class ExternalAppLauncherItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "unsupported";
        private const string prompt = "External App Launcher";

        /// <summary>
        /// Always answers with the same placeholder control, whatever the item holds.
        /// </summary>
        public WebBaseControl MapFrom(InteractionItem from)
        {
            return new NotSupportedControl
            {
                Prompt = prompt,
                Type = type,
            };
        }

        /// <summary>
        /// The web client cannot launch the app, so there is no answer to write back.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            // Nothing to do
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is ExternalAppLauncherItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is NotSupportedControl && to.Prompt == prompt;
        }
    }
}
