/*
 * Gives each configuration value a modal dialog whose whole body is a property grid over that
 * value, with an OK button that closes the dialog with DialogResult.OK. Subclasses expose one
 * typed property that reads and writes the grid's selected object. List values are wrapped in
 * Items<T> so the grid shows a single Values property.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.M3.Configuration;

namespace ElbeRix.Flow.Connector.Rest
{
    /// <summary>
    /// The dialogs the configuration's CustomEditor attributes name: each edits its bound value in a
    /// property grid; OK keeps the edits. Lists are edited through the grid's collection editor.
    /// </summary>
    public class ConfigurationValueEditor : Form
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };

        public ConfigurationValueEditor()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>
        /// Every typed property of the subclasses goes through this, so the object assigned is the
        /// one the grid edits in place.
        /// </summary>
        protected object Value { get => grid.SelectedObject; set => grid.SelectedObject = value; }

        /// <summary>
        /// Gives a bare list a property for the grid to show. The subclass getters return null when
        /// the selected object is not this wrapper.
        /// </summary>
        public class Items<T>
        {
            public List<T> Values { get; set; }
        }
    }

    public class ApiKeyEditor : ConfigurationValueEditor
    {
        public List<ApiKeyConfiguration> ApiKeys { get => (Value as Items<ApiKeyConfiguration>)?.Values; set => Value = new Items<ApiKeyConfiguration> { Values = value }; }
    }

    public class GlobalParametersEditor : ConfigurationValueEditor
    {
        public List<GlobalParameterConfiguration> GlobalParameterConfigurations { get => (Value as Items<GlobalParameterConfiguration>)?.Values; set => Value = new Items<GlobalParameterConfiguration> { Values = value }; }
    }

    public class OAuth2ConfigurationEditor : ConfigurationValueEditor
    {
        /// <summary>
        /// A null value is replaced by a new configuration, so the grid always has an object to
        /// edit.
        /// </summary>
        public OAuth2AuthorizationCodeConfiguration Configuration { get => Value as OAuth2AuthorizationCodeConfiguration; set => Value = value ?? new OAuth2AuthorizationCodeConfiguration(); }
    }

    public class AuthenticationEditor : ConfigurationValueEditor
    {
        public AuthSettings AuthSettings { get => Value as AuthSettings; set => Value = value ?? new AuthSettings(); }
    }
}
