/*
 * Hosts a WinForms editor for one database task: the user picks a command kind, writes SQL in a
 * Scintilla control and, for two database types, a run-as user, and the control turns this into a
 * single XML command element. Initialize reads the host settings and any stored XML, then Bind
 * fills the controls; Export and CommandElementContents write the XML back out. ParseCommand turns
 * the editor text into a Command object, which is the source of the output type, variable mappings
 * and validation issues. Edits, key releases and combo changes call OnAcceptableChanged, which
 * reports to the host service only when acceptability or output type changed since the last
 * report. The validate button runs a SQL check whose results drive the warning bar, its next and
 * previous buttons and red indicators in the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Database.Shared.Query;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.UI.Database;
using Elberix.Connector.UI.Database.Properties;
using Elberix.Connector.UI.Database.Validation;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.UI.TaskConfiguration;
using Elberix.Connector.UI.TaskConfiguration.Controls;
using ElbeRix.Controls;
using ScintillaNET;
using StringComparer = System.StringComparer;
using DatabaseType = Elberix.Connector.Database.Shared.DatabaseType;
using System.Globalization;

namespace ElbeRix.Flow.Connector.UI
{
	[TaskEditor("DatabaseConnectorUI", "1.0.0.0")]
    public class DatabaseCommandEditor : UserControl, ITaskEditor<Control>
	{
        private IUIHost uiHost;

		/// <summary>
		/// Variables available to the task, set by Bind; autocomplete, variable mappings and
		/// validation all resolve against it.
		/// </summary>
		private WorkflowVariableCollection variableSpace;
        /// <summary>
        /// Stays null in design mode because the constructor returns before creating it.
        /// </summary>
        private readonly Scintilla scintilla;

        private DatabaseType databaseType;
        private DatabaseLanguage databaseLanguage = DatabaseLanguage.PLSQL;
        /// <summary>
        /// Character that starts a parameter in the SQL text; typing it opens the parameter
        /// autocomplete list, and unknown variables are searched for as this prefix plus the dotted
        /// path.
        /// </summary>
        private char parameterPrefix;

        /// <summary>
        /// Completion entries for parameters: simple variables and flattened record members, plus
        /// the selected iterator table's child columns.
        /// </summary>
        private readonly List<string> paramAutoCompleteList = new List<string>();
        /// <summary>
        /// Completion entries for variables written in braces; unlike the parameter list, it never
        /// includes iterator columns.
        /// </summary>
        private readonly List<string> flowVariableAutoCompleteList = new List<string>();

        /// <summary>
        /// Set in Initialize; OnAcceptableChanged sends state reports through it, so it must be set
        /// before any call that can raise acceptability changes.
        /// </summary>
        private IServiceClient<IUIHostService> uiService;

        private IContainer components;
        private ExtendedComboBox commandTypeComboBox;
        private CheckBox defaultValueCheckbox;
        private TextBox defaultValueTextBox;
        private Label connectorTypeLabel;
        private Panel scintillaPanel;
        private Label iteratorLabel;
        private ComboBox iteratorComboBox;
        private ColoredPanel sqlWarningPanel;
        private Button closeSqlWarningPanelButton;
        private Button showNextSqlWarningButton;
        private Label sqlWarningLabel;
        private Button showPreviousSqlWarningButton;
        private ToolTip toolTip;
        private VariableOrLiteralControl runAsField;
        private Label runAsLabel;
        private Button validateSqlButton;
        private Panel panelTop;
        private Panel panelBottom;
        private Panel panelMiddle;

        #region XML namespace

        /// <summary>
        /// Namespace for both the element names written by CommandElementContents and the code
        /// element that Bind reads, so stored XML round-trips only if both use this same value.
        /// </summary>
        private XNamespace Namespace
        {
            get { return "http://elberix.se/connector/database/1.0"; }
        }

        #endregion

        /// <summary>
        /// Holds the errors from the last validation run; null when no run has been made or the
        /// last run found nothing, and every error-navigation method checks for that.
        /// </summary>
        private DatabaseValidationErrorHandler databaseValidationErrorHandler;

        /// <summary>
        /// Fixed list of the four command kinds; LocalName is the XML element name and the second
        /// value is the text the combo box shows.
        /// </summary>
        private readonly List<CommandType> commandTypeLocalNames = new List<CommandType>
        {
            new CommandType("script", "Script"),
            new CommandType("query", "SQL Query (multiple records)"),
            new CommandType("singleRecordQuery", "SQL Query (single record)"),
            new CommandType("singleValueQuery", "SQL Query (single value)")
        };

        private IDatabaseCommandSqlUtils databaseCommandSqlValidator;

        /// <summary>
        /// Set when the user closes the warning bar; while set, moving the caret no longer
        /// refreshes the bar, until the next validation with errors clears it.
        /// </summary>
        private bool userClosedSqlErrorBar;
        /// <summary>
        /// Last output type and acceptability reported to the host; lastIsAcceptable being null
        /// means no report has been sent yet, so the first call always reports.
        /// </summary>
        private VariableType lastoutputType;
        private bool? lastIsAcceptable;
        private object AcceptableChangedLock = "lock";

        public DatabaseCommandEditor()
        {
            // Builds the designer controls first; the code below reaches into scintillaPanel and
            // commandTypeComboBox, which exist only after this.
            InitializeComponent();
            if (DesignMode)
                return;

            scintilla = new Scintilla();
            scintilla.BeginInit();
            scintilla.BackColor = SystemColors.ControlLight;
            scintilla.ConfigurationManager.CustomLocation = ".";
            // The editor starts disabled and grey; commandTypeComboBox_SelectedIndexChanged
            // enables it and switches to the window colour once a command kind is chosen.
            scintilla.Enabled = false;
            scintilla.Dock = DockStyle.Fill;
            scintilla.TextChanged += scintilla_TextChanged;
            scintilla.KeyUp += scintilla_KeyUp;
            scintilla.KeyPress += Scintilla_KeyPress;
            scintilla.EndInit();

            scintilla.SelectionChanged += scintilla_SelectionChanged;
            scintilla.Margins[0].Type = MarginType.Number;
            scintilla.Margins[0].Width = 23;
            scintilla.AutoComplete.IsCaseSensitive = false;
            scintillaPanel.Controls.Add(scintilla);

            // A second handler on the same event alongside the designer one; both end in
            // OnAcceptableChanged, whose last-state check keeps the host from receiving duplicate
            // reports.
            commandTypeComboBox.SelectedIndexChanged += (d, e) =>
            {
                OnAcceptableChanged();
            };

            scintilla.Focus();
        }


        /// <summary>
        /// Fills every control from a stored command element, or sets defaults when there is none.
        /// The variable space is stored first because selecting a command kind below raises
        /// commandTypeComboBox_SelectedIndexChanged, which rebuilds autocomplete from that field.
        /// Iterator items are added before the stored iterator attribute is matched against them.
        /// </summary>
        public void Bind(XElement commandElementOrNull, WorkflowVariableCollection variableSpace)
        {
            this.variableSpace = variableSpace;

            // Index 0 is the "<None>" entry; IsIteratorSelected and CommandElementContents treat
            // only indexes above 0 as a chosen iterator table.
            iteratorComboBox.Items.Add("<None>");
            iteratorComboBox.SelectedIndex = 0;
            iteratorComboBox.Items.AddRange(
                variableSpace.OfType<TableWorkflowVariable>().Select(v => v.Name).ToArray()
            );

            commandTypeComboBox.Items.Clear();
            // The two types in the first case are offered only the three query kinds, with no
            // script entry; every other type gets all four.
            switch (databaseType)
            {
                case DatabaseType.DB2iSeries:
                case DatabaseType.DB2:
                    foreach (var item in commandTypeLocalNames.Where(t => t.LocalName != "script"))
                        commandTypeComboBox.Items.Add(item);
                    break;
                default:
                    foreach (var item in commandTypeLocalNames)
                        commandTypeComboBox.Items.Add(item);
                    break;
            }

            // The run-as user is shown, saved and resolved only for the two WELTADOR Applications
            // database types.
            if (databaseType == DatabaseType.WELTADORApplications9x || databaseType == DatabaseType.WELTADORApplications10x)
            {
                runAsLabel.Visible = true;
                runAsField.Visible = true;
            }

            if (commandElementOrNull != null)
            {
                var codeElement = commandElementOrNull.Element(Namespace + "code");
                // If the element's name matches none of the four local names, FirstOrDefault gives
                // null and the combo box is left with no selection.
                commandTypeComboBox.SelectedItem = commandTypeLocalNames.FirstOrDefault(t => t.LocalName == commandElementOrNull.Name.LocalName);
                scintilla.Text = codeElement != null ? codeElement.Value : "";

                var defaultValueAttribute = commandElementOrNull.Attribute("defaultValue");
                defaultValueCheckbox.Checked = defaultValueAttribute != null;
                defaultValueTextBox.Text = defaultValueAttribute?.Value;

                var iterAttr = commandElementOrNull.Attribute("iterator");
                // An iterator that names no current table variable is dropped and "<None>" stays
                // selected.
                if (iterAttr != null && iteratorComboBox.Items.Contains(iterAttr.Value))
                    iteratorComboBox.SelectedItem = iterAttr.Value;

                // runAs attribute
                var runAsAttribute = commandElementOrNull.Attribute("runAs");
                var asUserString = runAsAttribute != null ? runAsAttribute.Value : "";

                // A value starting with a brace is a variable reference: "{userID}" binds variable
                // userID, while "{}" trims to empty and binds no variable. Anything else, such as
                // "dbuser", is kept as a literal, and a missing attribute binds the empty literal.
                if (asUserString.StartsWith("{")) 
                {
                    var variableText = asUserString.Trim().Trim('{', '}');
                    var variableUsage = string.IsNullOrWhiteSpace(variableText) ? null : VariableUsage.Simple(variableText);
                    runAsField.BindVariableReference(variableSpace, variableUsage, false);
                }
                else
                {
                    runAsField.BindLiteral(variableSpace, asUserString);
                }
            }

            else
            {
                // With no stored element the run-as field starts as an empty variable reference
                // and the first command kind in the list is selected, which also enables the
                // editor.
                runAsField.BindVariableReference(variableSpace, null, false);
                commandTypeComboBox.SelectedIndex = 0;
            }

            // Rebuilt again here because the iterator and command kind may have been restored
            // after the handler's earlier rebuild.
            RefreshAutoCompleteList(variableSpace);
            OnAcceptableChanged();

            UpdateControlLocations();
        }



        /// <summary>
        /// Yields at most one element, or nothing when no command kind is selected. The element is
        /// named after the command kind and holds the editor text as CDATA in a code child, so SQL
        /// characters need no escaping. defaultValue is written whenever the checkbox is checked,
        /// iterator only for scripts with a table chosen, and runAs only for the two run-as
        /// database types.
        /// </summary>
        public IEnumerable<XElement> CommandElementContents
		{
			get
			{
                if (commandTypeComboBox.SelectedIndex == -1)
				    yield break;

				XNamespace ns = Namespace;
				var element = new XElement(ns + ((CommandType) commandTypeComboBox.SelectedItem).LocalName,new XElement(
							ns + "code", new XCData(scintilla.Text)));
                if (defaultValueCheckbox.Checked)
                    element.Add(new XAttribute("defaultValue", defaultValueTextBox.Text));

                if (iteratorComboBox.SelectedIndex > 0 && ((CommandType)commandTypeComboBox.SelectedItem).LocalName == "script")
                    element.Add(new XAttribute("iterator", iteratorComboBox.SelectedItem.ToString()));


                if (databaseType == DatabaseType.WELTADORApplications9x || databaseType == DatabaseType.WELTADORApplications10x)
                {
                    string runAsUser = null;

                    // A variable reference is written back in braces, the form Bind parses; a null
                    // reference gives "{}", which Bind reads back as no variable.
                    if (runAsField.IsVariableUsage)
                        runAsUser = "{" + runAsField.VariableUsage?.ToString() + "}";
                    else
                        runAsUser = runAsField.Literal;

                    element.Add(new XAttribute("runAs", runAsUser));
                    
                }
                

				yield return element;
            }
		}

        public Control GetUIImplementation()
        {
            return this;
        }

        /// <summary>
        /// Entry point from the host; the service client and UI host must exist before Bind,
        /// because Bind raises acceptability reports and the parsed commands use uiHost.
        /// </summary>
        public void Initialize(InitializeSettings settings)
        {
            uiService = settings.ServiceClient;
            uiHost = new UIHost(uiService);

            XElement commandXml = null;
            if (!string.IsNullOrWhiteSpace(settings.OperationInformation))
                commandXml = XElement.Parse(settings.OperationInformation);

            // A missing DatabaseType setting falls back to the default given here; a value that is
            // not an enum member name makes Enum.Parse throw.
            databaseType = settings.EditorSettings.GetEditSettingValue("DatabaseType", 
                DatabaseType.Oracle,
                s => (DatabaseType) Enum.Parse(typeof(DatabaseType), s));
            databaseLanguage = DatabaseLanguage.GetLanguage(databaseType);
            // Only the first character of the ParameterPrefix setting is used; ':' when the
            // setting is absent.
            parameterPrefix = settings.EditorSettings.GetEditSettingValue("ParameterPrefix", ':', s => s[0]);

            Bind(commandXml, new WorkflowVariableCollection(settings.AvailableVariables));
        }

        /// <summary>
        /// Display names for the database label set in the Load handler; a type without an entry
        /// here makes that lookup throw.
        /// </summary>
        public static readonly Dictionary<DatabaseType, string> DatabaseTypeLiterals =
            new Dictionary<DatabaseType, string>
            {
                { DatabaseType.Oracle9x, "Oracle (10.2 or higher)" },
                { DatabaseType.Oracle, "Oracle (older versions)" },
                { DatabaseType.MSSQLServer, "Microsoft SQL Server" },
                { DatabaseType.DB2iSeries, "IBM DB2 iSeries" },
                { DatabaseType.DB2, "IBM DB2" },
                { DatabaseType.MySQL, "MySQL Server" },
                { DatabaseType.WELTADORApplications9x, "WELTADOR Applications 9" },
                { DatabaseType.WELTADORApplications10x, "WELTADOR Applications 10" }
            };

        #region ITaskEditor Members

        /// <summary>
        /// Converts the current editor output to a string representation.
        /// </summary>
        /// <returns>
        /// The string representation of the editor.
        /// </returns>
        public string Export()
        {
            // Serialises the single command element, or returns an empty string when no command
            // kind is selected.
            return CommandElementContents.FirstOrDefault()?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Gets the output type of the current task editor.
        /// </summary>
        public VariableType OutputType => GetOutputVariable()?.VariableType ?? VariableType.Simple;

        /// <summary>
        /// Gets the output of the current task.
        /// </summary>
        public WorkflowVariable GetOutputVariable()
        {
            // With no command kind selected there is nothing to parse, so an empty simple variable
            // is returned instead of calling ParseCommand.
            if (commandTypeComboBox.SelectedIndex == -1)
                return new SimpleWorkflowVariable();

            Command command = ParseCommand();
            return command.GetOutputVariable();
        }

        /// <summary>
        /// Gets a list of variable mappings.
        /// </summary>
        /// <returns>
        /// A list of variable mappings that are used by the task.
        /// </returns>
        public string[] GetVariableMappings()
        {
            // Each required variable's path is joined with dots, so a path of "order" and "id"
            // becomes "order.id".
            return GetRequiredVariables(variableSpace)
                .Select(s => string.Join(".", s.Path))
                .ToArray();
        }

        /// <summary>Gets the search basis of the current <see cref="ITaskEditor" />.</summary>
        public string[] GetSearchBasis() => new[] {scintilla.Text};

        /// <summary>Returns a list of validation issues, if available.</summary>
        /// <returns>An array of validation issues, or empty in case there are none.</returns>
        public ValidationIssue[] GetValidationIssues()
        {
            return FindErrors(variableSpace).ToArray();
        }

        /// <summary>Gets the UI Kind of the editor (WinForms or Javascript)</summary>
        public UIKind UIKind => UIKind.WinForms;

        /// <summary>
        /// Returns true if the configuration of this task editor can be reversed and used as the initial value for another task.
        /// </summary>
        public bool IsReversible => ((CommandType) commandTypeComboBox.SelectedItem).LocalName != "script";

        /// <summary>
        /// Returns true if the task editor represents a trigger.
        /// </summary>
        public bool IsTrigger => false;

        /// <summary>
        /// Indicates whether the task editor is in an acceptable state (ie. the task is correctly configured).
        /// </summary>
        public bool IsAcceptable => scintilla.TextLength > 0;

        /// <summary>
        /// Computes the current acceptability and output type and sends a state change to the host
        /// only when either differs from the last report. The lock keeps the compare-and-store step
        /// and the report together as one unit. Any exception, including from parsing or the
        /// service call, is written to the console and not rethrown, so the triggering UI event
        /// continues.
        /// </summary>
        protected void OnAcceptableChanged()
        {
            try
            {
                lock(AcceptableChangedLock)
                {
                    var currentOutputType = OutputType;

                    if (lastIsAcceptable.HasValue && (lastIsAcceptable.Value == IsAcceptable && lastoutputType == currentOutputType))
                        return;

                    lastIsAcceptable = IsAcceptable;
                    lastoutputType = currentOutputType;

                    uiService.Call(hostService => 
                        hostService.StateChanged(
                            new StateChangeRequest
                            {
                                HelpContext = "",
                                IsAcceptable = lastIsAcceptable.Value,                               
                                RootOutputType = lastoutputType
                            }));
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds both completion lists from scratch; with a null variable space both end up
        /// empty. The parameter list takes the same top-level variables as the flow list plus, when
        /// a script has an iterator table selected, that table's child variables, so a table "rows"
        /// with a simple child "id" adds "id" only to the parameter list.
        /// </summary>
        private void RefreshAutoCompleteList(WorkflowVariableCollection variableSpace)
        {
            paramAutoCompleteList.Clear();
            flowVariableAutoCompleteList.Clear();

            if (variableSpace == null)
            {
                return;
            }

            var variables = variableSpace.ToList();
            flowVariableAutoCompleteList.AddRange(GetAutoCompleteList(variables));
            // The final order is ordinal, so uppercase names sort before lowercase ones, e.g. "Z"
            // before "a".
            flowVariableAutoCompleteList.Sort(StringComparer.Ordinal);

            if (IsIteratorSelected)
            {
                if (variableSpace.Any(d => d.VariableType == VariableType.Table && d.Name == SelectedIterator))
                {
                    variables.AddRange(variableSpace.FirstOrDefault(d => d.VariableType == VariableType.Table && d.Name == SelectedIterator).AsTable().Children);
                }
            }

            paramAutoCompleteList.AddRange(GetAutoCompleteList(variables));
            paramAutoCompleteList.Sort(StringComparer.Ordinal);
        }

        /// <summary>
        /// Keeps only simple and record variables; tables and other kinds are skipped. Simple
        /// variables give their name, records give their flattened members from GetRecordMembers.
        /// </summary>
        private static IOrderedEnumerable<string> GetAutoCompleteList(IEnumerable<WorkflowVariable> variables)
        {
            return variables.Where(v => v is SimpleWorkflowVariable || v is RecordWorkflowVariable)
                .SelectMany(v =>
                {
                    if (v is SimpleWorkflowVariable simple)
                        return new[] { simple.Name };

                    return GetRecordMembers((RecordWorkflowVariable)v);
                })
                .OrderBy(s => s);
        }

        /// <summary>
        /// Flattens a record into names joined with a double underscore, recursing into nested
        /// records. A record "order" with simple child "id" and nested record "customer" holding
        /// "name" gives "order__id" and "order__customer__name". A nested record with no children
        /// adds nothing, and the record's own name is never listed.
        /// </summary>
        private static IEnumerable<string> GetRecordMembers(RecordWorkflowVariable r)
        {
            var list = new List<string>();
            foreach (var variable in r.Children)
            {
                if (variable is SimpleWorkflowVariable)
                    list.Add(r.Name + "__" + variable.Name);

                if (variable is RecordWorkflowVariable innerRecord && innerRecord.Children.Count > 0)
                {
                    list.AddRange(GetRecordMembers(innerRecord).Select(innerMember => r.Name + "__" + innerMember));
                }
            }

            return list;
        }

        /// <summary>
        /// Maps each database type to the Scintilla lexer name; an unmapped type throws, and that
        /// would surface from the command-kind change handler.
        /// </summary>
        private static string GetLexerLanguage(DatabaseType databaseType)
        {
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.Oracle9x:
                case DatabaseType.WELTADORApplications9x:
                case DatabaseType.WELTADORApplications10x:
                    return "plsql";
                case DatabaseType.MSSQLServer:
                case DatabaseType.MySQL:
                    return "mssql";
                case DatabaseType.DB2:
                case DatabaseType.DB2iSeries:
                    return "sql";
                default:
                    throw new ArgumentException($"Unknown database type '{databaseType}'");
            }
        }

        /// <summary>
        /// Runs whenever the command kind changes, including when Bind restores it. It enables the
        /// editor, allows a default value only for single-value queries, applies the lexer, shows
        /// the iterator controls only for scripts, and refreshes autocomplete because the iterator
        /// columns depend on the kind.
        /// </summary>
        private void commandTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            scintilla.Enabled = true;
            scintilla.BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Window);
            defaultValueCheckbox.Enabled = ((CommandType) commandTypeComboBox.SelectedItem).LocalName == "singleValueQuery";
            scintilla.ConfigurationManager.Language = GetLexerLanguage(databaseType);
            scintilla.Lexing.Colorize();

            iteratorComboBox.Visible = iteratorLabel.Visible = ((CommandType)commandTypeComboBox.SelectedItem).LocalName == "script";
            RefreshAutoCompleteList(variableSpace);
            OnAcceptableChanged();
        }

        /// <summary>
        /// Also wired to EnabledChanged, so disabling the checkbox on a kind change disables the
        /// text box even while the box stays checked.
        /// </summary>
        private void defaultValueCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            defaultValueTextBox.Enabled = defaultValueCheckbox.Checked && defaultValueCheckbox.Enabled;
        }

        private void DatabaseCommandEditor_Load(object sender, EventArgs e)
        {
            connectorTypeLabel.Text = DatabaseTypeLiterals[databaseType];

            // Delays are in milliseconds: the tip appears after one second and stays up to
            // fifteen.
            var toolTip = new ToolTip()
            {
                AutoPopDelay = 15000,
                InitialDelay = 1000,
                ReshowDelay = 400,
                ShowAlways = true,
            };

            var runAsToolTipText 
                = "Run as User:" + Environment.NewLine + Environment.NewLine
                + @"Overrides the ""Run as Flow User"" environment connector setting." + Environment.NewLine + Environment.NewLine
                + "The SQL code in this block will be run as a database user with then name you specify here." + Environment.NewLine + Environment.NewLine
                + @"Select the ""userID"" environment variable to use the user id of the user executing the workflow.";

            toolTip.SetToolTip(runAsLabel, runAsToolTipText);
        }

        /// <summary>
        /// Opens a completion list when the parameter prefix or an opening brace is typed, unless
        /// one is already showing or the matching list is empty. The list height is capped at 20
        /// rows. Parameter entries carry the prefix, e.g. ":order__id", and brace entries are
        /// wrapped, e.g. "{order__id}".
        /// </summary>
        private void Scintilla_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != parameterPrefix && e.KeyChar != '{')
                return;

            if (e.KeyChar == parameterPrefix)
            {
                scintilla.AutoComplete.MaxHeight = Math.Min(20, paramAutoCompleteList.Count);
                if (!scintilla.AutoComplete.IsActive && paramAutoCompleteList != null && paramAutoCompleteList.Count > 0)
                {
                    scintilla.AutoComplete.Show(1,
                        paramAutoCompleteList.Select(v => parameterPrefix + v));
                }
            }
            else
            {
                scintilla.AutoComplete.MaxHeight = Math.Min(20, flowVariableAutoCompleteList.Count);
                // Cleared so no typed character closes the brace list; the setting is never
                // restored, so it also applies to later parameter lists.
                scintilla.AutoComplete.StopCharacters = "";
                if (!scintilla.AutoComplete.IsActive && flowVariableAutoCompleteList != null && flowVariableAutoCompleteList.Count > 0)
                {
                    scintilla.AutoComplete.Show(1, flowVariableAutoCompleteList.Select(v => "{" + v + "}"));
                }
            }
        }

        private void scintilla_KeyUp(object sender, KeyEventArgs e)
        {
            OnAcceptableChanged();
        }

        /// <summary>
        /// Lets the warning bar follow the caret: it shows the error at the new position or the
        /// total count, unless the user closed the bar.
        /// </summary>
        void scintilla_SelectionChanged(object sender, EventArgs e)
        {
            if (!userClosedSqlErrorBar)
            {
                PrintCurrentSqlValidationError(false);
                ToggleNextPrevErrorButtons();
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            scintilla.Focus();
        }

        private void scintilla_TextChanged(object sender, EventArgs e)
        {
            OnAcceptableChanged();
        }

        /// <summary>
        /// Yields the command's required variables first, then, for the two run-as types, the
        /// run-as variable. A run-as literal that is wrapped in braces after trimming, such as "
        /// {userID} ", is also treated as a reference to userID. A variable reference with no
        /// variable adds nothing.
        /// </summary>
        private IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace)
        {
            Command command = ParseCommand();
            foreach (var variable in command.GetRequiredVariables(variableSpace))
                yield return variable;

            if (databaseType == DatabaseType.WELTADORApplications9x || databaseType == DatabaseType.WELTADORApplications10x)
            {
                if (runAsField.IsVariableUsage && runAsField.VariableUsage != null)
                {
                    yield return runAsField.VariableUsage;
                }
                else if (runAsField.IsLiteral)
                {
                    var value = runAsField.Literal;
                    if (value.TrimStart().StartsWith("{") && value.TrimEnd().EndsWith("}"))
                    {
                        var variableName = runAsField.Literal.Trim().Trim('{', '}');
                        yield return VariableUsage.Simple(variableName);
                    }
                }
            }
        }

        /// <summary>
        /// True only for a script with an iterator table chosen; the null-conditional operators let
        /// it run before the combo boxes exist.
        /// </summary>
        private bool IsIteratorSelected => iteratorComboBox?.SelectedIndex > 0 &&
                                           ((CommandType)commandTypeComboBox?.SelectedItem)?.LocalName == "script";

        private string SelectedIterator => iteratorComboBox.SelectedItem as string;

        /// <summary>
        /// Iterator columns feed the parameter list and the script's iterator, so both the
        /// completions and the reported state are refreshed.
        /// </summary>
        private void iteratorComboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            RefreshAutoCompleteList(variableSpace);
            OnAcceptableChanged();
        }

        private void validateSqlButton_Click(object sender, EventArgs e)
        {
            var sqlToValidate = scintilla.Text.ToString(CultureInfo.InvariantCulture);

            if (commandTypeComboBox.SelectedIndex == -1)
                ValidateSql(sqlToValidate, false);

            switch (((CommandType) commandTypeComboBox.SelectedItem).LocalName)
            {
                case "script":
                    if (scintilla.Text.Contains(":out_") || scintilla.Text.Contains("@out_"))
                    {
                        ValidateSql(sqlToValidate, true);
                        break;
                    }
                    ValidateSql(sqlToValidate, false);
                    break;
                case "query":
                    ValidateSql(sqlToValidate, true);
                    break;
                case "singleRecordQuery":
                    ValidateSql(sqlToValidate, true);
                    break;
                case "singleValueQuery":
                    ValidateSql(sqlToValidate, false);
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Resizes the editor panel against the warning bar: when shown, its bottom stops at the
        /// bar's top; when hidden, it extends to where the bar's bottom edge lies.
        /// </summary>
        private void SetErrorPanelVisible(bool visible)
        {
            if (visible)
                scintillaPanel.Height = sqlWarningPanel.Top - scintillaPanel.Top;
            else
                scintillaPanel.Height = sqlWarningPanel.Bottom - scintillaPanel.Top;

            sqlWarningPanel.Visible = visible;

        }

        /// <summary>
        /// Runs a full check and rewrites the editor with the SQL that was checked. With alias
        /// checking, the validator may return SQL with generated aliases; an empty result keeps the
        /// original. Unknown variables are found by searching the text for prefix plus path and are
        /// merged with the validator's errors, sorted by line then column. Setting the text raises
        /// TextChanged and so a state report. Only when errors exist is a new error handler created
        /// and the first error shown and marked.
        /// </summary>
        private void ValidateSql(string sqlToValidate, bool checkAliases)
        {
            databaseValidationErrorHandler = null;
            // A fresh validator is created on each run for the current database type and UI host.
            databaseCommandSqlValidator = new DatabaseCommandSqlValidatorFactory().CreateUtils(databaseType, uiHost);
            sqlWarningPanel.Visible = false;

            var modifiedSql = string.Empty;
            if (checkAliases)
            {
                modifiedSql = databaseCommandSqlValidator.GenerateAliases(sqlToValidate, true);
            }

            var sqlToValidateAgainst = string.IsNullOrWhiteSpace(modifiedSql) ? sqlToValidate : modifiedSql;
            var errorsToPrint = new List<DataBaseCommandSqlValidationError>();

            foreach (var unknownVar in GetRequiredVariables(variableSpace).Where(r => !variableSpace.CanResolve(r)))
            {
                errorsToPrint.AddRange(scintilla.FindReplace.FindAll(new Range(0, scintilla.TextLength, scintilla), $"{parameterPrefix}{string.Join(".", unknownVar.Path)}").Select(m => new DataBaseCommandSqlValidationError(m.StartingLine.Number + 1, m.Start - m.StartingLine.StartPosition + 1, 0, "Unknown variable " + string.Join(".", unknownVar.Path), "", SqlValidationErrorType.SyntaxError)));
            }

            var sqlErrorsUnion = databaseCommandSqlValidator.ValidateSql(sqlToValidateAgainst, checkAliases, true).Union(errorsToPrint).OrderBy(sqlValidationError => sqlValidationError.Line).ThenBy(sqlValidationError => sqlValidationError.Column).ToList();

            // Replaces the user's text with the aliased version when one was produced, so
            // generated aliases stay in the editor.
            scintilla.Text = sqlToValidateAgainst;

            SetErrorPanelVisible(sqlErrorsUnion.Any());
            
            if (!sqlErrorsUnion.Any())
                return;

            // A new run with errors reopens the bar even if the user had closed it.
            userClosedSqlErrorBar = false;

            databaseValidationErrorHandler = new DatabaseValidationErrorHandler(sqlErrorsUnion);
            PrintCurrentSqlValidationError(true);
            MarkErrors(sqlErrorsUnion);
        }

        /// <summary>
        /// Used when the caret is on no error: shows the bar with the error count, e.g. "3
        /// warning(s)", and does nothing when no errors are held.
        /// </summary>
        private void ShowTotalErrors()
        {
            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
                return;

            sqlWarningPanel.Visible = true;
            sqlWarningLabel.Text = string.Format("{0} warning(s)", databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Count);
        }

        private void MarkErrors(IEnumerable<DataBaseCommandSqlValidationError> errors)
        {
            foreach (var e in errors.Where(e => !string.IsNullOrWhiteSpace(e.InvalidColoumnName)))
            {
                var caretPosition = e.Offset;
                if (caretPosition == -1)
                {
                    var actualLine = e.Line - 1;
                    var actualColumn = e.Column - 1;

                    scintilla.GoTo.Line(actualLine);
                    caretPosition = scintilla.Caret.Position + actualColumn;
                }

                var endPosition = caretPosition + e.InvalidColoumnName.Length;
                var range = scintilla.GetRange(caretPosition, endPosition);

                scintilla.Indicators[0].Color = Color.Red;
                range.SetIndicator(0, 1);
            }
        }

        /// <summary>
        /// Looks up the error at the caret, converting the zero-based caret line and column to the
        /// 1-based values the handler uses; shows that error or, if there is none, the total count.
        /// </summary>
        private void PrintCurrentSqlValidationError(bool shouldFocus)
        {
            if (databaseValidationErrorHandler == null) 
                return;

            var char0BasedPositionOnLine = scintilla.GetColumn(scintilla.CurrentPos);
            var char0BasedLine = scintilla.Caret.LineNumber;
            var currentSqlValidationError = databaseValidationErrorHandler.GetCurrentFrom(char0BasedLine + 1, char0BasedPositionOnLine + 1);

            if (currentSqlValidationError != null)
            {
                PrintSqlError(currentSqlValidationError, shouldFocus);
                ToggleNextPrevErrorButtons();
            }
            else 
                ShowTotalErrors();
        }

        /// <summary>
        /// Called only from the previous button, which ToggleNextPrevErrorButtons enables only when
        /// the handler has a previous error; PrintSqlError ignores a null result.
        /// </summary>
        private void PrintPreviousSqlValidationError()
        {
            var char0BasedPositionOnLine = scintilla.GetColumn(scintilla.CurrentPos);
            var char0BasedLine = scintilla.Caret.LineNumber;
            var previousSqlValidationError = databaseValidationErrorHandler.GetPreviousFrom(char0BasedLine + 1, char0BasedPositionOnLine - 1);
            
            PrintSqlError(previousSqlValidationError, true);
            ToggleNextPrevErrorButtons();
        }

        /// <summary>
        /// Moves to the error after the caret, if any, and refreshes the buttons for the new caret
        /// position.
        /// </summary>
        private void PrintNextSqlValidationError(bool shouldFocus)
        {
            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
                return;

            var char0BasedPositionOnLine = scintilla.GetColumn(scintilla.CurrentPos);
            var char0BasedLine = scintilla.Caret.LineNumber;

            if (!databaseValidationErrorHandler.CanGetNextFrom(char0BasedLine + 1, char0BasedPositionOnLine + 1)) 
                return;

            var nextSqlValidationError = databaseValidationErrorHandler.GetNextFrom(char0BasedLine + 1, char0BasedPositionOnLine + 1);
            
            PrintSqlError(nextSqlValidationError, shouldFocus);
            ToggleNextPrevErrorButtons();
        }

        /// <summary>
        /// Both buttons are disabled first, so with no errors held both stay disabled; each is then
        /// enabled only if the handler has an error in that direction from the caret.
        /// </summary>
        private void ToggleNextPrevErrorButtons()
        {
            showNextSqlWarningButton.Enabled = false;
            showPreviousSqlWarningButton.Enabled = false;

            if (databaseValidationErrorHandler == null || databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors == null || !databaseValidationErrorHandler.DataBaseCommandSqlValidationErrors.Any())
                return;

            var char0BasedPositionOnLine = scintilla.GetColumn(scintilla.CurrentPos);
            var char0BasedLine = scintilla.Caret.LineNumber;

            if (databaseValidationErrorHandler.CanGetNextFrom(char0BasedLine + 1, char0BasedPositionOnLine + 1))
                showNextSqlWarningButton.Enabled = true;
            
            if (databaseValidationErrorHandler.CanGetPreviousFrom(char0BasedLine + 1, char0BasedPositionOnLine + 1))
                showPreviousSqlWarningButton.Enabled = true;
        }

        /// <summary>
        /// Shows the message in the bar and, when asked, moves the caret to it; a null error
        /// changes nothing.
        /// </summary>
        private void PrintSqlError(DataBaseCommandSqlValidationError currentSqlValidationError, bool shouldFocus)
        {
            if (currentSqlValidationError == null)
                return;

            sqlWarningPanel.Visible = true;
            sqlWarningLabel.Text = currentSqlValidationError.ErrorMessage;

            if (shouldFocus)
                FocusOnError(currentSqlValidationError);
        }

        private void FocusOnError(DataBaseCommandSqlValidationError currentSqlValidationError)
        {
            var actualLine = currentSqlValidationError.Line - 1;
            var actualColumn = currentSqlValidationError.Column - 1;

            scintilla.GoTo.Line(actualLine);
            var caretPosition = scintilla.Caret.Position + actualColumn;

            scintilla.GoTo.Position(caretPosition);
            scintilla.Focus();
        }

        /// <summary>
        /// Remembers the close so caret moves do not reopen the bar until the next validation with
        /// errors.
        /// </summary>
        private void closeSqlErrorPanelButton_Click(object sender, EventArgs e)
        {
            userClosedSqlErrorBar = true;
            SetErrorPanelVisible(false);
        }

        private void showNextSqlErrorButton_Click(object sender, EventArgs e)
        {
            PrintNextSqlValidationError(true);
        }

        private void showPreviousSqlErrorButton_Click(object sender, EventArgs e)
        {
            PrintPreviousSqlValidationError();
        }

        private void iteratorComboBox_VisibleChanged(object sender, EventArgs e)
        {
            UpdateControlLocations();
        }

        /// <summary>
        /// Shifts the validate button and run-as controls left when the iterator combo is hidden,
        /// so no gap is left; otherwise they sit 5 pixels right of the combo.
        /// </summary>
        private void UpdateControlLocations()
        {
            if (iteratorComboBox.Visible)
            {
                validateSqlButton.Left = iteratorComboBox.Right + 5;
                runAsField.Left = validateSqlButton.Right + 5;
                runAsLabel.Left = validateSqlButton.Right + 5;
            }
            else
            {
                validateSqlButton.Left = iteratorComboBox.Left;
                runAsField.Left = validateSqlButton.Right + 5;
                runAsLabel.Left = validateSqlButton.Right + 5;
            }
        }

        /// <summary>
        /// Needs a selected command kind, since it parses the command. Issues come in a fixed
        /// order: SQL analysis, unresolved variables, invalid script output names, then the
        /// leading-comment rule. Aliases are required for multi-record and single-record queries,
        /// matching the validate button.
        /// </summary>
        public IEnumerable<ValidationIssue> FindErrors(WorkflowVariableCollection variableSpace)
        {
            Command command = ParseCommand();

            // check sql, then missing variables, output variable names and leading comments
            return Enumerable.Concat(
                SqlCodeAnalysis.FindSqlQueryErrors(
                    new SqlCodeAnalysisMeta
                    {
                        Text = command.CommandText,
                        Type = databaseType,
                        RequireAliases = command is MultipleRecordsQuery || command is SingleRecordQuery
                    },
                    uiHost),
                Enumerable.Concat(
                    Enumerable.Concat(FindMissingVariables(variableSpace), FindFaultyOutputVariableNames(command)),
                    ErrorOnCommandBeginningWithCommentAndWELTADOR(command)
                    ));
        }

        /// <summary>
        /// Builds the command object for the selected kind from the current editor text; scripts
        /// also receive the iterator name when one applies, and single-value queries receive the
        /// default value text. A kind outside the four throws.
        /// </summary>
        private Command ParseCommand()
        {
            var commandString = scintilla.Text;

            // parse the command
            switch (((CommandType)commandTypeComboBox.SelectedItem).LocalName)
            {
                case "query":
                    return new MultipleRecordsQuery(commandString, databaseLanguage, uiHost);
                
                case "script":
                    return new Script(commandString, databaseLanguage, uiHost, IsIteratorSelected ? SelectedIterator : null);
                
                case "singleRecordQuery":                    
                    return new SingleRecordQuery(commandString, databaseLanguage, uiHost);
                
                case "singleValueQuery":
                    return new SingleValueQuery(commandString, databaseLanguage, defaultValueTextBox.Text);
            }

            throw new Exception("Invalid command type");
        }

        /// <summary>
        /// Only scripts declare output variables; each name the UI host rejects becomes a warning,
        /// and other command kinds give no issues.
        /// </summary>
        private IEnumerable<ValidationIssue> FindFaultyOutputVariableNames(Command command)
        {
            var script = command as Script;
            if (script != null)
            {
                return script.OutputVariables.Where(v => !uiHost.IsValidVariableName(v, false)).Select(v => new ValidationIssue
                {
                    Message = $"Output variable name '{v}' is not valid.",
                    Severity = Severity.Warning
                });
            }
            return Enumerable.Empty<ValidationIssue>();
        }

        /// <summary>
        /// Variables the variable space cannot resolve become warnings, including a run-as
        /// variable.
        /// </summary>
        private IEnumerable<ValidationIssue> FindMissingVariables(WorkflowVariableCollection variableSpace)
        {
            return GetRequiredVariables(variableSpace)
                .Where(v => !variableSpace.CanResolve(v))
                .Select(v => new ValidationIssue
                {
                    Message = $"Cannot resolve variable {v}",
                    Severity = Severity.Warning
                });
        }

        private IEnumerable<ValidationIssue> ErrorOnCommandBeginningWithCommentAndWELTADOR(Command command)
        {
            if (databaseType != DatabaseType.WELTADORApplications9x && databaseType != DatabaseType.WELTADORApplications10x)
                yield break;

            if (command?.CommandText != null)
            {
                if (command.CommandText.TrimStart().StartsWith("--") || command.CommandText.TrimStart().StartsWith("/*"))
                {
                    yield return new ValidationIssue
                    {
                        Message = $"{(command is Script ? "Script" : "Query")} cannot begin with a comment when using Database Type WELTADOR Applications",
                        Severity = Severity.Warning
                    };
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a top panel with the command kind, iterator, validate button, run-as
        /// and default value controls, a fill panel holding the editor, and a bottom panel with the
        /// database label and the hidden warning bar.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            defaultValueCheckbox = new CheckBox();
            defaultValueTextBox = new TextBox();
            connectorTypeLabel = new Label();
            scintillaPanel = new Panel();
            iteratorLabel = new Label();
            iteratorComboBox = new ComboBox();
            validateSqlButton = new Button();
            toolTip = new ToolTip(components);
            runAsLabel = new Label();
            panelTop = new Panel();
            panelBottom = new Panel();
            panelMiddle = new Panel();
            runAsField = new VariableOrLiteralControl();
            sqlWarningPanel = new ColoredPanel();
            showPreviousSqlWarningButton = new Button();
            closeSqlWarningPanelButton = new Button();
            showNextSqlWarningButton = new Button();
            sqlWarningLabel = new Label();
            commandTypeComboBox = new ExtendedComboBox();
            var label1 = new Label();
            var label2 = new Label();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            panelMiddle.SuspendLayout();
            sqlWarningPanel.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(0, 27);
            label1.Name = "label1";
            label1.Size = new Size(58, 13);
            label1.TabIndex = 0;
            label1.Text = "Database:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(3, 11);
            label2.Name = "label2";
            label2.Size = new Size(103, 13);
            label2.TabIndex = 0;
            label2.Text = "Database Call Type";
            // 
            // defaultValueCheckbox
            // 
            defaultValueCheckbox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            defaultValueCheckbox.AutoSize = true;
            defaultValueCheckbox.Enabled = false;
            defaultValueCheckbox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultValueCheckbox.Location = new Point(735, 7);
            defaultValueCheckbox.Name = "defaultValueCheckbox";
            defaultValueCheckbox.Size = new Size(95, 17);
            defaultValueCheckbox.TabIndex = 4;
            defaultValueCheckbox.Text = "Default Value";
            defaultValueCheckbox.UseVisualStyleBackColor = true;
            defaultValueCheckbox.CheckedChanged += defaultValueCheckbox_CheckedChanged;
            defaultValueCheckbox.EnabledChanged += defaultValueCheckbox_CheckedChanged;
            // 
            // defaultValueTextBox
            // 
            defaultValueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            defaultValueTextBox.Enabled = false;
            defaultValueTextBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultValueTextBox.Location = new Point(735, 30);
            defaultValueTextBox.Name = "defaultValueTextBox";
            defaultValueTextBox.Size = new Size(113, 22);
            defaultValueTextBox.TabIndex = 5;
            // 
            // connectorTypeLabel
            // 
            connectorTypeLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            connectorTypeLabel.BackColor = SystemColors.Control;
            connectorTypeLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            connectorTypeLabel.ForeColor = SystemColors.WindowText;
            connectorTypeLabel.Location = new Point(62, 27);
            connectorTypeLabel.Name = "connectorTypeLabel";
            connectorTypeLabel.Size = new Size(575, 13);
            connectorTypeLabel.TabIndex = 0;
            connectorTypeLabel.Text = "connectorTypeLabel";
            // 
            // scintillaPanel
            // 
            scintillaPanel.Dock = DockStyle.Fill;
            scintillaPanel.Location = new Point(0, 0);
            scintillaPanel.Name = "scintillaPanel";
            scintillaPanel.Size = new Size(865, 439);
            scintillaPanel.TabIndex = 0;
            // 
            // iteratorLabel
            // 
            iteratorLabel.AutoSize = true;
            iteratorLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            iteratorLabel.Location = new Point(171, 11);
            iteratorLabel.Name = "iteratorLabel";
            iteratorLabel.Size = new Size(45, 13);
            iteratorLabel.TabIndex = 0;
            iteratorLabel.Text = "Iterator";
            // 
            // iteratorComboBox
            // 
            iteratorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            iteratorComboBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            iteratorComboBox.FormattingEnabled = true;
            iteratorComboBox.Location = new Point(174, 31);
            iteratorComboBox.Name = "iteratorComboBox";
            iteratorComboBox.Size = new Size(139, 21);
            iteratorComboBox.TabIndex = 2;
            iteratorComboBox.SelectedIndexChanged += iteratorComboBox_SelectedIndexChanged_1;
            iteratorComboBox.VisibleChanged += iteratorComboBox_VisibleChanged;
            // 
            // validateSqlButton
            // 
            validateSqlButton.Font = new Font("Segoe UI", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            validateSqlButton.Image = Resources.wand;
            validateSqlButton.Location = new Point(318, 30);
            validateSqlButton.Margin = new Padding(2);
            validateSqlButton.Name = "validateSqlButton";
            validateSqlButton.Size = new Size(24, 24);
            validateSqlButton.TabIndex = 0;
            validateSqlButton.TabStop = false;
            validateSqlButton.UseVisualStyleBackColor = true;
            validateSqlButton.Click += validateSqlButton_Click;
            // 
            // runAsLabel
            // 
            runAsLabel.AutoSize = true;
            runAsLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            runAsLabel.Location = new Point(395, 11);
            runAsLabel.Name = "runAsLabel";
            runAsLabel.Size = new Size(72, 13);
            runAsLabel.TabIndex = 0;
            runAsLabel.Text = "Run As User:";
            runAsLabel.Visible = false;
            // 
            // panelTop
            // 
            panelTop.Controls.Add(runAsLabel);
            panelTop.Controls.Add(runAsField);
            panelTop.Controls.Add(validateSqlButton);
            panelTop.Controls.Add(iteratorComboBox);
            panelTop.Controls.Add(iteratorLabel);
            panelTop.Controls.Add(label2);
            panelTop.Controls.Add(defaultValueTextBox);
            panelTop.Controls.Add(defaultValueCheckbox);
            panelTop.Controls.Add(commandTypeComboBox);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(865, 65);
            panelTop.TabIndex = 0;
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(label1);
            panelBottom.Controls.Add(sqlWarningPanel);
            panelBottom.Controls.Add(connectorTypeLabel);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 504);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(865, 44);
            panelBottom.TabIndex = 6;
            // 
            // panelMiddle
            // 
            panelMiddle.Controls.Add(scintillaPanel);
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Location = new Point(0, 65);
            panelMiddle.Name = "panelMiddle";
            panelMiddle.Size = new Size(865, 439);
            panelMiddle.TabIndex = 0;
            // 
            // runAsField
            // 
            runAsField.BackColor = Color.White;
            runAsField.BorderStyle = BorderStyle.FixedSingle;
            runAsField.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            runAsField.Location = new Point(398, 31);
            runAsField.Margin = new Padding(4);
            runAsField.Name = "runAsField";
            runAsField.Size = new Size(177, 22);
            runAsField.TabIndex = 3;
            runAsField.Visible = false;
            // 
            // sqlWarningPanel
            // 
            sqlWarningPanel.BackColor = Color.Orange;
            sqlWarningPanel.BorderColor = Color.DarkOrange;
            sqlWarningPanel.Controls.Add(showPreviousSqlWarningButton);
            sqlWarningPanel.Controls.Add(closeSqlWarningPanelButton);
            sqlWarningPanel.Controls.Add(showNextSqlWarningButton);
            sqlWarningPanel.Controls.Add(sqlWarningLabel);
            sqlWarningPanel.Dock = DockStyle.Top;
            sqlWarningPanel.Location = new Point(0, 0);
            sqlWarningPanel.Margin = new Padding(2);
            sqlWarningPanel.Name = "sqlWarningPanel";
            sqlWarningPanel.Size = new Size(865, 24);
            sqlWarningPanel.TabIndex = 0;
            sqlWarningPanel.Visible = false;
            // 
            // showPreviousSqlWarningButton
            // 
            showPreviousSqlWarningButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            showPreviousSqlWarningButton.FlatAppearance.BorderColor = Color.Orange;
            showPreviousSqlWarningButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            showPreviousSqlWarningButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            showPreviousSqlWarningButton.FlatStyle = FlatStyle.Flat;
            showPreviousSqlWarningButton.Font = new Font("Segoe UI", 8.25F);
            showPreviousSqlWarningButton.ForeColor = Color.Orange;
            showPreviousSqlWarningButton.Image = Resources.br_prev;
            showPreviousSqlWarningButton.Location = new Point(787, 1);
            showPreviousSqlWarningButton.Margin = new Padding(2);
            showPreviousSqlWarningButton.Name = "showPreviousSqlWarningButton";
            showPreviousSqlWarningButton.Size = new Size(23, 23);
            showPreviousSqlWarningButton.TabIndex = 7;
            showPreviousSqlWarningButton.TabStop = false;
            showPreviousSqlWarningButton.UseVisualStyleBackColor = true;
            showPreviousSqlWarningButton.Click += showPreviousSqlErrorButton_Click;
            // 
            // closeSqlWarningPanelButton
            // 
            closeSqlWarningPanelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            closeSqlWarningPanelButton.FlatAppearance.BorderColor = Color.Orange;
            closeSqlWarningPanelButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            closeSqlWarningPanelButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            closeSqlWarningPanelButton.FlatStyle = FlatStyle.Flat;
            closeSqlWarningPanelButton.Font = new Font("Segoe UI", 8.25F);
            closeSqlWarningPanelButton.ForeColor = Color.Orange;
            closeSqlWarningPanelButton.Image = Resources.delete;
            closeSqlWarningPanelButton.Location = new Point(839, 1);
            closeSqlWarningPanelButton.Margin = new Padding(2);
            closeSqlWarningPanelButton.Name = "closeSqlWarningPanelButton";
            closeSqlWarningPanelButton.Size = new Size(23, 23);
            closeSqlWarningPanelButton.TabIndex = 9;
            closeSqlWarningPanelButton.TabStop = false;
            closeSqlWarningPanelButton.UseVisualStyleBackColor = true;
            closeSqlWarningPanelButton.Click += closeSqlErrorPanelButton_Click;
            // 
            // showNextSqlWarningButton
            // 
            showNextSqlWarningButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            showNextSqlWarningButton.FlatAppearance.BorderColor = Color.Orange;
            showNextSqlWarningButton.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            showNextSqlWarningButton.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            showNextSqlWarningButton.FlatStyle = FlatStyle.Flat;
            showNextSqlWarningButton.Font = new Font("Segoe UI", 8.25F);
            showNextSqlWarningButton.ForeColor = Color.Orange;
            showNextSqlWarningButton.Image = Resources.br_next;
            showNextSqlWarningButton.Location = new Point(813, 1);
            showNextSqlWarningButton.Margin = new Padding(2);
            showNextSqlWarningButton.Name = "showNextSqlWarningButton";
            showNextSqlWarningButton.Size = new Size(23, 23);
            showNextSqlWarningButton.TabIndex = 8;
            showNextSqlWarningButton.UseVisualStyleBackColor = true;
            showNextSqlWarningButton.Click += showNextSqlErrorButton_Click;
            // 
            // sqlWarningLabel
            // 
            sqlWarningLabel.AutoSize = true;
            sqlWarningLabel.Font = new Font("Segoe UI", 8.25F);
            sqlWarningLabel.Location = new Point(2, 6);
            sqlWarningLabel.Margin = new Padding(2, 0, 2, 0);
            sqlWarningLabel.Name = "sqlWarningLabel";
            sqlWarningLabel.Size = new Size(204, 13);
            sqlWarningLabel.TabIndex = 0;
            sqlWarningLabel.Text = "Error: Invalid syntax, coloumn:3, line :8";
            toolTip.SetToolTip(sqlWarningLabel, "Although there are warnings, the SQL script may still run correctly");
            // 
            // commandTypeComboBox
            // 
            commandTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            commandTypeComboBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            commandTypeComboBox.FormattingEnabled = true;
            commandTypeComboBox.Location = new Point(5, 30);
            commandTypeComboBox.Name = "commandTypeComboBox";
            commandTypeComboBox.Size = new Size(165, 21);
            commandTypeComboBox.SupressIndexChangedEvent = false;
            commandTypeComboBox.TabIndex = 1;
            commandTypeComboBox.SelectedIndexChanged += commandTypeComboBox_SelectedIndexChanged;
            // 
            // DatabaseCommandEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(panelMiddle);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            MinimumSize = new Size(430, 100);
            Name = "DatabaseCommandEditor";
            Size = new Size(865, 548);
            Load += DatabaseCommandEditor_Load;
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            panelBottom.ResumeLayout(false);
            panelBottom.PerformLayout();
            panelMiddle.ResumeLayout(false);
            sqlWarningPanel.ResumeLayout(false);
            sqlWarningPanel.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// One entry of the command-kind combo box: LocalName is the XML element name and ToString
        /// supplies the text the combo box shows.
        /// </summary>
        private class CommandType
        {
            private readonly string displayName;

            public CommandType(string localName, string displayName)
            {
                LocalName = localName;
                this.displayName = displayName;
            }

            public string LocalName { get; private set; }

            public override string ToString()
            {
                return displayName;
            }
        }
    }
}
