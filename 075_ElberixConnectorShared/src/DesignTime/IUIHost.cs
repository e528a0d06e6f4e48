namespace Elberix.Connector.Shared.DesignTime
{
	/// <summary>
	/// What a task editor asks the Flow designer hosting it about variable names.
	/// </summary>
	public interface IUIHost
	{
		bool IsValidVariableName(string variableName, bool allowEmpty);

		bool IsReservedKeyword(string keyword);
	}
}
