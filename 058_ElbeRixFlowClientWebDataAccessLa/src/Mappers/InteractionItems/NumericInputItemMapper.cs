/*
 * Maps a numeric input item to a web numeric control with its prompt, value and AllowEmpty flag.
 * On return it copies the value back, the only field that travels both ways.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class NumericInputItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "numeric";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is NumericInputItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is NumericInputControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (NumericInputItem)from;

            return new NumericInputControl
                {
                    Prompt = source.Prompt,
                    Type = type,
                    Value = source.Value,
                    AllowEmpty = source.AllowEmpty
                };
        }

        /// <summary>
        /// The casts assume the pair was matched by ShouldMapFrom and ShouldMapTo. A different type
        /// here throws InvalidCastException.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((NumericInputItem)to).Value = ((NumericInputControl)from).Value;
        }
    }
}
