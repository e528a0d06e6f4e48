/*
 * Three horizontal text alignments: Left is 0, Right is 1 and Center is 2.
 */
namespace ElbeRix.Flow.Engine.Model.UI;

public enum TextAlignment
{
	Left,
	Right,
	Center
}
