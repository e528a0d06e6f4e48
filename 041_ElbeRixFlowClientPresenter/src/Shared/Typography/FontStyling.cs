/*
 * Flag values combine bitwise, e.g. Bold | Underline gives 1 + 4 = 5; None is 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Typography;

[Flags]
public enum FontStyling
{
	None = 0,
	Bold = 1 << 0,
	Italic = 1 << 1,
	Underline = 1 << 2
}
