/*
 * A two-choice input item that keeps a value and a display text for each option, tracks which
 * option is picked through two flags, and reports the picked value as a string trinket. The first
 * constructor builds it from a template and preselects the option whose value equals the default.
 * Pack stores all six fields and attaches the base item's packed state as the parent. The second
 * constructor reads that packed form back, passing the parent to the base constructor.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;


namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class BinaryOptionInputItem: InputInteractionItem, ICanBePacked
    {
        public BinaryOptionInputItem(BinaryOptionInputItemTemplate template, string optionOneValue, string optionTwoValue, string defaultValue, string optionOneText, string optionTwoText, IInteractionItemHabitat habitat)
            : base(template, habitat)
        {
        
            OptionOneValue = optionOneValue;
            OptionTwoValue = optionTwoValue;

            OptionOneText = optionOneText;
            OptionTwoText = optionTwoText;

            // If the default matches neither value, both flags stay false and IsOutputAcceptable
            // is false until a choice is made. If both values equal the default, only option one
            // is set.
            if (optionOneValue == defaultValue)
                IsOptionOne = true;
            else if (optionTwoValue == defaultValue)
                IsOptionTwo = true;
        }

        public new BinaryOptionInputItemTemplate Template => (BinaryOptionInputItemTemplate)base.Template;

        public string OptionOneValue { get; private set; }

        public string OptionTwoValue { get; private set; }

        public bool RefuseOptionOne => Template.RefuseOptionOne;

        public string OptionOneText { get; private set; }

        public string OptionTwoText { get; private set; }

        public bool IsOptionOne { get; set; }

        public bool IsOptionTwo { get; set; }


        protected override Trinket ToTrinket(ITrinketSpace trinkets, Context.IExecutionContext context)
        {
            // Any state where IsOptionOne is false, including neither flag being set, yields
            // OptionTwoValue.
            return IsOptionOne ? new StringTrinket(OptionOneValue) : new StringTrinket(OptionTwoValue);
        }

        /// <summary>
        /// When the template refuses option one, only option two on its own passes. Otherwise
        /// exactly one flag must be set: for example, both true fails the XOR, and both false fails
        /// too.
        /// </summary>
        public override bool IsOutputAcceptable => RefuseOptionOne ? (IsOptionTwo && (!IsOptionOne)) : (IsOptionOne ^ IsOptionTwo);
		

	
        

		public PackingContainer Pack(PackingContext packingContext)
		{
			var packed = new PackedBinaryOptionInputItem 
			{
				OptionOneValue = OptionOneValue,
				OptionTwoValue = OptionTwoValue,

				OptionOneText = OptionOneText,
				OptionTwoText = OptionTwoText,
				
				IsOptionOne = IsOptionOne,
				IsOptionTwo = IsOptionTwo,
			};
			// The base item's state travels as the parent, which the packed constructor hands to
			// the base through packed.Parent.
			return packed.WithParent(base.Pack(packingContext));
		}


		public BinaryOptionInputItem(PackedBinaryOptionInputItem packed, PackingContext packingContext) 
			: base(packed.Parent, packingContext)
		{
			OptionOneValue = packed.OptionOneValue;
			OptionTwoValue = packed.OptionTwoValue;
			        
			OptionOneText = packed.OptionOneText;
			OptionTwoText = packed.OptionTwoText;

			IsOptionOne = packed.IsOptionOne;
			IsOptionTwo = packed.IsOptionTwo;
		}
	}
}
