/*
 * Settable line width and current indent, both starting at zero.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public class WriteState
    {
        public int LineWidth { get; set; }
        public int ActualIndent { get; set; }
    }
}
