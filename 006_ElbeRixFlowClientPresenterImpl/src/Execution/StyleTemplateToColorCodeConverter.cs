using ElbeRix.Flow.Client.Presenter;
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

        /// <summary>
        /// A predefined style name ("Green", "RED" ...) gives that style's color; anything else is
        /// read as a color code, and what is neither gives none.
        /// </summary>
        public IMaybe<Values.ColorCode> Get(string style) =>
            _parser.Parse(style).Match(code => _predefinedColorConverter.Convert(code).ToSome(),
                () => style == null ? Actually.No<Values.ColorCode>() : Values.ColorCode.Parse(style));
    }
}
