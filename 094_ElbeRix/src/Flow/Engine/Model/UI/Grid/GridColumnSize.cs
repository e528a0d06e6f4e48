/*
 * Three relative widths a grid column can take: small, medium and large.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridColumnSize
    {
        Small,
        Medium,
		Large
	}
}
