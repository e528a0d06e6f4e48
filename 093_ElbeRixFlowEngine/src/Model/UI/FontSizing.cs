/*
 * Three font sizes, Small, Medium and Large, with default values 0, 1 and 2.
 */
namespace ElbeRix.Flow.Engine.Model.UI;

public enum FontSizing
{
	Small,
	Medium,
	Large
}
