/*
 * Lets the user name the server typed in the login form and keep it in the presenter's saved list,
 * or rename a server already saved. SetSelectedItemData must run before Save is clicked, because
 * the click handler works on the server it stored. Save then raises SelectServer with that server
 * and closes the pop-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Flow.Studio.Common.Model;
using Elberix.Flow.Studio.Common.Presenter;

namespace Elberix.Flow.Studio.Common.Forms
{
    /// <summary>
    /// The pop-up that saves the server of the login form under a name, or shows a saved one.
    /// </summary>
    public class LoginServerSaveForm : PopUpForm
    {
        private readonly LoginPresenter presenter;
        private readonly TextBox nameTextBox = new TextBox { Left = 10, Top = 10, Width = 200, Anchor = AnchorStyles.Top | AnchorStyles.Left };
        private readonly Label urlLabel = new Label { Left = 10, Top = 40, Width = 200, Anchor = AnchorStyles.Top | AnchorStyles.Left };
        private readonly Button saveButton = new Button { Left = 135, Top = 65, Text = "Save", Anchor = AnchorStyles.Top | AnchorStyles.Left };
        private ServerModel server;

        public event EventHandler<ServerModel> SelectServer;

        public LoginServerSaveForm(LoginPresenter presenter)
        {
            this.presenter = presenter;
            ClientSize = new System.Drawing.Size(220, 100);
            Controls.AddRange(new Control[] { nameTextBox, urlLabel, saveButton });
            InitializePopUp(ArrowDirection.Up);
            saveButton.Click += (sender, args) =>
            {
                // A server without a name counts as not yet saved and is added through the
                // presenter. The typed name is then set on that same object, which the list holds
                // by reference.
                if (server.Name == null)
                {
                    presenter.AddServer(server);
                }
                server.Name = nameTextBox.Text;
                SelectServer?.Invoke(this, server);
                Close();
            };
        }

        public Task SetSelectedItemData(string url, List<ServerModel> servers)
        {
            // Finds the saved server whose URL matches exactly, or else wraps the URL in a new
            // server with no name.
            SetSelectedItemData(servers.FirstOrDefault(s => s.Url == url) ?? new ServerModel { Url = url }, servers);
            return Task.CompletedTask;
        }

        public void SetSelectedItemData(ServerModel server, List<ServerModel> servers)
        {
            this.server = server ?? new ServerModel();
            // The box shows the saved name, or else the host of an absolute URL, or else the raw
            // URL text. Save stays disabled while the URL is empty.
            nameTextBox.Text = this.server.Name ?? (Uri.TryCreate(this.server.Url, UriKind.Absolute, out var uri) ? uri.Host : this.server.Url);
            urlLabel.Text = this.server.Url;
            saveButton.Enabled = !string.IsNullOrEmpty(this.server.Url);
        }
    }
}
