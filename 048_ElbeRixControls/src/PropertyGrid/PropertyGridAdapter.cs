using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// Adapter for the PropertyGrid.
    /// </summary>
    public abstract class PropertyGridAdapter : IAmazingPropertyGridAdapter
    {
        /// <summary>
        /// Gets all items in the PropertyGrid.
        /// </summary>
        public abstract IEnumerable<IPropertyGridItem> AllItems { get; }

        /// <summary>
        /// Occurs when property is changed.
        /// </summary>
        public event EventHandler<object> PropertyChanged;

        /// <summary>
        /// Occurs when Valid is requested.
        /// </summary>
        public event EventHandler<IsValidValueNeededEventArgs> IsValidValueNeeded;

        /// <summary>
        /// Gets or sets a value indicating whether this item is expanded.
        /// </summary>
        public bool IsExpanded { get; set; }

        private bool canExpand = true;
        /// <summary>
        /// Occurs when [can expand changed].
        /// </summary>
        public event EventHandler<EventArgs> CanExpandChanged;
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance can expand.
        /// </summary>
        public bool CanExpand {
            get => canExpand;
            set
            {
                canExpand = value;
                // The event is raised on every assignment, even when the value does not change.
                CanExpandChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGridAdapter"/> class.
        /// </summary>
        protected PropertyGridAdapter()
        {
            // Every change raised by the adapter, when the sender is an item, triggers validation.
            // The subscriber's verdict is then stored on that item before any handlers added later
            // run.
            PropertyChanged += (s, e) =>
            {
                if (s is IPropertyGridItem)
                {
                    OnIsValidValueNeeded(s as IPropertyGridItem, e);
                }

            };
        }

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="value">The value.</param>
        public void OnPropertyChanged(IPropertyGridItem item, object value)
        {
            // The item is used as the sender, not the adapter. The constructor's validation
            // handler and the grid's handler both rely on this.
            PropertyChanged?.Invoke(item, value);
        }

        /// <summary>
        /// Raises the <see cref="E:IsValidValueNeeded" /> event.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public IsValidValueNeededEventArgs OnIsValidValueNeeded(IPropertyGridItem item, object value)
        {
            IsValidValueNeededEventArgs args = new IsValidValueNeededEventArgs(item, value);
            IsValidValueNeeded?.Invoke(this, args);

            // With no IsValidValueNeeded subscriber, IsValid stays at its default of true, so the
            // item is marked valid.
            item.IsValid = args.IsValid;
            return args;
        }

        /// <summary>
        /// Verifies if all items are valid or not.
        /// </summary>
        public bool IsAllItemsValid => AllItems.All(i => i.IsValid );

        /// <summary>
        /// Event arguments passed in IsValidValueNeeded.
        /// </summary>
        public class IsValidValueNeededEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the property.
            /// </summary>
            public IPropertyGridItem Property { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            public object Value { get; set; }

            /// <summary>
            /// Validates if the value of the current item is valid.
            /// </summary>
            public bool IsValid { get; set; } = true;

            /// <summary>
            /// Gets the message describing an invalid value.
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="IsValidValueNeededEventArgs" /> class.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <param name="value">The value.</param>
            public IsValidValueNeededEventArgs(IPropertyGridItem item, object value)
            {
                Property = item;
                Value = value;
            }
        }
    }
}
