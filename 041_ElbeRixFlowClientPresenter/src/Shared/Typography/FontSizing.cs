/*
 * Named font size categories for headers and static text.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Typography;

public enum FontSizing
{
	HeaderSmall,
	HeaderMedium,
	HeaderLarge,
	StaticTextSmall,
	StaticTextMedium
}
