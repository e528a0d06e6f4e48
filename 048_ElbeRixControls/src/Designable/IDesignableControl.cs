/*
 * Lets a control expose its ControlDesign for reading and replacement.
 */
namespace ElbeRix.Controls.Designable
{
    public interface IDesignableControl
    {
        ControlDesign Design { get; set; }
    }
}
