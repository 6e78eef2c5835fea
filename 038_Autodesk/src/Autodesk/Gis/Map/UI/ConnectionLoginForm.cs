/*
 * Builds a fixed dialog in code from a two-column table: labels beside the user name and password
 * boxes, then a remember-password check box and an error label each spanning both columns, then
 * the Login and Cancel buttons. Enter presses Login and Escape presses Cancel. Login runs
 * CheckCredentials, which asks the ValidateCredentials handlers in subscription order and sets
 * DialogResult.OK only if none refuses; otherwise the dialog stays open showing "Login failed.".
 * Callers read UserName, Password and RememberPassword, which read the controls at the moment they
 * are called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Asks for the user name and password of a connection; OK closes the form only when the handlers of
    /// ValidateCredentials accept them.
    /// </summary>
    public class ConnectionLoginForm : Form
    {
        /// <summary>
        /// Returning bool lets each handler give its own verdict, which CheckCredentials collects
        /// one by one.
        /// </summary>
        public delegate bool ValidateCredentialsEventHandler(object sender, string userName, string password);

        public event ValidateCredentialsEventHandler ValidateCredentials;

        /// <summary>
        /// Protected so derived forms can reach the table; with two columns each added control
        /// takes the next cell left to right, so a label and its box form one row.
        /// </summary>
        protected readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        private readonly TextBox textBoxUserName = new TextBox { Name = "textBoxUserName", Width = 200 };
        private readonly TextBox textBoxPassword = new TextBox { Name = "textBoxPassword", Width = 200, UseSystemPasswordChar = true };
        private readonly CheckBox checkBoxRememberPassword = new CheckBox { Name = "checkBoxRememberPassword", Text = "Remember password", AutoSize = true };
        /// <summary>
        /// Starts empty; CheckCredentials fills it on a refusal and clears it on acceptance.
        /// </summary>
        private readonly Label labelError = new Label { Name = "labelError", AutoSize = true, ForeColor = Color.Red };
        private readonly Button buttonOK = new Button { Name = "buttonOK", Text = "Login" };

        public ConnectionLoginForm(string connectionName, string userName, string password, bool rememberPassword)
        {
            Text = connectionName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MinimizeBox = MaximizeBox = false;
            textBoxUserName.Text = userName;
            textBoxPassword.Text = password;
            checkBoxRememberPassword.Checked = rememberPassword;
            // Cancel closes the form through its own DialogResult, while Login has none, so only
            // buttonOK_Click can close the form with OK.
            var buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            layout.Controls.Add(new Label { Text = "User name:", AutoSize = true });
            layout.Controls.Add(textBoxUserName);
            layout.Controls.Add(new Label { Text = "Password:", AutoSize = true });
            layout.Controls.Add(textBoxPassword);
            layout.Controls.Add(checkBoxRememberPassword);
            // Spanning both columns gives the check box a row of its own; without it the error
            // label would sit beside it and the later rows would shift by one cell.
            layout.SetColumnSpan(checkBoxRememberPassword, 2);
            layout.Controls.Add(labelError);
            layout.SetColumnSpan(labelError, 2);
            layout.Controls.Add(buttonOK);
            layout.Controls.Add(buttonCancel);
            Controls.Add(layout);
            // Enter runs the same Click handler as the button, so the credential check cannot be
            // skipped from the keyboard.
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            buttonOK.Click += buttonOK_Click;
        }

        public string UserName => textBoxUserName.Text;

        public string Password => textBoxPassword.Text;

        public bool RememberPassword => checkBoxRememberPassword.Checked;

        /// <summary>True when every handler accepts the credentials (no handler accepts any).</summary>
        public bool CheckCredentials()
        {
            if (ValidateCredentials != null)
            {
                // Calling the multicast delegate directly would return only the last handler's
                // result, so each handler is called alone; the first refusal stops the loop and
                // later handlers are not asked.
                foreach (ValidateCredentialsEventHandler handler in ValidateCredentials.GetInvocationList())
                {
                    if (!handler(this, UserName, Password))
                    {
                        labelError.Text = "Login failed.";
                        return false;
                    }
                }
            }
            // Clears the message left by an earlier failed attempt.
            labelError.Text = string.Empty;
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (CheckCredentials())
            {
                // Setting DialogResult closes a modal form; leaving it unset keeps the dialog open
                // for another try.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
