using System.IO;

namespace ElbeRix.Connector.Data
{
	/// <summary>
	/// Where converted binary values are written; the trinket made reads them back by name.
	/// </summary>
	public interface IStorageService
	{
		Stream CreateFile(string name);

		BinaryStreamTrinket CreateBinaryStreamTrinket(string name);
	}
}
