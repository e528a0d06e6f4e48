/*
 * Converts a binary option input item into its web control and copies the two option flags back
 * after the client edits them. MapFrom sends the texts, values and refuse flag outward, but MapTo
 * writes back only IsOptionOne and IsOptionTwo, so option texts, values and the refuse setting are
 * never taken from the client. Both map methods cast without checking and throw
 * InvalidCastException on other types, so ShouldMapFrom or ShouldMapTo is the test to run first.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class BinaryOptionItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        /// <summary>
        /// Type tag set on each control this mapper produces.
        /// </summary>
        private const string type = "binaryOption";

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var binaryOption = (BinaryOptionInputItem) from;

            return new BinaryOptionControl
            {
                Type = type,
                IsOptionOne = binaryOption.IsOptionOne,
                IsOptionTwo = binaryOption.IsOptionTwo,
                OptionOneText = binaryOption.OptionOneText,
                OptionTwoText = binaryOption.OptionTwoText,
                OptionOneValue = binaryOption.OptionOneValue,
                OptionTwoValue = binaryOption.OptionTwoValue,
                RefuseOptionOne = binaryOption.RefuseOptionOne
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((BinaryOptionInputItem) to).IsOptionOne = ((BinaryOptionControl) from).IsOptionOne;
            ((BinaryOptionInputItem) to).IsOptionTwo = ((BinaryOptionControl) from).IsOptionTwo;
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            // Uses is, so subclasses of BinaryOptionInputItem also match, unlike the exact type
            // test in CalendarItemMapper.
            return from is BinaryOptionInputItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is BinaryOptionControl;
        }
    }
}
