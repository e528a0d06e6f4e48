using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    /// <summary>
    /// Keeps a predefined colour converter and a style-code parser.
    /// </summary>
    internal class StyleTemplateToColorCodeConverter
    {
        private readonly IItemStyleToColorConverter _predefinedColorConverter;
        private readonly StyleCodeParser _parser = new StyleCodeParser();

        public StyleTemplateToColorCodeConverter(IItemStyleToColorConverter predefinedColorConverter)
        {
            _predefinedColorConverter = predefinedColorConverter;
        }
    }
}
