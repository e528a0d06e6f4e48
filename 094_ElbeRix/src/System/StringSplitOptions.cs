/*
 * Declares StringSplitOptions inside System, with options to keep or drop empty entries.
 */
namespace System {
	public enum StringSplitOptions {
		None,
		RemoveEmptyEntries
	}
}
