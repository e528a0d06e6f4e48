/*
 * Receives the dialog broadcast, rebuilds the requested dialog from the intent extras and shows it
 * through the DialogViewer given at construction. A question bundle selects a two-button dialog;
 * otherwise a message with an optional detail is shown.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    /// <summary>
    /// Shows the dialogs that DialogBroadcastSender asks for on the activity that registered it, and
    /// stops the broadcast there. The continuation runs when its key is the one last sent.
    /// </summary>
    public class DialogBroadcastReceiver : BroadcastReceiver
    {
        private readonly DialogViewer _dialogViewer;

        public DialogBroadcastReceiver(DialogViewer dialogViewer)
        {
            _dialogViewer = dialogViewer;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // An intent without the action key yields 0, so it only picks up a held continuation
            // whose key is 0.
            var actionKey = intent.GetIntExtra(DialogActionConst.MessageActionKey, 0);
            var continuation = DialogBroadcastSender.MessageActionHolder
                .Where(h => h.MessageActionKey == actionKey)
                .Bind(h => h.ContinuationAction);
            var question = intent.GetBundleExtra(DialogActionConst.QuestionMessageDtoKey);

            if (question != null)
            {
                var dto = BroadcastQuestionMessageDto.FromBundle(question);
                // Only the positive button starts the continuation; the negative one does nothing.
                _dialogViewer.ShowQuestionDialog(dto.Title, dto.Message, dto.Cancelable, dto.PositiveText, dto.NegativeText,
                    () => continuation.IfSome(c => c.Start()), () => { });
            }
            else
            {
                // A null or empty detail becomes none, so no detail text is added to the message.
                var detail = intent.GetStringExtra(DialogActionConst.DetailDtoKey);
                _dialogViewer.ShowMessageDialog(intent.GetStringExtra(DialogActionConst.MessageDtoKey),
                    string.IsNullOrEmpty(detail) ? Actually.No<string>() : detail.ToSome(), continuation);
            }

            InvokeAbortBroadcast();
        }
    }
}
