/*
 * Messenger message that carries a scanned value together with the identifier of the field it is
 * meant for, tagged with its sender.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class BarcodeMessage : MvxMessage
    {
        public BarcodeMessage(object sender, string value, string fieldId)
            : base(sender)
        {
            Value = value;
            FieldId = fieldId;
        }

        public string Value { get; set; }
        public string FieldId { get; set; }
    }
}
