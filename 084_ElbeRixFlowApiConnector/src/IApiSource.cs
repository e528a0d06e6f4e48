namespace ElbeRix.Flow.ApiConnector
{
	/// <summary>
	/// What an API connector calls its operations on; IApiSourceExtended (084) adds execution and metadata.
	/// </summary>
	public interface IApiSource
	{
	}
}
