/*
 * Backs a two-option selector whose flags mirror each other. Setting either selected property sets
 * the other to the opposite value, reports option one's state to the presenter through
 * OnChangeSelectedState, and raises a change for the opposite property. SelectedOption reads the
 * pair as an Options value. Initialize receives the labels and starting flags from the presenter
 * without raising notifications.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class BinaryOptionViewModel : ControlViewModel, IBinaryView
    {
        private readonly IBinaryPresenter _presenter;
        private bool _optionOneSelected;
        private bool _optionTwoSelected;

        public BinaryOptionViewModel(IBinaryPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public string OptionOne { get; private set; }

        public bool OptionOneSelected
        {
            get
            {
                return _optionOneSelected;
            }
            set
            {
                _optionOneSelected = value;
                // Option two is set to the negation here, so after any setter call exactly one
                // flag is true. In both setters the presenter is told only option one's state.
                _optionTwoSelected = !value;
                _presenter.OnChangeSelectedState.Start(_optionOneSelected);
                RaisePropertyChanged(nameof(OptionTwoSelected));
            }
        }

        public string OptionTwo { get; private set; }

        public bool OptionTwoSelected
        {
            get
            {
                return _optionTwoSelected;
            }
            set
            {
                _optionTwoSelected = value;
                _optionOneSelected = !value;
                _presenter.OnChangeSelectedState.Start(_optionOneSelected);
                RaisePropertyChanged(nameof(OptionOneSelected));
            }
        }

        void IBinaryView.Initialize(string optionOne, bool optionOneSelected, string optionTwo, bool optionTwoSelected)
        {
            OptionOne = optionOne;
            OptionTwo = optionTwo;
            // The fields are written directly, so there is no presenter call and no change
            // notification. Both flags may start false, which SelectedOption reports as None.
            _optionOneSelected = optionOneSelected;
            _optionTwoSelected = optionTwoSelected;
        }

        public Options SelectedOption
        {
            get
            {
                if (!OptionOneSelected && !OptionTwoSelected)
                {
                    return Options.None;
                }
                if (!OptionOneSelected)
                {
                    return Options.OptionTwo;
                }
                return Options.OptionOne;
            }
            set
            {
                // Any value other than OptionOne, including None, selects option two, so assigning
                // None reads back as OptionTwo.
                OptionOneSelected = value == Options.OptionOne;
                RaisePropertyChanged(nameof(SelectedOption));
            }
        }
    }
}
