/*
 * Shows a prompt and a list of rows, and tracks the selected row by index. A "|" in the model text
 * becomes a line break. An optional empty option is inserted as row 0, which shifts every model
 * index up by one. Output shifts back, so the value sent always uses the model's own numbering.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Step.Controls;
    using Connector.Data;
    using MenuSelection = Common.Step.Controls.MenuSelection;

    public class MenuSelectionViewModel : ControlViewModelBase
    {
        private readonly string target;
        private readonly bool allowEmptyOptionSelection;
        private readonly bool hasEmptyOption;
        private int selectedIndex;
        
        public MenuSelectionViewModel(MenuSelection model)
        {
            target = model.Target;

            Prompt = model.Prompt.Replace("|", Environment.NewLine);
            Rows = model.Rows.Select(x => x.Replace("|", Environment.NewLine)).ToList();
            hasEmptyOption = model.HasEmptyOption;
            allowEmptyOptionSelection = model.AllowEmptyOptionSelection;
            selectedIndex = model.SelectedIndex;

            // Example: rows A, B with model index 0 become [empty, A, B] with index 1. A model
            // index of -1 becomes 0, which is the empty row.
            if (hasEmptyOption)
            {
                Rows.Insert(0, model.EmptyOptionText);
                selectedIndex++;
            }
            else if (selectedIndex < 0 && Rows.Count > 0)
            {
                selectedIndex = 0;
            }
        }

        public override bool HasExternalLabel
        {
            get
            {
                return true;
            }
        }

        public override string ExternalLabelText
        {
            get
            {
                return Prompt;
            }
        }

        public string Prompt { get; private set; }

        public List<String> Rows { get; private set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; RaisePropertyChanged(() => SelectedIndex); RaisePropertyChanged(() => IsComplete); }
        }

        public override bool IsComplete
        {
            get
            {
                // When the empty option exists but may not be chosen, index 0 (the empty row)
                // counts as incomplete.
                return hasEmptyOption && !allowEmptyOptionSelection
                    ? SelectedIndex > 0 
                    : SelectedIndex > -1;
            }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            // Choosing an allowed empty option sends -1.
            get { return new KeyValuePair<string, Trinket>(target, new NumericTrinket(SelectedIndex - (hasEmptyOption ? 1 : 0))); }
        }
    }
}
