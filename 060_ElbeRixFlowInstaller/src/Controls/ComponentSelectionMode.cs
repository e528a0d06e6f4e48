/*
 * Declares three selection modes, New, Add and Update, as enum values.
 */
namespace ElbeRix.Flow.Installer.Controls
{
	public enum ComponentSelectionMode
	{
		New,
		Add,
		Update
	}
}
