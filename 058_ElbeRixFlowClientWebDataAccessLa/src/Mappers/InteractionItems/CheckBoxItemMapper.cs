/*
 * Converts engine check box items to web check box controls and back, tagging the outgoing control
 * with the "checkBox" type string. ShouldMapFrom and ShouldMapTo test the runtime type. The casts
 * in MapFrom and MapTo throw InvalidCastException if either is called with anything else.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class CheckBoxItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "checkBox";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is CheckBoxItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is CheckBoxControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (CheckBoxItem)from;

            return new CheckBoxControl
            {
                Prompt = inputItem.Prompt,
                Type = type,
                Value = inputItem.Value,
                MustBeChecked = inputItem.MustBeChecked
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            var checkBoxControl = (CheckBoxControl)from;
            var checkBoxInput = (CheckBoxItem)to;

            // Only the checked state flows back; the prompt and MustBeChecked stay as the engine
            // set them.
            checkBoxInput.Value = checkBoxControl.Value;
        }
    }
}
