/*
 * Lets the user tick iterator options in a dialog: Initialize lists only the flags the operation
 * offers and ticks the current ones, Default reticks the defaults Initialize stored, and OK folds
 * the ticked items into one flags value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector
{
	/// <summary>
	/// Picks the iterator options of a task among the ones its operation offers; Default restores the operation's
	/// default options. UserProvidedOptions holds the choice after OK.
	/// </summary>
	public class IteratorOptionsEditor : Form
	{
		private readonly CheckedListBox options = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		private IteratorOptions defaults;

		public IteratorOptionsEditor()
		{
			Text = "Iterator options";
			Width = 360;
			Height = 300;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30, FlowDirection = FlowDirection.RightToLeft };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var reset = new Button { Text = "Default" };
			buttons.Controls.AddRange(new Control[] { cancel, ok, reset });
			Controls.Add(options);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			// Builds the result from the ticked items alone, starting at None, so a current flag
			// the operation does not offer is dropped; two ticked items give their bitwise OR.
			ok.Click += (s, e) => UserProvidedOptions = options.CheckedItems.Cast<Option>().Aggregate(IteratorOptions.None, (all, o) => all | o.Value);
			reset.Click += (s, e) => Check(defaults);
		}

		public IteratorOptions UserProvidedOptions { get; private set; }

		public void Initialize(IteratorOptions current, IteratorOptions available, IteratorOptions defaults)
		{
			this.defaults = defaults;
			// Seeded with current so a cancelled dialog still reports the task's existing options.
			UserProvidedOptions = current;
			options.Items.Clear();
			// Distinct keeps one entry per value, since Enum.GetValues lists each name and two
			// names may share a value.
			foreach (IteratorOptions value in Enum.GetValues(typeof(IteratorOptions)).Cast<IteratorOptions>().Distinct())
			{
				if (value != IteratorOptions.None && IteratorUtils.IsFlagSet(available, value))
				{
					options.Items.Add(new Option(value));
				}
			}
			Check(current);
		}

		private void Check(IteratorOptions selected)
		{
			for (var i = 0; i < options.Items.Count; i++)
			{
				options.SetItemChecked(i, IteratorUtils.IsFlagSet(selected, ((Option)options.Items[i]).Value));
			}
		}

		private class Option
		{
			public Option(IteratorOptions value) => Value = value;
			public IteratorOptions Value { get; }
			/// <summary>
			/// The checklist shows this description as the item's text.
			/// </summary>
			public override string ToString() => IteratorUtils.GetIteratorOptionDescription(Value);
		}
	}
}
