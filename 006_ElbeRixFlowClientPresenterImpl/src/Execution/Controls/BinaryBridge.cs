/*
 * Exposes a binary option input item's state and texts to the presenter and writes selections back
 * to the item, calling a notification callback after each change.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;
using ElbeRix.Flow.Engine.Runtime.UI;
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class BinaryBridge : IBinaryQuerist, IBinaryMutator
    {
        private readonly BinaryOptionInputItem _item;
        private readonly Action _valueChangedAction;

        public BinaryBridge(BinaryOptionInputItem item, Action valueChangedAction)
        {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public bool IsOptionOne() => _item.IsOptionOne;

        public bool IsOptionTwo() => _item.IsOptionTwo;

        public string OptionOneText() => _item.OptionOneText;

        public string OptionTwoText() => _item.OptionTwoText;

        public bool RefuseOptionOne() => _item.RefuseOptionOne;

        public void SetOptionOneValue(bool selected)
        {
            // The two flags are always set as opposites, so after this call exactly one is true;
            // passing false selects option two.
            _item.IsOptionOne = selected;
            _item.IsOptionTwo = !selected;
            // The callback runs only after both flags are updated, so listeners never see a
            // half-applied selection.
            _valueChangedAction.Invoke();
        }
    }
}
