/*
 * Maps a text input item to a web text control, carrying its value and the flags that shape input:
 * multiline, password mask, numeric, URL, email, forced upper case and AllowEmpty. Only the value
 * is copied back on return.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class TextInputItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "text";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is TextInputItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is TextInputControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (TextInputItem)from;
            return new TextInputControl
            {
                Prompt = source.Prompt,
                Type = type,
                Value = source.Value,
                Multiline = source.Multiline,
                AllowEmpty = source.AllowEmpty,
                PasswordMask = source.PasswordMask,
                NumericInput = source.ForceNumericInput,
                UrlInput = source.ForceUrlInput,
                EmailInput = source.ForceEmailInput,
                ForceUppercase = source.ForceUppercase
            };
        }

        /// <summary>
        /// Only Value returns to the engine item. Changes the client makes to any of the flags are
        /// dropped.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((TextInputItem)to).Value = ((TextInputControl)from).Value;
        }
    }
}
