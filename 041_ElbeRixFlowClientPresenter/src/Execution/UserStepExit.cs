using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class UserStepExit
    {
        public UserStepExit([NotNull] string text, bool isDefault, int id, bool alwaysAvailable, IMaybe<ColorCode> customColor)
        {
            Text = text;
            IsDefault = isDefault;
            Id = id;
            IsAlwaysAvailable = alwaysAvailable;
            CustomColor = customColor;
        }

        /// <summary>
        /// What text should be shown on the button for this exit.
        /// </summary>
        [NotNull]
        public string Text { get; }

        /// <summary>
        /// Id identifies the exit that is taken; IsDefault marks the exit that is preferred.
        /// </summary>
        public bool IsDefault { get; }
        public int Id { get; }

        /// <summary>
        /// Is this exit always available? If so, the exits should be available even if the controls are not all valid.
        /// </summary>
        public bool IsAlwaysAvailable { get; }

        /// <summary>
        /// When this is none, the button uses its normal theme colour.
        /// </summary>
        public IMaybe<ColorCode> CustomColor { get; }
    }
}
