/*
 * A modal dialog lets the user fill in a FixedConnectorCreationConfig through a reflecting
 * property grid. The constructor builds the controls and creates Config, then SetupGrid wires the
 * grid. The grid's adapter swaps in custom editors for Version, BaseUrl and Encoding. Each editor
 * writes straight back into Config as it changes. OK validates the name, the version and, in one
 * case, the base URL before closing with DialogResult.OK, so callers should read Config only after
 * that result.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	public class CreateFixedConnector : Form
	{
		private IContainer components;

		private Panel panelBottom;

		private Button buttonCancel;

		private Button buttonOK;

		private AmazingPropertyGrid amazingPropertyGrid1;

		/// <summary>
		/// Every grid editor changes this one instance in place, so after OK it holds exactly what
		/// the user entered.
		/// </summary>
		public FixedConnectorCreationConfig Config { get; private set; }

		public CreateFixedConnector()
		{
			InitializeComponent();
			// Must exist before SetupGrid runs, because the adapter reflects over this instance
			// and the editors read their starting values from it.
			Config = new FixedConnectorCreationConfig();
			SetupGrid();
		}

		private void SetupGrid()
		{
			SortedReflectingPropertyGridAdapter sortedReflectingPropertyGridAdapter = new SortedReflectingPropertyGridAdapter(Config, null);
			Type type = Config.GetType();
			// Hidden as a row of its own because its checkbox is placed beside the BaseUrl text
			// box further down.
			sortedReflectingPropertyGridAdapter.IgnoreProperties.Add(type.GetProperty("IncludeBaseUrlInConnectorConfig"));
			// The handler compares the property name and, on a match, sets args.Control to replace
			// the grid's default editor for that row.
			sortedReflectingPropertyGridAdapter.BeforeDisplayProperty += delegate(object sender, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs args)
			{
				if (args.PropertyInfo.Name == "Version")
				{
					TextBoxContainer tb = new TextBoxContainer();
					tb.TextBox.Text = Config.Version;
					tb.TextBox.KeyDown += delegate(object o, KeyEventArgs e)
					{
						// Backspace, Delete, the arrow keys, Home and End always pass; every other
						// key is tested by the rules below.
						if (e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Home && e.KeyCode != Keys.End)
						{
							Console.WriteLine(e.KeyValue);
							// In order: an empty box accepts only a digit; a fourth period is
							// refused once three exist; a period straight after a period, at the
							// end or before the caret, is refused; any other non-digit, non-period
							// key is refused. For example, with "1.0." a period is suppressed
							// because Last() is '.'.
							if (tb.TextBox.Text.Length == 0 && !IsDigitKey(e.KeyValue))
							{
								e.SuppressKeyPress = true;
							}
							else if (tb.TextBox.Text.ToArray().Count((char c) => c == '.') == 3 && IsPeriodKey(e.KeyValue))
							{
								e.SuppressKeyPress = true;
							}
							else if (tb.TextBox.Text.Length > 0 && IsPeriodKey(e.KeyValue) && (tb.TextBox.Text.Last() == '.' || (tb.TextBox.SelectionStart > 0 && tb.TextBox.Text[tb.TextBox.SelectionStart - 1] == '.')))
							{
								e.SuppressKeyPress = true;
							}
							else if (!IsDigitKey(e.KeyValue) && !IsPeriodKey(e.KeyValue))
							{
								e.SuppressKeyPress = true;
							}
						}
					};
					tb.TextBox.TextChanged += delegate
					{
						// Written on every change, so Config.Version can hold an unfinished string
						// such as "1."; buttonOK_Click rejects it.
						Config.Version = tb.TextBox.Text;
					};
					args.Control = tb;
				}
				if (args.PropertyInfo.Name == "BaseUrl")
				{
					// The row puts the URL text box in the remaining space and the checkbox at the
					// right, and both write straight into Config.
					Panel rowPanel = ReusableControls.GetRowPanel();
					TextBoxContainer resourceTextBox = new TextBoxContainer();
					resourceTextBox.TextBox.Text = Config.BaseUrl;
					resourceTextBox.Dock = DockStyle.Fill;
					resourceTextBox.TextBox.TextChanged += delegate
					{
						Config.BaseUrl = resourceTextBox.TextBox.Text;
					};
					CheckBox checkBox = new CheckBox
					{
						Text = "Include in connector config",
						Checked = Config.IncludeBaseUrlInConnectorConfig
					};
					checkBox.CheckedChanged += delegate
					{
						Config.IncludeBaseUrlInConnectorConfig = checkBox.Checked;
					};
					checkBox.Width = 178;
					checkBox.ForeColor = Color.Gray;
					checkBox.Dock = DockStyle.Right;
					rowPanel.Controls.Add(resourceTextBox);
					rowPanel.Controls.Add(checkBox);
					args.Control = rowPanel;
				}
				if (args.PropertyInfo.Name == "Encoding")
				{
					Panel rowPanel2 = ReusableControls.GetRowPanel();
					// Lists each installed encoding once per Name, keyed by Name and shown by
					// DisplayName; the callback turns the chosen name back into an Encoding.
					EnumControl enumControl = new EnumControl(new List<EncodingInfo>(Encoding.GetEncodings()).Distinct((EncodingInfo x) => x.Name).ToDictionary((EncodingInfo x) => (object)x.Name, (EncodingInfo x) => x.DisplayName), delegate(object val, bool scriptValue)
					{
						Config.Encoding = Encoding.GetEncoding(val.ToString());
					});
					// Not silent: the callback runs, so Config.Encoding is set to UTF-8 even
					// if the user never touches the list.
					enumControl.SetValue("utf-8", silent: false);
					enumControl.Dock = DockStyle.Fill;
					rowPanel2.Controls.Add(enumControl);
					args.Control = rowPanel2;
				}
			};
			amazingPropertyGrid1.PropertyGridAdapter = sortedReflectingPropertyGridAdapter;
		}

		/// <summary>
		/// Each failed check shows a message and returns without closing, so the user can correct
		/// the value.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(Config.AssemblyName))
			{
				MessageBox.Show("Invalid assembly name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// Version.TryParse needs two to four dot-separated numbers, so "1.0" passes but "1"
			// fails.
			if (!Version.TryParse(Config.Version, out var _))
			{
				MessageBox.Show("Invalid version", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// The URL is checked only when it is to be built in as a constant rather than placed
			// in the connector config.
			if (!Config.IncludeBaseUrlInConnectorConfig)
			{
				try
				{
					// The Uri constructor throws on null, empty or relative input, and the catch
					// turns that into the error below.
					Uri uri = new Uri(Config.BaseUrl);
					// StartsWith("http") also accepts https; another scheme such as ftp only
					// warns, where OK goes on and Cancel keeps the dialog open.
					if (!uri.Scheme.StartsWith("http") && MessageBox.Show("Base url is not http(s). Probably makes no sense. ", "Not http?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
					{
						return;
					}
				}
				catch
				{
					MessageBox.Show("Invalid base url. If config is not to include the base url, you must provide a valid url as a constant", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			}
			base.DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			panelBottom = new System.Windows.Forms.Panel();
			buttonCancel = new System.Windows.Forms.Button();
			buttonOK = new System.Windows.Forms.Button();
			amazingPropertyGrid1 = new ElbeRix.Controls.PropertyGrid.AmazingPropertyGrid();
			panelBottom.SuspendLayout();
			SuspendLayout();
			panelBottom.Controls.Add(buttonCancel);
			panelBottom.Controls.Add(buttonOK);
			panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelBottom.Location = new System.Drawing.Point(0, 447);
			panelBottom.Name = "panelBottom";
			panelBottom.Size = new System.Drawing.Size(583, 52);
			panelBottom.TabIndex = 9;
			buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			buttonCancel.Location = new System.Drawing.Point(495, 17);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new System.Drawing.Size(76, 23);
			buttonCancel.TabIndex = 7;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
			buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			buttonOK.Location = new System.Drawing.Point(413, 17);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new System.Drawing.Size(76, 23);
			buttonOK.TabIndex = 6;
			buttonOK.Text = "OK";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new System.EventHandler(buttonOK_Click);
			amazingPropertyGrid1.AutoScroll = true;
			amazingPropertyGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			amazingPropertyGrid1.CategoryComparer = null;
			amazingPropertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			amazingPropertyGrid1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			amazingPropertyGrid1.Location = new System.Drawing.Point(0, 0);
			amazingPropertyGrid1.MinLabelWidth = 80;
			amazingPropertyGrid1.Name = "amazingPropertyGrid1";
			amazingPropertyGrid1.PropertyGridAdapter = null;
			amazingPropertyGrid1.Size = new System.Drawing.Size(583, 447);
			amazingPropertyGrid1.TabIndex = 10;
			amazingPropertyGrid1.WrapContents = false;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			ClientSize = new System.Drawing.Size(583, 499);
			Controls.Add(amazingPropertyGrid1);
			Controls.Add(panelBottom);
			Font = new System.Drawing.Font("Segoe UI", 8.25f);
			Name = "CreateFixedConnector";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Create Fixed Connector";
			panelBottom.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// 48–57 are Keys.D0–D9 on the top row and 96–105 are Keys.NumPad0–NumPad9.
		/// </summary>
		internal static bool IsDigitKey(int keyValue)
		{
			return (keyValue >= 48 && keyValue <= 57) || (keyValue >= 96 && keyValue <= 105);
		}

		/// <summary>
		/// 190 is Keys.OemPeriod; the keypad decimal key has another code and so falls to the
		/// reject-all rule.
		/// </summary>
		internal static bool IsPeriodKey(int keyValue)
		{
			return keyValue == 190;
		}
	}
}
