/*
 * Carries a question dialog's title, message, button texts and cancel flag inside an Android
 * Bundle so they can travel in a broadcast intent. ToBundle writes each value under its property's
 * name and FromBundle reads the same keys back, so the two must change together.
 */
using Android.OS;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    /// <summary>
    /// A question dialog's texts as a broadcast carries them, in a bundle.
    /// </summary>
    public class BroadcastQuestionMessageDto
    {
        public BroadcastQuestionMessageDto(string title, string message, string positiveText, string negativeText, bool cancelable)
        {
            Title = title;
            Message = message;
            PositiveText = positiveText;
            NegativeText = negativeText;
            Cancelable = cancelable;
        }

        public string Title { get; }
        public string Message { get; }
        public string PositiveText { get; }
        public string NegativeText { get; }
        public bool Cancelable { get; }

        /// <summary>
        /// Keys come from nameof, so renaming a property renames its key on both sides at once.
        /// </summary>
        public Bundle ToBundle()
        {
            var bundle = new Bundle();
            bundle.PutString(nameof(Title), Title);
            bundle.PutString(nameof(Message), Message);
            bundle.PutString(nameof(PositiveText), PositiveText);
            bundle.PutString(nameof(NegativeText), NegativeText);
            bundle.PutBoolean(nameof(Cancelable), Cancelable);
            return bundle;
        }

        /// <summary>
        /// An absent key reads back as null for a string and as false for Cancelable.
        /// </summary>
        public static BroadcastQuestionMessageDto FromBundle(Bundle bundle) =>
            new(bundle.GetString(nameof(Title)), bundle.GetString(nameof(Message)), bundle.GetString(nameof(PositiveText)),
                bundle.GetString(nameof(NegativeText)), bundle.GetBoolean(nameof(Cancelable)));
    }
}
