/*
 * Provides a minimal URI builder that holds a Uri, and a UrlEncode that returns its input
 * unchanged.
 */
namespace System
{
	public class WinCEUriBuilder
	{
		public Uri Uri { get; set; }

		/// <summary>
		/// Query is stored on its own and is not applied to Uri or used by ToString.
		/// </summary>
		public string Query { get; set;}

		public WinCEUriBuilder ()
		{
		}

		public WinCEUriBuilder(string uri)
		{
			Uri = new Uri(uri);
		}

		public WinCEUriBuilder(Uri uri)
		{
			Uri = uri;
		}

		public override string ToString()
		{
			// Throws NullReferenceException when Uri was never set, for example after the
			// parameterless constructor.
			return Uri.ToString();
		}
	}

	public static class WinCEWebUtility
	{
		public static string UrlEncode(string url)
		{
			return url;
		}
	}
}
