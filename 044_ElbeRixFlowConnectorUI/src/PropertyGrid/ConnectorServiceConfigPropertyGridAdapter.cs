/*
 * Presents connector configuration entries as property grid rows and writes each edit back into a
 * string dictionary keyed by the entry's Id. The adapter yields one Item per visible key at its
 * own nesting level. Each Item builds a drop-down, a text box, or a nested adapter for
 * sub-sections. Every adapter shares the same key list and dictionary. Each edit raises
 * ValueChanged with the key Id and the new text, so a caller only needs to listen on the root
 * adapter.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Communication.DC.Administration;

#endregion

namespace ElbeRix.Flow.Connector.UI.PropertyGrid
{
    public class ConnectorServiceConfigPropertyGridAdapter : PropertyGridAdapter
    {
        private readonly List<SharedConnectorConfigurationKey> configurationKeys;
        private readonly Dictionary<string, string> dictionary;
        /// <summary>
        /// Null for the root adapter. Otherwise it holds the Id of the SubSection key whose
        /// children this adapter lists.
        /// </summary>
        private readonly Guid? parentIdOrNull;

        public ConnectorServiceConfigPropertyGridAdapter(List<SharedConnectorConfigurationKey> configurationKeys,
                                                         Dictionary<string, string>
                                                             connectorConfigurationConfiguration,
                                                         Guid? parentIdOrNull = null)
        {
            this.configurationKeys = configurationKeys;
            dictionary = connectorConfigurationConfiguration;
            this.parentIdOrNull = parentIdOrNull;
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                // Keys of type "Hidden" are never shown. For example, a key with ParentId X only
                // shows in the adapter created for SubSection X, not at the root.
                foreach (var item in configurationKeys.Where(c => c.Type != "Hidden" && c.ParentId == parentIdOrNull))
                {
                    yield return new Item(this, item);
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;


        /// <summary>
        /// The event carries the key Id and new value. Sub-section adapters forward it upward, so
        /// it reaches the root's listeners.
        /// </summary>
        protected void OnValueChanged(Guid id, string newValue)
        {
            ValueChanged?.Invoke(this, new ValueChangedEventArgs
            {
                Id = id,
                NewValue = newValue
            });
        }

        public class ValueChangedEventArgs : EventArgs
        {
            public Guid Id { get; set; }
            public string NewValue { get; set; }
        }

        private class Item : PropertyGridItem
        {
            private readonly SharedConnectorConfigurationKey key;
            private readonly ConnectorServiceConfigPropertyGridAdapter parent;

            public Item(ConnectorServiceConfigPropertyGridAdapter parent, SharedConnectorConfigurationKey key)
            {
                this.parent = parent;
                this.key = key;
            }

            public override string Name => !string.IsNullOrWhiteSpace(key.DisplayName) ? key.DisplayName : key.Key;
            public override bool ReadOnly => false;

            public override Control CreateControl()
            {
                var valueList = key.Values;
                // A key with a non-empty value list becomes a choice control. The dictionary must
                // already hold an entry for the key's Id string, or the indexer throws
                // KeyNotFoundException.
                if (valueList != null && valueList.Any())
                {
                    var typeCtrl = new TypeControl();

                    typeCtrl.Bind(
                        typeof(Enum),
                        valueList.ToDictionary(kv => (object)kv.Key, kv => kv.Value),
                        (val, script) =>
                        {
                            // The dictionary is updated and events are raised only when the chosen
                            // value differs from the stored one.
                            if (!parent.dictionary[key.Id.ToString()].Equals(val))
                            {
                                parent.dictionary[key.Id.ToString()] = val as string;
                                parent.OnValueChanged(key.Id, val as string);
                                parent.OnPropertyChanged(this, val);
                            }
                        },
                        false);

                    // This preselects the list entry whose Key equals the stored value.
                    typeCtrl.SetValue(valueList.Find(kv => kv.Key == parent.dictionary[key.Id.ToString()]).Key, false);

                    return typeCtrl;
                }

                if (key.Type == "SubSection")
                {
                    // The child adapter reuses the same keys and dictionary, filtered to this
                    // key's children. Its changes are re-raised here, so nested edits bubble up
                    // level by level.
                    ConnectorServiceConfigPropertyGridAdapter subAdapter =
                        new ConnectorServiceConfigPropertyGridAdapter(parent.configurationKeys, parent.dictionary, key.Id);
                    
                    subAdapter.ValueChanged += (sender, args) =>
                    {
                        parent.dictionary[args.Id.ToString()] = args.NewValue;

                        parent.OnValueChanged(args.Id, args.NewValue);
                        parent.OnPropertyChanged(this, args.NewValue);
                    };
                    SubAdapter = subAdapter;
                    // The sub-section row itself shows an empty label. Its editable entries come
                    // through SubAdapter.
                    return new Label();
                }
                // A plain key gets a text box, masked when its type is "Password". Every text
                // change writes to the dictionary and raises both events.
                var control = GetTextBoxContainer(parent.dictionary[key.Id.ToString()], key.Type == "Password");
                control.TextBox.TextChanged += (s, e) =>
                {
                    parent.dictionary[key.Id.ToString()] = control.TextBox.Text;

                    parent.OnValueChanged(key.Id, control.TextBox.Text);
                    parent.OnPropertyChanged(this, control.TextBox.Text);
                };

                return control;
            }

            /// <summary>
            /// Root keys get an empty category, and nested keys get none.
            /// </summary>
            public override string Category => key.ParentId.HasValue ? null : "";

            private TextBoxContainer GetTextBoxContainer(string text, bool pwdMask)
            {
                return new TextBoxContainer
                {
                    TextBox =
                    {
                        Enabled = !ReadOnly,
                        Text = text,
                        Font = new System.Drawing.Font("Segoe UI", 8.25f),
                        UseSystemPasswordChar = pwdMask
                    }
                };
            }
        }
    }
}
