namespace ElbeRix.Flow.Client.Presenter.Execution
{
    //
    // Summary:
    //     Serves as a base class for a presenter which is the bridge between a single workflow
    //     step and a view.
    public abstract class WorkflowStepPresenter<TView>
    {
        /// <summary>
        /// Until Enrol is called, View stays uninitialized, so work posted to it before enrolment
        /// does not reach a view.
        /// </summary>
        protected WorkflowStepPresenter()
        {
            View = Uninitialized.Of<TView>();
        }

        //
        // Summary:
        //     Allows a view to indicate to the presenter that it's ready to start displaying
        //     data and accepting user interaction. The reason it takes this form (rather than
        //     the presenter taking the view when it's constructed) is so that the presenter
        //     and the view can reference each other through constructors - something that's
        //     otherwise impossible (because the Enrol method resets the _view reference)
        public Unenroller Enrol(TView view)
        {
            // Each enrolment gets its own state, so the Unenroller from an earlier call cannot
            // detach a later view.
            EnrolmentState state = new EnrolmentState();
            // The view counts as live only while this enrolment's state reports it as enrolled.
            View = Initialized.Of(view, () => state.IsEnrolled);
            return new Unenroller(state);
        }

        protected IIndirect<TView> View
        {
            get;
            private set;
        }
    }

}
