/*
 * Shows dialogs by sending an ordered broadcast limited to this app's package, leaving a receiver
 * to display them. A continuation cannot travel in the intent, so it is kept in the static
 * MessageActionHolder together with a random int key, and only that key is sent. Only one holder
 * exists at a time: each new dialog that carries an action replaces the previous one.
 */
using System;
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using Android.App;
using Android.OS;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    
    public class DialogBroadcastSender : IDialogViewer
    {
        /// <summary>
        /// Static, so it is shared by every sender instance; a receiver matches the key from the
        /// intent against the one held here.
        /// </summary>
        internal static IMaybe<MessageActionHolder> MessageActionHolder = Actually.No<MessageActionHolder>();
        private readonly Context _context;

        public DialogBroadcastSender(Context context)
        {
            _context = context;
        }
        
        public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation)
        {
            var messageDtoData = new BroadcastMessageDto(message, detailText);

            var intent = new Intent(DialogActionConst.ShowErrorDialog);
            intent.PutExtra(DialogActionConst.MessageDtoKey, messageDtoData.Message);
            intent.PutExtra(DialogActionConst.DetailDtoKey, messageDtoData.Detail);
            // Restricting the package keeps the broadcast to receivers inside this app.
            intent.SetPackage(_context.PackageName);
            
            // A message without a continuation sends no key and leaves any earlier holder in
            // place.
            continuation.IfSome(__ =>
            {
                var actionKey = Guid.NewGuid().GetHashCode();
                MessageActionHolder = new MessageActionHolder(actionKey, continuation).ToSome();
                intent.PutExtra(DialogActionConst.MessageActionKey, actionKey);
            });
            
            _context.SendOrderedBroadcast(intent, null);
        }

        public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText, Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true)
        {
            var questionMessageDtoData = new BroadcastQuestionMessageDto(title, message, positiveText, negativeText, cancelable);
            var questionMessage = questionMessageDtoData.ToBundle();

            // Uses the same action as the message dialog; the receiver tells them apart by the
            // extras present.
            var intent = new Intent(DialogActionConst.ShowErrorDialog);
            intent.PutExtra(DialogActionConst.QuestionMessageDtoKey, questionMessage);
            intent.SetPackage(_context.PackageName);
            
            var actionKey = Guid.NewGuid().GetHashCode();
            // Only the positive action is kept for the receiver to run.
            MessageActionHolder = new MessageActionHolder(actionKey, Actually.Yes<IStartableCommand>(new ActionStartableCommand(onPositiveAction))).ToSome();
            intent.PutExtra(DialogActionConst.MessageActionKey, actionKey);
            
            _context.SendOrderedBroadcast(intent, null);
        }
    }

    /// <summary>
    /// Pairs the key sent in the intent with the continuation to start when the dialog closes.
    /// </summary>
    internal readonly struct MessageActionHolder
    {
        public MessageActionHolder(int messageActionKey, IMaybe<IStartableCommand> continuationAction)
        {
            MessageActionKey = messageActionKey;
            ContinuationAction = continuationAction;
        }

        public int MessageActionKey { get; }
        public IMaybe<IStartableCommand> ContinuationAction { get; }
    }
}
