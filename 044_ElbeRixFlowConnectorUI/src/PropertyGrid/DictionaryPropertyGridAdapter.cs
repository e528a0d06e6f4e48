/*
 * Shows a caller-owned string-to-string dictionary in a property grid, one row per key, and writes
 * every edit straight back into that same dictionary. For each key the adapter asks its
 * subscribers, through events whose boolean answer starts as false, whether the key is hidden,
 * masked, multi-line, or one of several structured kinds. Item.CreateControl tests these kinds in
 * a fixed order and builds the matching editor, which may be a nested reflecting grid. Every
 * editor follows the same write path: store the new string under a key, raise ValueChanged, then
 * call the base OnPropertyChanged. Two paths also generate connectors through the service factory
 * and then fill in the Binding, Version, GenerateSuccess, RestProject and REST authentication and
 * parameter keys.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using ElbeRix.Controls.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Connector.Rest;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.WebService;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Connector.UI.PropertyGrid
{
	/// <summary>
	/// Grid adapter over a string dictionary, with its editing rules supplied by event subscribers.
	/// The constructor keeps a reference to the caller's dictionary rather than a copy, so the
	/// caller sees every edit in its own instance.
	/// </summary>
	public class DictionaryPropertyGridAdapter : PropertyGridAdapter
	{
		/// <summary>
		/// Shared by every Item. Besides each row's own key, editors also write fixed keys here,
		/// such as "GenerateSuccess", "Binding", "Version", "RestProject" and the Mex credential
		/// keys.
		/// </summary>
		private readonly Dictionary<string, string> dictionary;
		/// <summary>
		/// Optional lookup from a key to its allowed (value, text) pairs. When it returns a
		/// non-empty sequence, that key gets a choice control instead of the default text box. It
		/// is null when the two-argument constructor is used.
		/// </summary>
		private readonly Func<string, IEnumerable<KeyValuePair<string, string>>> validValues;
		/// <summary>
		/// Optional map from key to the label shown in the grid. It may stay null, in which case
		/// every row shows its raw key.
		/// </summary>
		public Dictionary<string, string> DisplayNames;
		/// <summary>
		/// The constructor does not check this for null. It is only dereferenced when a WCF or REST
		/// connector is generated, so a null factory fails only at that point.
		/// </summary>
		private readonly IApiConnectorServiceFactory serviceFactory;

		/// <summary>
		/// Each of these boolean events receives an args object holding the key and a Value2 that
		/// starts as false; a handler opts the key in by setting Value2 to true. Because several
		/// handlers share one args object, the last handler to assign Value2 decides.
		/// </summary>
		public event EventHandler<EventArgsT<string, bool>> UsePasswordChar;
		public event EventHandler<EventArgsT<string, bool>> IsHidden;
		/// <summary>
		/// The handler supplies the connector name by setting Value. Both generation paths stop
		/// with an error box when the result is null or whitespace.
		/// </summary>
		public event EventHandler<EventArgsT<string>> RequestConnectorName;
		public event EventHandler<EventArgsT<string, bool>> IsWcfClientCredentials;
		public event EventHandler<EventArgsT<string, bool>> IsWcfGeneration;
		public event EventHandler<EventArgsT<string, bool>> IsMultiLineTextBox;
		public event EventHandler<EventArgsT<string, bool>> IsRestProject;
		public event EventHandler<EventArgsT<string, bool>> IsSubSection;

		/// <summary>
		/// Convenience constructor with no valid-value lookup, so no key ever gets the choice
		/// control.
		/// </summary>
		public DictionaryPropertyGridAdapter(Dictionary<string, string> dictionary, IApiConnectorServiceFactory serviceFactory) : this(dictionary, null, serviceFactory)
		{
		}

		public DictionaryPropertyGridAdapter(Dictionary<string, string> dictionary, Func<string, IEnumerable<KeyValuePair<string, string>>> validValues, IApiConnectorServiceFactory serviceFactory)
		{
			// The dictionary is the only argument that is validated; validValues may legitimately
			// be null.
			if (dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}
			this.dictionary = dictionary;
			this.validValues = validValues;
			this.serviceFactory = serviceFactory;
		}

		/// <summary>
		/// Lazy query: every enumeration re-asks IsHidden for each key and builds fresh Item
		/// objects. Any model an Item caches, such as the WCF generation settings, therefore lasts
		/// only as long as that Item instance. Keys added to the dictionary later show up on the
		/// next enumeration.
		/// </summary>
		public override IEnumerable<IPropertyGridItem> AllItems => from k in dictionary.Keys
			where !OnIsHidden(k)
			select new Item(this, k);

		/// <summary>
		/// Raised once per stored write, with the key that was written and its new string. A single
		/// user action can raise it several times, for example for both GenerateSuccess and the
		/// WSDL key.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		/// <summary>
		/// When there are no subscribers this does nothing; the dictionary write that came before
		/// it still takes effect.
		/// </summary>
		protected void OnValueChanged(string key, string newValue)
		{
			ValueChanged?.Invoke(this, new ValueChangedEventArgs
			{
				Key = key,
				NewValue = newValue
			});
		}

		/// <summary>
		/// Asks whether the key's text box should mask its input. The default text box and the WSDL
		/// box pass this answer on as UseSystemPasswordChar.
		/// </summary>
		protected bool OnUsePasswordChar(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			UsePasswordChar?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// AllItems uses this to leave a key out of the grid. A hidden key still stays in the
		/// dictionary and can still be written by other rows, such as GenerateSuccess.
		/// </summary>
		protected bool OnIsHidden(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsHidden?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// Returns "" when no one subscribes, unless a handler sets Value. Callers treat blank as
		/// "no name" and refuse to generate.
		/// </summary>
		protected string OnRequestConnectorName()
		{
			EventArgsT<string> args = new EventArgsT<string>("");
			RequestConnectorName?.Invoke(this, args);
			return args.Value;
		}

		/// <summary>
		/// A true answer turns the key into the WCF generation row: the key's value is the WSDL
		/// address, and the row offers a generate button.
		/// </summary>
		protected bool OnIsWcfGeneration(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsWcfGeneration?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// A true answer makes the key's value be parsed as WCF client-credential XML and edited
		/// through a nested grid.
		/// </summary>
		protected bool OnIsWcfClientCredentials(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsWcfClientCredentials?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// A true answer makes the key's value be parsed as a configuration subsection for that key
		/// and edited property by property.
		/// </summary>
		protected bool OnIsSubSection(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsSubSection?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// A true answer gives the key a "(multiline)" label and a button that opens a dialog
		/// editor.
		/// </summary>
		protected bool OnIsMultiLineTextBox(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsMultiLineTextBox?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// A true answer gives the key an EDIT button that opens the REST operations designer.
		/// </summary>
		protected bool OnIsRestProject(string key)
		{
			EventArgsT<string, bool> args = new EventArgsT<string, bool>(key, false);
			IsRestProject?.Invoke(this, args);
			return args.Value2;
		}

		/// <summary>
		/// Payload of ValueChanged. It carries only the string that was written, not the previous
		/// value.
		/// </summary>
		public class ValueChangedEventArgs : EventArgs
		{
			public string Key
			{
				get;
				set;
			}

			public string NewValue
			{
				get;
				set;
			}
		}

		/// <summary>
		/// One grid row bound to a single dictionary key. It picks its editor when the grid asks
		/// for a control and keeps the structured model that the editor is working on.
		/// </summary>
		private class Item : PropertyGridItem
		{
			private readonly string key;
			private readonly DictionaryPropertyGridAdapter parent;
			/// <summary>
			/// Rebuilt from the key's XML on every CreateControl call in the credentials branch.
			/// The credential sub-adapters and CredentialsUpdated read this current instance.
			/// </summary>
			private WcfClientCredentialsWrapped wcfCredentials;
			/// <summary>
			/// Created lazily once per Item, so HttpCredentials that were filled in keep their
			/// values between CreateControl calls on the same Item.
			/// </summary>
			private WcfGeneration wcfGeneration;
			private RestGeneration restGeneration;
			/// <summary>
			/// Reparsed from the key's XML each time the subsection branch runs. SubSectionUpdated
			/// serializes this same instance.
			/// </summary>
			private ConnectorConfigurationSubSection subSection;

			public Item(DictionaryPropertyGridAdapter parent, string key)
			{
				this.parent = parent;
				this.key = key;
			}

			/// <summary>
			/// Always editable, so GetTextBoxContainer always produces enabled text boxes.
			/// </summary>
			public override bool ReadOnly => false;

			/// <summary>
			/// Example: with DisplayNames {"Url": "Service URL"}, key "Url" shows "Service URL",
			/// while key "Timeout" shows "Timeout". When DisplayNames is null, every row shows its
			/// key.
			/// </summary>
			public override string Name => (parent.DisplayNames?.ContainsKey(key) ?? false) ? parent.DisplayNames[key] : key;


			/// <summary>
			/// Every row goes into the same unnamed category.
			/// </summary>
			public override string Category => "";

            /// <summary>
            /// The first matching case wins, in this order: non-empty valid values, WCF generation,
            /// WCF client credentials, subsection, multi-line, REST project, and otherwise a plain
            /// text box. Structured cases assign SubAdapter and return an empty Label, so the
            /// nested grid does the editing.
            /// </summary>
            public override Control CreateControl()
            {
                // Materialized into a list once, so that Any and Find below do not call the lookup
                // again.
                var kvPairValues = this.parent.validValues?.Invoke(key)?.ToList();
                if (kvPairValues != null && kvPairValues.Any())
                {
                    var typeControl = new TypeControl();
                    // Each allowed value, boxed as object, maps to its display text. Duplicate
                    // values in the lookup's result make ToDictionary throw.
                    typeControl.Bind(typeof(Enum), kvPairValues.ToDictionary(kv => (object)kv.Key, kv => kv.Value),
                        (val, script) =>
                        {
                            // Writes and notifies only when the choice really changes, so picking
                            // the current value again raises nothing. A selection that is not a
                            // string is stored as null through the "as" cast.
                            if (!this.parent.dictionary[key].Equals(val))
                            {
                                this.parent.dictionary[key] = val as string;
                                this.parent.OnValueChanged(key, val as string);
                                this.parent.OnPropertyChanged(this, val);
                            }
                        }, false);
                    // Pre-selects the entry whose value equals the one currently stored. The false
                    // argument is passed through to SetValue, as it is in Bind above.
                    typeControl.SetValue(kvPairValues.Find(kv => kv.Key == this.parent.dictionary[key]).Key, false);
                    return typeControl;
                }
                if (parent.OnIsWcfGeneration(key))
                {
                    // Reuses the model from an earlier call on this Item, so credentials entered
                    // before the grid was rebuilt are kept.
                    wcfGeneration ??= new WcfGeneration();

                    var pga = new ReflectingPropertyGridAdapter(wcfGeneration);

                    // Replaces the controls for three properties of the generation model: WSDL,
                    // HttpCredentials and GenerateConnector. Any other property keeps the
                    // reflecting grid's default editor.
                    pga.BeforeDisplayProperty += (s, e) =>
                                                {
                                                    if (e.PropertyInfo.Name == "WSDL")
                                                    {
                                                        // The WSDL text lives in the dictionary under this
                                                        // row's key, not in wcfGeneration.WSDL, so the box
                                                        // opens with the stored value.
                                                        var textBoxControl = GetTextBoxContainer(parent.dictionary[key],
                                                            parent.OnUsePasswordChar(key));

                                                        textBoxControl.TextBox.TextChanged += (s2, e2) =>
                                                        {
                                                            // Any change to the WSDL text first marks the
                                                            // generated connector as stale ("false"). Only a
                                                            // later successful generation sets GenerateSuccess
                                                            // back to "true".
                                                            parent.dictionary["GenerateSuccess"] = "false";
                                                            parent.OnValueChanged("GenerateSuccess",
                                                                "false");
                                                            parent.dictionary[key] = textBoxControl.TextBox.Text;
                                                            parent.OnValueChanged(key, textBoxControl.TextBox.Text);
                                                            parent.OnPropertyChanged(this, textBoxControl.TextBox.Text);
                                                        };

                                                        e.Control = textBoxControl;
                                                    }

                                                    if (e.PropertyInfo.Name == "HttpCredentials")
                                                    {
                                                        // Filled only on first display, from the stored Mex
                                                        // keys; a key that is missing becomes null. After
                                                        // that the model is the source, and the sub-adapter
                                                        // copies edits back into the dictionary.
                                                        if (wcfGeneration.HttpCredentials == null)
                                                        {
                                                            wcfGeneration.HttpCredentials = new HttpCredentialsWrapped()
                                                            {
                                                                UserName = parent.dictionary.ContainsKey("MexHttpCredentialUser")
                                                                    ? parent.dictionary["MexHttpCredentialUser"]
                                                                    : null,
                                                                Password = parent.dictionary.ContainsKey("MexHttpCredentialPassword")
                                                                    ? parent.dictionary["MexHttpCredentialPassword"]
                                                                    : null,
                                                                Domain = parent.dictionary.ContainsKey("MexHttpCredentialDomain")
                                                                    ? parent.dictionary["MexHttpCredentialDomain"]
                                                                    : null
                                                            };
                                                        }

                                                        {
                                                            e.SubAdapter = GetMexHttpCredentialsAdapter();
                                                        }
                                                    }

                                                    if (e.PropertyInfo.Name == "GenerateConnector")
                                                    {
                                                        // Generation button. On click it validates the
                                                        // inputs, calls the compiler service, and on success
                                                        // writes Binding, Version and GenerateSuccess.
                                                        var bttn = new Button
                                                        {
                                                            Text = "Create/update"
                                                        };

                                                        bttn.Click += (sender, args) =>
                                                                        {
                                                                            OperationProgressInfoForm progressForm;

                                                                            // Read at click time, so the latest typed WSDL text
                                                                            // is used.
                                                                            var wsdlUri = parent.dictionary[key];
                                                                            // Rejects a blank value or any string that
                                                                            // Uri.IsWellFormedUriString refuses, for either a
                                                                            // relative or an absolute URI, before anything is
                                                                            // sent.
                                                                            if (string.IsNullOrWhiteSpace(wsdlUri) || !Uri.IsWellFormedUriString(wsdlUri, UriKind.RelativeOrAbsolute))
                                                                            {
                                                                                MessageBox.Show("Invalid URI to WSDL",
                                                                                    "Error", MessageBoxButtons.OK,
                                                                                    MessageBoxIcon.Error);
                                                                                return;
                                                                            }

                                                                            // The connector name comes from the host through the
                                                                            // RequestConnectorName event, not from this
                                                                            // dictionary.
                                                                            var connectorName = this.parent.OnRequestConnectorName();

                                                                            if (string.IsNullOrWhiteSpace(connectorName))
                                                                            {
                                                                                MessageBox.Show("Name of Connector missing", "Error", MessageBoxButtons.OK,
                                                                                                    MessageBoxIcon.Error);
                                                                                return;
                                                                            }

                                                                            // Any exception that reaches this catch is shown as
                                                                            // a "Failed to create Connector" box that includes
                                                                            // the exception message.
                                                                            try
                                                                            {
                                                                                progressForm =
                                                                                    new OperationProgressInfoForm
                                                                                    {
                                                                                        Icon = Form.ActiveForm?.Icon
                                                                                    };
                                                                                // Work executed by the progress form. Inside it, the
                                                                                // dictionary writes and the replace-confirmation box
                                                                                // are all routed through progressForm.Invoke.
                                                                                progressForm.Run(() =>
                                                                                {
                                                                                    progressForm
                                                                                        .AutoIncreaseProgress(80, 100, 1);
                                                                                    progressForm.AddLog(
                                                                                        OperationProgressSourceLevels
                                                                                            .Internal,
                                                                                        "Generating connector");
                                                                                    // The stored Mex password is passed through
                                                                                    // Crypto.DecryptStringAESOrNull with the web-service
                                                                                    // shared secret before it goes into the request. The
                                                                                    // user name and domain are sent exactly as stored.
                                                                                    // ConnectorTypeName is the string form of a new
                                                                                    // WebServiceConnector.
                                                                                    var request =
                                                                                        new WebServiceConnectorGeneratorRequest
                                                                                        {
                                                                                            ConnectorName = connectorName,
                                                                                            WsdlOptions = new WsdlOptions
                                                                                            {
                                                                                                WsdlUri = wsdlUri,
                                                                                                MexHttpCredentialUser = parent.dictionary.ContainsKey("MexHttpCredentialUser") 
                                                                                                    ? parent.dictionary["MexHttpCredentialUser"] 
                                                                                                    : null,
                                                                                                MexHttpCredentialPassword = parent.dictionary.ContainsKey("MexHttpCredentialPassword") 
                                                                                                    ? Crypto.DecryptStringAESOrNull(
                                                                                                            parent.dictionary["MexHttpCredentialPassword"],
                                                                                                            Crypto.GetSharedSecret(Crypto.SharedSecret.WebService)) 
                                                                                                    : null,
                                                                                                MexHttpCredentialDomain = parent.dictionary.ContainsKey("MexHttpCredentialDomain") 
                                                                                                    ? parent.dictionary["MexHttpCredentialDomain"] 
                                                                                                    : null
                                                                                            },
                                                                                            ConnectorTypeName =
                                                                                                new WebServiceConnector()
                                                                                                    .ToString()
                                                                                        };

                                                                                    var compilerService =
                                                                                        parent.serviceFactory.GetCompilerService();
                                                                                    // A "Binding" key is required because success
                                                                                    // overwrites it and it is read by indexer below.
                                                                                    // Without it the work stops with
                                                                                    // ProgrammerSanityException before the service is
                                                                                    // called.
                                                                                    if (!parent.dictionary.ContainsKey("Binding"))
                                                                                    {
                                                                                        throw new
                                                                                            ProgrammerSanityException(
                                                                                                "WebService connector not configured as expected");
                                                                                    }

                                                                                    // The remote call that generates and installs the
                                                                                    // connector. The response carries the compilation
                                                                                    // results, a separate error list, and the assembly's
                                                                                    // configuration and version.
                                                                                    var response = compilerService.Call(
                                                                                        service => service
                                                                                            .GenerateAndInstallWebServiceConnector(
                                                                                                request));

                                                                                    // Every compile error is logged and the operation is
                                                                                    // marked failed. Logging continues, so warnings and
                                                                                    // service errors still appear.
                                                                                    if (response.CompiledAssembly.CompilationResults.Errors.Any())
                                                                                    {
                                                                                        foreach (CompilerError compilerError in response.CompiledAssembly.CompilationResults.Errors)
                                                                                        {
                                                                                            progressForm.AddLog(
                                                                                                OperationProgressSourceLevels
                                                                                                    .Error,
                                                                                                compilerError.ErrorText);

                                                                                        }
                                                                                        progressForm
                                                                                                    .HasOperationFailed =
                                                                                                    true;
                                                                                    }

                                                                                    // Warnings are logged at warning level and never
                                                                                    // mark the operation as failed.
                                                                                    foreach (CompilerError compilerWarning in response.CompiledAssembly.CompilationResults.Warnings)
                                                                                    {
                                                                                        progressForm.AddLog(
                                                                                            OperationProgressSourceLevels
                                                                                                .Warning, compilerWarning.ErrorText);

                                                                                    }

                                                                                    // Service-side errors, reported apart from compiler
                                                                                    // errors, also mark the operation as failed.
                                                                                    if (response.Errors.Any())
                                                                                    {
                                                                                        foreach (string errorText in response.Errors)
                                                                                        {
                                                                                            progressForm.AddLog(
                                                                                                OperationProgressSourceLevels
                                                                                                    .Error, errorText);

                                                                                        }
                                                                                        progressForm
                                                                                                    .HasOperationFailed =
                                                                                                    true;
                                                                                    }

                                                                                    // The success steps run only when neither error list
                                                                                    // had any entries.
                                                                                    if (!progressForm
                                                                                                .HasOperationFailed)
                                                                                    {

                                                                                        progressForm
                                                                                            .IncreaseProgressToMax();

                                                                                        progressForm.AddLog(
                                                                                            OperationProgressSourceLevels
                                                                                                .Internal,
                                                                                            Texts.Terms
                                                                                                .Connector_successfully_generated_and_is_ready_to_be_used +
                                                                                            ".");
                                                                                        progressForm.AddLog(
                                                                                            OperationProgressSourceLevels
                                                                                                .Internal,
                                                                                            Texts.Terms
                                                                                                .Do_not_forget_to_save_connector_configuration +
                                                                                            ".");

                                                                                        // The default is Yes, so an empty or whitespace
                                                                                        // Binding is replaced without asking.
                                                                                        DialogResult dialogResult = DialogResult.Yes;
                                                                                        
                                                                                        if (!string.IsNullOrWhiteSpace(parent.dictionary["Binding"]))
                                                                                        {
                                                                                            // The question is shown through the progress form's
                                                                                            // Invoke, owned by whatever form is currently
                                                                                            // active.
                                                                                            progressForm.Invoke(new MethodInvoker(() =>
                                                                                            {
                                                                                                dialogResult = MessageBox.Show(Form.ActiveForm,
                                                                                                    "There is already a runtime configuration for this connector." +
                                                                                                    " Do you want to replace the existing configuration?",
                                                                                                    "Replace configuration?", MessageBoxButtons.YesNo,
                                                                                                    MessageBoxIcon.Question);
                                                                                            }));
                                                                                        }
                                                                                        // Answering No keeps the existing binding, but the
                                                                                        // Version and GenerateSuccess update below still
                                                                                        // happens.
                                                                                        if (dialogResult == DialogResult.Yes)
                                                                                        {
                                                                                            // The generated assembly configuration becomes the
                                                                                            // new Binding value.
                                                                                            var configContent = response
                                                                                                .CompiledAssembly
                                                                                                .AssemblyConfiguration;
                                                                                            progressForm.Invoke(new MethodInvoker(() =>
                                                                                            {
                                                                                                parent.dictionary["Binding"]
                                                                                                    = configContent;
                                                                                                parent.OnValueChanged(
                                                                                                    "Binding",
                                                                                                    configContent);
                                                                                                parent.OnPropertyChanged(
                                                                                                    this,
                                                                                                    "");
                                                                                            }));
                                                                                        }
                                                                                        // The version string comes from the generated
                                                                                        // assembly, and GenerateSuccess is set to "true". A
                                                                                        // final PropertyChanged with an empty value tells
                                                                                        // the grid to refresh.
                                                                                        progressForm.Invoke(new MethodInvoker(() =>
                                                                                        {
                                                                                            parent.dictionary["Version"]
                                                                                                = response.CompiledAssembly
                                                                                                    .AssemblyVersion
                                                                                                    .ToString();
                                                                                            parent.OnValueChanged(
                                                                                                "Version",
                                                                                                response.CompiledAssembly
                                                                                                    .AssemblyVersion
                                                                                                    .ToString());
                                                                                            parent.dictionary[
                                                                                                    "GenerateSuccess"]
                                                                                                    = "true";
                                                                                            parent.OnValueChanged(
                                                                                                "GenerateSuccess",
                                                                                                "true");
                                                                                            parent
                                                                                                .OnPropertyChanged(
                                                                                                    this, "");
                                                                                        }));
                                                                                    }
                                                                                    return null;
                                                                                }, null,
                                                                                    (exception) => true, true);
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                // The message suggests an unreachable WSDL as the
                                                                                // likely cause and appends the exception text.
                                                                                MessageBox.Show(
                                                                                    "Failed to create Connector. Is WSDL accessable?\r\n" +
                                                                                    ex.Message,
                                                                                    "Error", MessageBoxButtons.OK,
                                                                                    MessageBoxIcon.Error);
                                                                            }
                                                                        };

                                                        e.Control = bttn;
                                                    }
                                                };

                    // The nested grid shows the generation model, while the row itself is only an
                    // empty label.
                    SubAdapter = pga;
                    return new Label();
                }
                else if (parent.OnIsWcfClientCredentials(key))
                {
                    // The credentials branch reparses the stored XML every time the control is
                    // built, so the grid always starts from the saved value.
                    string connectorConfigXmlValue = parent.dictionary[key];

                    wcfCredentials =
                        WcfClientCredentialsWrapped.FromXml(connectorConfigXmlValue);

                    var pg = new ReflectingPropertyGridAdapter(wcfCredentials);


                    // Nested adapters are chosen by the property's type, not its name. Each of the
                    // three credential kinds gets its own adapter, all of which save through
                    // CredentialsUpdated.
                    pg.BeforeDisplayProperty += (s, e) =>
                    {
                        Type type = e.PropertyInfo.PropertyType;

                        if (type == typeof(WcfClientCredentialsWrapped.WindowsClientCredential))
                        {
                            e.SubAdapter = GetWindowsClientCredentialsAdapter();
                        }

                        if (type == typeof(WcfClientCredentialsWrapped.UserNamePasswordClientCredential))
                        {
                            e.SubAdapter = GetUserNamePasswordCredentialsGridAdapter();
                        }

                        if (type == typeof(WcfClientCredentialsWrapped.HttpDigestClientCredential))
                        {
                            e.SubAdapter = GetHttpDigestCredentialsGridAdapter();
                        }
                    };

                    // The credential sub-adapters close over the wcfCredentials field, which was
                    // just replaced.
                    SubAdapter = pg;
                    return new Label();
                }
                else if (parent.OnIsSubSection(key))
                {
                    // The subsection type is chosen by FromXml from the key together with the
                    // stored XML.
                    string connectorConfigXmlValue = parent.dictionary[key];
                    subSection = ConnectorConfigurationSubSection.FromXml(key, connectorConfigXmlValue);

                    var panelProperties = new ReflectingPropertyGridAdapter(subSection);

                    // Only properties that can be both read and written are handled. Those marked
                    // with CustomEditorAttribute get a custom row, and every one of them is
                    // registered for change notification.
                    foreach (var propertyInfo in subSection.GetType().GetProperties()
                                .Where(p => p.CanRead && p.CanWrite))
                    {
                        // Inherited attributes count too, so a property overridden in a subclass
                        // keeps its editor.
                        var attr = propertyInfo.GetCustomAttribute<CustomEditorAttribute>(true);
                        if (attr != null)
                        {
                            var panel = new Panel
                            {
                                Height = 27,
                            };

                            // BindMember names the editor property that carries the value. The
                            // editor is built through its parameterless constructor and seeded
                            // with the current value.
                            var valueProp = attr.Editor.GetProperty(attr.BindMember);
                            var editor = Activator.CreateInstance(attr.Editor);
                            object currentValue = propertyInfo.GetValue(subSection);
                            valueProp.SetValue(editor, currentValue);
                            // Form editors open as a modal dialog from a "..." button. Any other
                            // editor is embedded directly in the row.
                            if (editor is Form form)
                            {
                                // Example: with an empty Description and an enum property whose
                                // value is Basic, the label reads "Basic". A non-empty Description
                                // is shown as it is.
                                var descriptiveLabel = new Label()
                                {
                                    Dock = DockStyle.Fill,
                                    Text = string.IsNullOrEmpty(attr.Description) && propertyInfo.PropertyType.IsEnum
                                        ? propertyInfo.GetValue(subSection).ToString()
                                        : attr.Description,
                                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft
                                };
                                panel.Controls.Add(descriptiveLabel);

                                var button = new Button
                                {
                                    Text = "...",
                                    Dock = DockStyle.Right
                                };
                                button.Click += (sender, args) =>
                                {
                                    //read value one more time, in case the subsection value was updated in
                                    //the parent poperty grid.
                                    //Otherwise the propertygrid will revert to its initial value.
                                    connectorConfigXmlValue = parent.dictionary[key];
                                    propertyInfo.SetValue(subSection, propertyInfo.GetValue(ConnectorConfigurationSubSection.FromXml(key, connectorConfigXmlValue)));

                                    // The editor is reseeded from the refreshed value, so the
                                    // dialog opens on what is actually stored.
                                    currentValue = propertyInfo.GetValue(subSection);
                                    valueProp.SetValue(editor, currentValue);

                                    // On OK the edited value goes back into the subsection, which
                                    // is serialized whole and stored under this row's key.
                                    if (form.ShowDialog() == DialogResult.OK)
                                    {
                                        currentValue = valueProp.GetValue(editor);
                                        propertyInfo.SetValue(subSection, currentValue);
                                        string value = subSection.ToXml();
                                        parent.dictionary[key] = value;
                                        parent.OnValueChanged(key, value);
                                        parent.OnPropertyChanged(this, value);

                                        // The label only follows the value when it is showing the
                                        // enum name rather than a fixed Description.
                                        if (string.IsNullOrEmpty(attr.Description) &&
                                            propertyInfo.PropertyType.IsEnum)
                                        {
                                            descriptiveLabel.Text =
                                                propertyInfo.GetValue(subSection).ToString();
                                        }
                                    }
                                    else
                                    {
                                        // On cancel the editor is reset to the value it was given,
                                        // so the abandoned edit is not kept in the reused editor
                                        // instance.
                                        valueProp.SetValue(editor, currentValue);
                                    }
                                };
                                panel.Controls.Add(button);
                            }
                            else
                            {
                                // The embedded editor must be a Control and must implement
                                // INotifyPropertyChanged, because both casts assume it. Every
                                // change notification reserializes the subsection.
                                panel.Controls.Add((Control)editor);
                                (editor as INotifyPropertyChanged).PropertyChanged += (sender, args) =>
                                {
                                    // The new value is read from the editor through the same
                                    // BindMember property that was used to seed it.
                                    object value = valueProp.GetValue(editor);
                                    propertyInfo.SetValue(subSection, value);
                                    string stringValue = subSection.ToXml();
                                    parent.dictionary[key] = stringValue;
                                    parent.OnValueChanged(key, stringValue);
                                    parent.OnPropertyChanged(this, stringValue);
                                };
                            }
                            // This panel replaces the default editor row for the property in the
                            // nested grid.
                            panelProperties.Override(propertyInfo.Name, panel);
                        }

                        // This runs for every read/write property, including those with a custom
                        // editor, so changes made through the default grid editors are saved by
                        // SubSectionUpdated.
                        panelProperties.RegisterForPropertyChangeNotification(propertyInfo.Name, SubSectionUpdated);
                    }

                    SubAdapter = panelProperties;
                    return new Label();
                }
                else if (parent.OnIsMultiLineTextBox(key))
                {
                    // The key's value is edited only through the dialog, never inline.
                    return GetMultiLineControl();
                }
                else if (parent.OnIsRestProject(key))
                {
                    restGeneration ??= new RestGeneration();

                    // A row panel holding only the EDIT button, which is docked to the right.
                    var panelWithGenerateButton = new Panel
                    {
                        BackColor = System.Drawing.Color.White,
                        Height = 26,

                    };

                    var button = new ElbeRix.Controls.TextOnlyButton()
                    {
                        ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64),
                        DisabledForeColor = System.Drawing.Color.LightGray,
                        DrawLines = false,
                        Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0),
                        ForeColor = System.Drawing.Color.Gray,
                        HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192),
                        Location = new System.Drawing.Point(331, 1),
                        SelectedTab = false,
                        Size = new System.Drawing.Size(40, 23),
                        Text = "EDIT",
                        Dock = DockStyle.Right
                    };


                    // Requires a connector name, opens the operations designer on the stored
                    // project, and syncs the dictionary only when generation succeeded.
                    button.Click += (sender, args) =>
                    {
                        var connectorName = parent.OnRequestConnectorName();
                        if (string.IsNullOrWhiteSpace(connectorName))
                        {
                            MessageBox.Show("Please provide a name for this Connector", "Name required",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        var progressForm =
                            new OperationProgressInfoForm
                            {
                                Icon = Form.ActiveForm?.Icon
                            };

                        // Read through the indexer, so the dictionary must contain "RestProject"
                        // (and "Version" below) or a KeyNotFoundException is thrown.
                        var currentProject = parent.dictionary["RestProject"];

                        // The designer gets the service factory, the name, the REST connector type
                        // string and the progress form, so it can generate the connector itself.
                        var configureForm = new DefineOperations(parent.serviceFactory, connectorName,
                            new RestConnector().ToString(), progressForm, currentProject)
                        {
                            StartPosition = FormStartPosition.CenterParent,
                            TargetVersion = Version.TryParse(parent.dictionary["Version"], out var v) ? Version.Parse(parent.dictionary["Version"]) : null
                        };
                        // Modal. Closing without a successful generation leaves the dictionary
                        // untouched.
                        configureForm.ShowDialog();
                        if (configureForm.ConnectorGeneratedOK)
                        {
                            //Save connector configuration
                            var configXml = configureForm.GetCurrentProject().ToBase64String();

                            //The global parameters and API keys stored in the "Project" configxml needs to be transferred to the configxml fields for
                            //global parameters/API keys so that users can edit them separately and transform or set encryption
                            var projectConfig = configureForm.GetCurrentProject();
                            // The project's API-key definitions are the reference list that the
                            // stored authentication config is brought in line with.
                            var configAPIKeys = projectConfig.AuthorizationSchemes.OfType<ApiKeyAuthorizationDefinition>().ToList();

                            // Parses the stored authentication subsection, so the key
                            // "restConnectorAuthentication" must exist.
                            var restConnectorAuthenticationConfig = ConnectorConfigurationSubSection.FromXml<RestConnectorAuthenticationConfiguration>(parent.dictionary["restConnectorAuthentication"]);
                            foreach (ApiKeyConfiguration authSectionApiKey in restConnectorAuthenticationConfig.ApiKeys)
                            {
                                // Example: a stored entry with Name "X-Token" and no ApiKeyName
                                // matches a definition whose ApiKeyName is "X-Token" and whose
                                // Name is "Token". The entry then becomes Name "Token", ApiKeyName
                                // "X-Token", DisplayName "Token (X-Token)".
                                if (authSectionApiKey.ApiKeyName == null)
                                {
                                    // populate ApiKeyName when it is missing
                                    var tmpApiKey = configAPIKeys.FirstOrDefault(k => k.ApiKeyName == authSectionApiKey.Name);
                                    if (tmpApiKey != null)
                                    {
                                        authSectionApiKey.ApiKeyName = tmpApiKey.ApiKeyName;
                                        authSectionApiKey.Name = tmpApiKey.Name;
                                        authSectionApiKey.DisplayName = authSectionApiKey.Name + " (" + authSectionApiKey.ApiKeyName + ")";
                                    }

                                }
                            }
                            // remove any keys not existing in the project configuration of the connector
                            restConnectorAuthenticationConfig.ApiKeys.RemoveAll(k => configAPIKeys.All(ak => ak.ApiKeyName != k.ApiKeyName));
                            // add keys existing in the project configuration of the connector
                            foreach (ApiKeyConfiguration authKey in configAPIKeys.Select(a => new ApiKeyConfiguration() { Name = a.Name, ApiKeyName = a.ApiKeyName, DisplayName = a.Name + " (" + a.ApiKeyName + ")" }))
                            {
                                // Adds only definitions that have no entry with the same
                                // ApiKeyName, so existing entries keep their other settings.
                                if (restConnectorAuthenticationConfig.ApiKeys.All(aukey => aukey.ApiKeyName != authKey.ApiKeyName))
                                {
                                    restConnectorAuthenticationConfig.ApiKeys.Add(authKey);
                                }
                            }
                            // The aligned authentication config is stored and announced. The grid
                            // refresh waits until every key has been written.
                            string authXml = restConnectorAuthenticationConfig.ToXml();
                            parent.dictionary["restConnectorAuthentication"] = authXml;
                            parent.OnValueChanged("restConnectorAuthentication", authXml);

                            // Lazy query over the project's parameters; it is evaluated again each
                            // time it is used below.
                            var configParameters = projectConfig.Parameters.Where(p => p.Value is ConfigurationParameter);

                            var restConnectorGlobalParameterConfig =
                                ConnectorConfigurationSubSection.FromXml<
                                    RestConnectorGlobalParameterConfiguration>(
                                    parent.dictionary["restConnectorGlobalParameters"]);
                            {
                                // Drops stored global parameters whose Name is no longer a
                                // configuration-parameter key in the project.
                                restConnectorGlobalParameterConfig.GlobalParameters.RemoveAll(k =>
                                    configParameters.All(ak => ak.Key != k.Name));
                                foreach (GlobalParameterConfiguration globalParameter in configParameters
                                             .Where(p => p.Value is ConfigurationParameter).Select(a =>
                                                 new GlobalParameterConfiguration()
                                                 {
                                                     Name = a.Key,
                                                     IsProtected = ((ConfigurationParameter)a.Value).IsProtected,
                                                     DisplayName = a.Value.DisplayName,
                                                     Value = a.Value.DefaultValue
                                                 }))
                                {
                                    // A parameter that is already stored keeps its Value and takes
                                    // only the protection flag and display name from the project.
                                    // A new one is added with the project's default value.
                                    GlobalParameterConfiguration xmlValue =
                                        restConnectorGlobalParameterConfig.GlobalParameters.FirstOrDefault(gp =>
                                            gp.Name == globalParameter.Name);
                                    if (xmlValue == null)
                                    {
                                        restConnectorGlobalParameterConfig.GlobalParameters.Add(globalParameter);
                                    }
                                    else
                                    {
                                        xmlValue.IsProtected = globalParameter.IsProtected;
                                        xmlValue.DisplayName = globalParameter.DisplayName;
                                    }
                                }

                                // The parameter config is serialized and stored in the same way as
                                // the authentication config.
                                string globparamxml = restConnectorGlobalParameterConfig.ToXml();
                                parent.dictionary["restConnectorGlobalParameters"] = globparamxml;
                                parent.OnValueChanged("restConnectorGlobalParameters", globparamxml);

                                // configXml is the Base64 form of the designer's project, captured
                                // right after the successful generation.
                                parent.dictionary["RestProject"] = configXml;
                                parent.OnValueChanged("RestProject", configXml);
                                // The version chosen in the designer is stored as a string, and
                                // GenerateSuccess is set to "true".
                                parent.dictionary["Version"] = configureForm.TargetVersion.ToString();
                                parent.OnValueChanged("Version", configureForm.TargetVersion.ToString());
                                parent.dictionary["GenerateSuccess"] = "true";
                                parent.OnValueChanged("GenerateSuccess", "true");
                                // A single refresh after all of the writes, with an empty value.
                                parent.OnPropertyChanged(this, "");
                            }
                        }
                    };

                    panelWithGenerateButton.Controls.Add(button);
                    return panelWithGenerateButton;
                }

                // The fallback editor is a plain text box, masked when the host asks for it.
                var control = GetTextBoxContainer(parent.dictionary[key], parent.OnUsePasswordChar(key));
                // Every keystroke writes the full text to the dictionary and raises both
                // notifications.
                control.TextBox.TextChanged += (s, e) =>
                {
                    parent.dictionary[key] = control.TextBox.Text;
                    parent.OnValueChanged(key, control.TextBox.Text);
                    parent.OnPropertyChanged(this, control.TextBox.Text);
                };

                return control;
            }

            /// <summary>
            /// Nested grid over the WCF generation's HTTP credentials. Each edit is mirrored into
            /// the matching Mex key, and the refresh passes wcfGeneration.WSDL as its value.
            /// </summary>
            private ReflectingPropertyGridAdapter GetMexHttpCredentialsAdapter()
            {
                var pga = new ReflectingPropertyGridAdapter(wcfGeneration.HttpCredentials);

                // The user name and domain are saved through property-change notifications, using
                // the value's ToString.
                pga.RegisterForPropertyChangeNotification("UserName", (o) =>
                {
                    parent.dictionary["MexHttpCredentialUser"] = o.ToString();
                    parent.OnValueChanged("MexHttpCredentialUser", o.ToString());
                    parent.OnPropertyChanged(this, wcfGeneration.WSDL);
                });

                pga.RegisterForPropertyChangeNotification("Domain", (o) =>
                {
                    parent.dictionary["MexHttpCredentialDomain"] = o.ToString();
                    parent.OnValueChanged("MexHttpCredentialDomain", o.ToString());
                    parent.OnPropertyChanged(this, wcfGeneration.WSDL);
                });

                // The password gets a custom masked box instead of the default editor.
                pga.BeforeDisplayProperty += (sender, args) =>
                {
                    if (args.PropertyInfo.Name == "Password")
                    {
                        var pwdTextBox = GetTextBoxContainer(wcfGeneration.HttpCredentials.Password, true);

                        pwdTextBox.TextBox.TextChanged += (s2, e2) =>
                        {
                            // The typed text goes both into the model and into
                            // "MexHttpCredentialPassword", exactly as typed.
                            wcfGeneration.HttpCredentials.Password = pwdTextBox.TextBox.Text;
                            parent.dictionary["MexHttpCredentialPassword"] = pwdTextBox.TextBox.Text;
                            parent.OnValueChanged("MexHttpCredentialPassword", pwdTextBox.TextBox.Text);
                            parent.OnPropertyChanged(this, wcfGeneration.WSDL);
                        };

                        args.Control = pwdTextBox;
                    }

                };

                return pga;
            }

            /// <summary>
            /// Nested grid over the Windows credential. Changes to the user name, password, domain
            /// or impersonation level all reserialize the whole credentials XML.
            /// </summary>
            private ReflectingPropertyGridAdapter GetWindowsClientCredentialsAdapter()
            {
                var pga = new ReflectingPropertyGridAdapter(wcfCredentials.Windows);
                pga.RegisterForPropertyChangeNotification("UserName", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("Password", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("Domain", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("AllowedImpersonationLevel", CredentialsUpdated);
                pga.BeforeDisplayProperty += (sender, args) =>
                {

                    if (args.PropertyInfo.Name == "Password")
                    {
                        // A masked box whose TextChanged handler saves through CredentialsUpdated
                        // itself, because it replaces the default editor for the password.
                        var pwdTextBox = GetTextBoxContainer(wcfCredentials.Windows.Password, true);

                        pwdTextBox.TextBox.TextChanged += (s2, e2) =>
                        {
                            wcfCredentials.Windows.Password = pwdTextBox.TextBox.Text;

                            CredentialsUpdated(null);
                        };

                        args.Control = pwdTextBox;
                    }
                };
                return pga;
            }
            /// <summary>
            /// Nested grid over the user-name/password credential, with the same masked-password
            /// handling as the Windows credential.
            /// </summary>
            private ReflectingPropertyGridAdapter GetUserNamePasswordCredentialsGridAdapter()
            {
                var pga = new ReflectingPropertyGridAdapter(wcfCredentials.UserName);
                pga.RegisterForPropertyChangeNotification("UserName", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("Password", CredentialsUpdated);
                pga.BeforeDisplayProperty += (sender, args) =>
                {

                    if (args.PropertyInfo.Name == "Password")
                    {
                        var pwdTextBox = GetTextBoxContainer(wcfCredentials.UserName.Password, true);

                        pwdTextBox.TextBox.TextChanged += (s, e) =>
                        {
                            wcfCredentials.UserName.Password = pwdTextBox.TextBox.Text;

                            CredentialsUpdated(null);
                        };

                        args.Control = pwdTextBox;
                    }
                };
                return pga;
            }
            /// <summary>
            /// Nested grid over the HTTP digest credential, watching the same four properties as
            /// the Windows credential.
            /// </summary>
            private ReflectingPropertyGridAdapter GetHttpDigestCredentialsGridAdapter()
            {
                var pga = new ReflectingPropertyGridAdapter(wcfCredentials.HttpDigest);
                pga.RegisterForPropertyChangeNotification("UserName", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("Password", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("Domain", CredentialsUpdated);
                pga.RegisterForPropertyChangeNotification("AllowedImpersonationLevel", CredentialsUpdated);
                pga.BeforeDisplayProperty += (sender, args) =>
                {

                    if (args.PropertyInfo.Name == "Password")
                    {
                        var pwdTextBox = GetTextBoxContainer(wcfCredentials.HttpDigest.Password, true);

                        pwdTextBox.TextBox.TextChanged += (s2, e2) =>
                        {
                            wcfCredentials.HttpDigest.Password = pwdTextBox.TextBox.Text;

                            CredentialsUpdated(null);
                        };

                        args.Control = pwdTextBox;
                    }
                };
                return pga;
            }

            /// <summary>
            /// Builds a text box wrapper enabled according to ReadOnly (so always enabled here),
            /// set in Segoe UI 8.25 and optionally masked.
            /// </summary>
            private TextBoxContainer GetTextBoxContainer(string text, bool pwdMask)
            {
                return new TextBoxContainer()
                {
                    TextBox =
                    {
                        Enabled = !ReadOnly,
                        Text = text,
                        Font = new System.Drawing.Font("Segoe UI", 8.25F),
                        UseSystemPasswordChar = pwdMask
                    }
                };
            }

            /// <summary>
            /// Serializes the whole current credentials model, not only the property that changed,
            /// and stores it under this row's key. The argument is ignored, which is why the
            /// password boxes pass null.
            /// </summary>
            private void CredentialsUpdated(object notUsed)
            {
                var xmlvalue = wcfCredentials.ToXml();

                parent.dictionary[key] = xmlvalue;
                parent.OnValueChanged(key, xmlvalue);
                parent.OnPropertyChanged(this, xmlvalue);
            }

            private void SubSectionUpdated(object subsection)
            {
                // This serializes the subSection field, the same instance the grid edits; the
                // argument is ignored.
                var xmlvalue = subSection.ToXml();
                parent.dictionary[key] = xmlvalue;
                parent.OnValueChanged(key, xmlvalue);
                parent.OnPropertyChanged(this, xmlvalue);
            }

            /// <summary>
            /// Multi-line row: a "(multiline)" label with a "..." button. The dialog edits the
            /// stored text as WCF configuration and saves only on OK.
            /// </summary>
            private Control GetMultiLineControl()
            {
                var buttonControl = new Button { Dock = DockStyle.Right, Text = "...", Width = 24 };

                buttonControl.Click += (sender, args) =>
                {
                    // The dialog is titled with the row's display name and opens on the currently
                    // stored text.
                    var multipLineInputForm = new MultiLineInputForm
                    {
                        MultiLineText = parent.dictionary[key],
                        Text = this.Name,
                        TypeOfText = MultiLineInputForm.TextType.WcfConfig
                    };

                    if (multipLineInputForm.ShowDialog() == DialogResult.OK)
                    {
                        this.parent.dictionary[key] = multipLineInputForm.MultiLineText;
                        this.parent.OnValueChanged(key, multipLineInputForm.MultiLineText);
                        this.parent.OnPropertyChanged(this, multipLineInputForm.MultiLineText);
                    }

                    // Disposed by hand, because a form shown with ShowDialog is not disposed when
                    // it closes.
                    multipLineInputForm.Dispose();
                };

                // A panel 27 pixels high; the label fills the space left of the 24-pixel button.
                var pnl = new Panel()
                {
                    Height = 27,
                    Controls =
                    {
                        new Label()
                        {
                            Dock = DockStyle.Fill,
                            Text = "(multiline)",
                            TextAlign = System.Drawing.ContentAlignment.MiddleLeft
                        },
                        buttonControl
                    }
                };

                return pnl;
            }
        }
    }
}
