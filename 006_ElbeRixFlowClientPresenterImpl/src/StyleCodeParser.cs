/*
 * Turns a colour word into an item style code, or none when the word is not recognised.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
	public class StyleCodeParser 
	{
		/// <summary>
		/// Only all-caps, capitalised or all-lowercase spellings match, so "gReen", " green" and
		/// null all give none.
		/// </summary>
		public IMaybe<ItemStyleCode> Parse(string? value)=>
			value switch
			{
				"GREEN" =>ItemStyleCode.Green.ToSome(),
				"Green" =>ItemStyleCode.Green.ToSome(),
				"green" =>ItemStyleCode.Green.ToSome(),
				"YELLOW" =>ItemStyleCode.Yellow.ToSome(),
				"Yellow" =>ItemStyleCode.Yellow.ToSome(),
				"yellow" =>ItemStyleCode.Yellow.ToSome(),
				"BLUE" =>ItemStyleCode.Blue.ToSome(),
				"Blue" =>ItemStyleCode.Blue.ToSome(),
				"blue" =>ItemStyleCode.Blue.ToSome(),
				"RED" =>ItemStyleCode.Red.ToSome(),
				"Red" =>ItemStyleCode.Red.ToSome(),
				"red" =>ItemStyleCode.Red.ToSome(),
				"PURPLE" =>ItemStyleCode.Purple.ToSome(),
				"Purple" =>ItemStyleCode.Purple.ToSome(),
				"purple" =>ItemStyleCode.Purple.ToSome(),
				"GRAY" =>ItemStyleCode.Gray.ToSome(),
				"Gray" =>ItemStyleCode.Gray.ToSome(),
				"gray" =>ItemStyleCode.Gray.ToSome(),
				_ =>Actually.No<ItemStyleCode>()
			};
		
	}
}
