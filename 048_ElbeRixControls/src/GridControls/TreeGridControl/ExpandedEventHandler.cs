namespace ElbeRix.Controls.GridControls.TreeGridControl
{
	/// <summary>
	/// A delegate signature of a ExpandedEventHandler
	/// </summary>
	///<seealso cref="ElbeRix.Controls.GridControls.TreeGridControl.TreeGridCustom"/>
	/// <param name="sender">The sender of this event</param>
	/// <param name="e">The event args</param>
	public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);
}
