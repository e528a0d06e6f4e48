namespace Elberix.Connector.Shared.Misc.Model
{
	/// <summary>
	/// What kind of screen UIData holds.
	/// </summary>
	public enum UIKind
	{
		WinForms = 0,
		Configure
	}

	/// <summary>
	/// The outcome of a credential test or a health check.
	/// </summary>
	public enum TestResultType
	{
		Success = 0,
		Failure,
		Error
	}
}
