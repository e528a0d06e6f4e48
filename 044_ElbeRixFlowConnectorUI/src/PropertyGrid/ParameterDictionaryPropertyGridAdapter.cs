/*
 * Shows each entry of a string dictionary as an editable property-grid row, edited in a code
 * editor that tokenizes template strings against the workflow variables. The adapter holds the
 * dictionary and variable collection, and rows are built from the dictionary's keys. Each row's
 * editor writes its text straight back into the shared dictionary and then raises the adapter's
 * ValueChanged event with the key and new text. Because the dictionary is changed in place, the
 * caller who passed it in sees edits even without handling the event.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.PropertyGrid
{
	public class ParameterDictionaryPropertyGridAdapter : ElbeRix.Controls.PropertyGrid.PropertyGridAdapter
	{
		public class ValueChangedEventArgs : EventArgs
		{
			public string Key { get; set; }
			public string NewValue { get; set; }
		}

		private readonly Dictionary<string, string> dictionary;
		private readonly WorkflowVariableCollection variableSpace;

		public ParameterDictionaryPropertyGridAdapter(Dictionary<string, string> dictionary, WorkflowVariableCollection variableSpace)
		{
			if(dictionary == null)
			{
				throw new ArgumentNullException(nameof(dictionary));
			}
			if(variableSpace == null)
			{
				throw new ArgumentNullException(nameof(variableSpace));
			}

			this.dictionary = dictionary;
			this.variableSpace = variableSpace;
		}

		public override IEnumerable<IPropertyGridItem> AllItems
		{
			get
			{
				// Enumerates lazily, so each read of AllItems builds new Item objects from the
				// keys present at the time of enumeration.
				return dictionary.Keys.Select(k => new Item(this, k, variableSpace));
			}
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged;
		/// <summary>
		/// Called by a row's editor only after it has already stored the new text in the
		/// dictionary.
		/// </summary>
		protected void OnValueChanged(string key, string newValue)
		{
			ValueChanged?.Invoke(this, new ValueChangedEventArgs { Key = key, NewValue = newValue });
		}

		private class Item : ElbeRix.Controls.PropertyGrid.PropertyGridItem
		{
			private readonly string key;
			private readonly ParameterDictionaryPropertyGridAdapter parent;

			/// <summary>
			/// The variableSpace argument is not kept; the editor uses the parent's collection
			/// instead.
			/// </summary>
			public Item(ParameterDictionaryPropertyGridAdapter parent, string key, WorkflowVariableCollection variableSpace)
			{
				this.parent = parent;
				this.key = key;
			}

			public bool ReadOnly
			{
				get { return false; }
			}

			public string Name
			{
				get { return key; }
			}

			public string Category
			{
				get { return ""; }
			}

			public bool ShowName
			{
				get { return true; }
			}

			public Image Image
			{
				get { return ScriptEditorIcons.FlowScriptIcon; }
			}

			public IEnumerable<IPropertyGridItem> Children
			{
				get { yield break; }
			}

			public override Control CreateControl()
			{
				var editor = new CodeEditorControl();
				editor.HasBorder = false;
				// The indexer throws KeyNotFoundException if the key was removed from the
				// dictionary after this row was created.
				editor.Text = parent.dictionary[key];
				editor.Tokenizer = new TemplateStringTokenizer(parent.variableSpace, null, false, null);
				editor.Font = new Font("Courier New", 10);
				// Typing an opening brace adds the closing one, moves the caret one position back
				// so it sits between the two, and then opens autocomplete.
				editor.TextInserted += (_, e) => {
					if(e.Text == "{")
					{
						editor.Insert("}");
						editor.SelectionStart -= 1;
						editor.ShowAutocomplete();
					}
				};
				// Each text change writes the editor's full text into the shared dictionary under
				// this row's key before notifying listeners.
				editor.TextChanged += (a, c) => {
					parent.dictionary[key] = editor.Text;
					parent.OnValueChanged(key, editor.Text);
				};
				return editor;
			}
		}
	}
}
