/*
 * Stands in for a signature input, which the web client does not support, with a placeholder
 * control. On return it clears the item's value instead of reading the control.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class SignatureItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "unsupported";
        /// <summary>
        /// ShouldMapTo uses this prompt to tell this placeholder apart from the location input's
        /// NotSupportedControl.
        /// </summary>
        private const string prompt = "Signature";

        public WebBaseControl MapFrom(InteractionItem from)
        {
            return new NotSupportedControl
            {
                Prompt = prompt,
                Type = type
            };
        }

        /// <summary>
        /// Nothing is read from the control. The signature value is always reset to null.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((SignatureItem)to).Value = null;
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is SignatureItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is NotSupportedControl && to.Prompt == prompt;
        }
    }
}
