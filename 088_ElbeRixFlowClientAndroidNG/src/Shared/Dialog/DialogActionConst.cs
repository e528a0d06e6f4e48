namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    /// <summary>
    /// The broadcast that asks the activity on top to show a dialog, and the extras it carries.
    /// </summary>
    public static class DialogActionConst
    {
        public const string ShowErrorDialog = "se.elberix.flow.ng.SHOW_ERROR_DIALOG";
        public const string MessageDtoKey = "se.elberix.flow.ng.dialog.MESSAGE";
        public const string DetailDtoKey = "se.elberix.flow.ng.dialog.DETAIL";
        public const string QuestionMessageDtoKey = "se.elberix.flow.ng.dialog.QUESTION";
        public const string MessageActionKey = "se.elberix.flow.ng.dialog.ACTION";
    }
}
