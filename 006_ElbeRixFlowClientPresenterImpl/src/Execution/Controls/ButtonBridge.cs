/*
 * Presents a button item to the step view, taking the default and enabled flags from the item's
 * template and using the injected colour and default text.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ButtonBridge : IUserStepButtonQuerist
    {
        private readonly ButtonItem _item;
        private readonly ColorCode _color;
        private readonly string _defaultText;

        public ButtonBridge(ButtonItem item, ColorCode color, string defaultText)
        {
            _item = item;
            _color = color;
            _defaultText = defaultText;
        }

        public bool IsDefault() => _item.ButtonItemTemplate.IsDefault;

        /// <summary>
        /// Enabled here means only the template's always-enabled flag; nothing else about the
        /// step's state is checked.
        /// </summary>
        public bool IsEnabled() => _item.ButtonItemTemplate.IsAlwaysEnabled;

        /// <summary>
        /// The default text is handed to IfNullOrEmpty for items whose own text is null or empty.
        /// </summary>
        public string Text() => _item.Text.IfNullOrEmpty(_defaultText);

        public ColorCode ThemeColorCodeForButton() => _color;
    }
}
