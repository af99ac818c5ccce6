/*
 * Dialog for editing the proxy settings held by ProxySettings. On load it shows the current host,
 * port and credentials, and the default check box disables the manual fields. Save either clears
 * the configuration or passes host, port and optional credentials to
 * ProxySettings.SetProxySettings. Parse errors and errors thrown by that call keep the dialog open
 * with a message. A context menu fills host and port from the proxy settings of a chosen browser.
 */
using System;
using System.Net;
using System.Windows.Forms;
using NLog;
using System.ComponentModel;
using System.Drawing;

namespace Rentano.Utils.ProxyManager
{
	public class ManagerForm : Form
	{
		private static Logger _logger = LogManager.GetCurrentClassLogger();

		#region Constructor

		public ManagerForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Utility Methods

		private void ManagerForm_Load(object sender, EventArgs e)
		{
			var proxyUri = ProxySettings.GetProxyUri();
			// Credentials count as user-entered only when they are not the shared default network
			// credentials object; otherwise the authentication fields stay empty.
			var authentication = !ReferenceEquals(ProxySettings.GetCredentials(), CredentialCache.DefaultNetworkCredentials)
			                     	? ProxySettings.GetCredentials() as NetworkCredential : null;

			// CheckedChanged fires only on a real change, so the enable/disable handlers run only
			// when a box below ends up checked.
			checkBoxAuthentication.Checked = false;
			checkBoxDefault.Checked = false;

			if (proxyUri != null)
			{
				textBoxHost.Text = proxyUri.Host;
				textBoxPort.Text = proxyUri.Port.ToString();
				if (authentication != null)
				{
					textBoxUsername.Text = authentication.UserName;
					textBoxPassword.Text = authentication.Password;
					checkBoxAuthentication.Checked = true;
				}
				checkBoxDefault.Checked = false;
			}
			else
			{

				textBoxHost.Text = string.Empty;
				textBoxPort.Text = string.Empty;
				textBoxUsername.Text = string.Empty;
				textBoxPassword.Text = string.Empty;
				// Raises OnCheckBoxDefaultCheckedChanged, which disables the manual fields.
				checkBoxDefault.Checked = true;
			}
		}
		#endregion

		#region Event handlers

		private void OnCheckBoxDefaultCheckedChanged(object sender, EventArgs e)
		{
			textBoxHost.Enabled = !checkBoxDefault.Checked;
			textBoxPort.Enabled = !checkBoxDefault.Checked;
			checkBoxAuthentication.Enabled = !checkBoxDefault.Checked;

			label1.Enabled = label2.Enabled = !checkBoxDefault.Checked;

			buttonBrowserSettings.Enabled = !checkBoxDefault.Checked;

			// Credential fields stay editable only when manual configuration is on and
			// authentication is checked.
			textBoxUsername.Enabled = !checkBoxDefault.Checked && checkBoxAuthentication.Checked;
			textBoxPassword.Enabled = !checkBoxDefault.Checked && checkBoxAuthentication.Checked;
			label3.Enabled = label4.Enabled = !checkBoxDefault.Checked && checkBoxAuthentication.Checked;
		}

		private void OnButtonSaveClick(object sender, EventArgs e)
		{
			bool error = false;
			var message = string.Empty;
			if(checkBoxDefault.Checked)
				ProxySettings.ClearConfiguration();
			else
			{
				int port = 0;
				// Only non-numeric text fails here; a zero or negative port is passed on to
				// SetProxySettings.
				if(!int.TryParse(textBoxPort.Text, out port))
				{
					error = true;
					message = ErrorProxyPort;
				}
				if(!error)
				{
					string username;
					string password;
					if(checkBoxAuthentication.Checked)
					{
						username = textBoxUsername.Text;
						password = textBoxPassword.Text;
					}
					else
					{
						// Null credentials are passed when authentication is off.
						username = null;
						password = null;
					}

					try
					{
						ProxySettings.SetProxySettings(textBoxHost.Text, port, username, password);
					}
					catch(ArgumentNullException)
					{
						error = true;
						message = ErrorProxyAddress;
					}
					catch(UriFormatException)
					{
						error = true;
						message = ErrorProxyAddress;
					}
					catch(ArgumentException)
					{
						error = true;
						message = ErrorProxyPort;
					}
				}
			}

			if(error)
			{
				_logger.Debug("buttonSave_Click: [error]");
				MessageBox.Show(
					"Wystąpił błąd zapisu konfiguracji." + Environment.NewLine + message, ErrorDialogTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The dialog stays open after an error, so the user can correct the fields.
				DialogResult = DialogResult.None;
				return;
			}

			_logger.Debug("buttonSave_Click: [done]");
			// Set explicitly because the Save button has no DialogResult of its own.
			DialogResult = DialogResult.OK;
			Close();
		}
		
		private void OnCheckBoxAuthenticationCheckedChanged(object sender, EventArgs e)
		{
			textBoxUsername.Enabled = checkBoxAuthentication.Checked;
			textBoxPassword.Enabled = checkBoxAuthentication.Checked;
			label3.Enabled = label4.Enabled = checkBoxAuthentication.Checked;
		}

		private void OnButtonCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnButtonBrowserSettingsClick(object sender, EventArgs e)
		{
			// Opens the browser menu just below the button.
			contextMenuBrowsers.Show(buttonBrowserSettings, 0, buttonBrowserSettings.Height);
		}

		private void OnMenuItemFirefoxClick(object sender, EventArgs e)
		{
			// Each menu item copies only host and port; credentials and check boxes are left as
			// they are.
			ReadUri(ProxySettings.GetFirefoxProxyUri());
		}

		private void OnMenuItemMozillaClick(object sender, EventArgs e)
		{
			ReadUri(ProxySettings.GetMozillaProxyUri());
		}

		private void OnMenuItemOperaClick(object sender, EventArgs e)
		{
			ReadUri(ProxySettings.GetOperaProxyUri());
		}

		private void ReadUri(Uri uri)
		{
			// A null URI clears both fields.
			textBoxHost.Text = uri != null ? uri.Host : "";
			textBoxPort.Text = uri != null ? uri.Port.ToString() : "";
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// components owns the context menu, so disposing it also releases the menu.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer Code

		/// <summary>
		/// Designer layout. AcceptButton and CancelButton bind Enter to Save and Escape to Cancel,
		/// and Cancel also closes the form with DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagerForm));
			this.textBoxHost = new System.Windows.Forms.TextBox();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonSave = new System.Windows.Forms.Button();
			this.checkBoxDefault = new System.Windows.Forms.CheckBox();
			this.checkBoxAuthentication = new System.Windows.Forms.CheckBox();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonBrowserSettings = new System.Windows.Forms.Button();
			this.contextMenuBrowsers = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemFirefox = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemMozilla = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemOpera = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.contextMenuBrowsers.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxHost
			// 
			this.textBoxHost.Location = new System.Drawing.Point(94, 23);
			this.textBoxHost.Name = "textBoxHost";
			this.textBoxHost.Size = new System.Drawing.Size(100, 20);
			this.textBoxHost.TabIndex = 0;
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(94, 49);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(100, 20);
			this.textBoxPort.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(11, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "Adres serwera";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(11, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 19);
			this.label2.TabIndex = 3;
			this.label2.Text = "Numer portu";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(239, 104);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 4;
			this.buttonSave.Text = "Zapisz";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.OnButtonSaveClick);
			// 
			// checkBoxDefault
			// 
			this.checkBoxDefault.AutoSize = true;
			this.checkBoxDefault.Location = new System.Drawing.Point(6, 0);
			this.checkBoxDefault.Name = "checkBoxDefault";
			this.checkBoxDefault.Size = new System.Drawing.Size(133, 17);
			this.checkBoxDefault.TabIndex = 5;
			this.checkBoxDefault.Text = "Domyślna konfiguracja";
			this.checkBoxDefault.UseVisualStyleBackColor = true;
			this.checkBoxDefault.CheckedChanged += new System.EventHandler(this.OnCheckBoxDefaultCheckedChanged);
			// 
			// checkBoxAuthentication
			// 
			this.checkBoxAuthentication.AutoSize = true;
			this.checkBoxAuthentication.Location = new System.Drawing.Point(6, 0);
			this.checkBoxAuthentication.Name = "checkBoxAuthentication";
			this.checkBoxAuthentication.Size = new System.Drawing.Size(102, 17);
			this.checkBoxAuthentication.TabIndex = 6;
			this.checkBoxAuthentication.Text = "Uwierzytelnianie";
			this.checkBoxAuthentication.UseVisualStyleBackColor = true;
			this.checkBoxAuthentication.CheckedChanged += new System.EventHandler(this.OnCheckBoxAuthenticationCheckedChanged);
			// 
			// textBoxUsername
			// 
			this.textBoxUsername.Enabled = false;
			this.textBoxUsername.Location = new System.Drawing.Point(94, 23);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(100, 20);
			this.textBoxUsername.TabIndex = 7;
			// 
			// label3
			// 
			this.label3.Enabled = false;
			this.label3.Location = new System.Drawing.Point(11, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(77, 20);
			this.label3.TabIndex = 9;
			this.label3.Text = "Użytkownik";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Enabled = false;
			this.label4.Location = new System.Drawing.Point(11, 49);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(77, 20);
			this.label4.TabIndex = 10;
			this.label4.Text = "Hasło";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(344, 104);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Anuluj";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.OnButtonCancelClick);
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Enabled = false;
			this.textBoxPassword.Location = new System.Drawing.Point(94, 49);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new System.Drawing.Size(100, 20);
			this.textBoxPassword.TabIndex = 12;
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxAuthentication);
			this.groupBox1.Controls.Add(this.textBoxUsername);
			this.groupBox1.Controls.Add(this.textBoxPassword);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new System.Drawing.Point(225, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 82);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.checkBoxDefault);
			this.groupBox2.Controls.Add(this.textBoxHost);
			this.groupBox2.Controls.Add(this.buttonBrowserSettings);
			this.groupBox2.Controls.Add(this.textBoxPort);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Location = new System.Drawing.Point(12, 12);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(200, 115);
			this.groupBox2.TabIndex = 14;
			this.groupBox2.TabStop = false;
			// 
			// buttonBrowserSettings
			// 
			this.buttonBrowserSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBrowserSettings.Image = ((System.Drawing.Image)(resources.GetObject("buttonBrowserSettings.Image")));
			this.buttonBrowserSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBrowserSettings.Location = new System.Drawing.Point(35, 87);
			this.buttonBrowserSettings.Name = "buttonBrowserSettings";
			this.buttonBrowserSettings.Size = new System.Drawing.Size(133, 22);
			this.buttonBrowserSettings.TabIndex = 15;
			this.buttonBrowserSettings.Text = "Wczytaj ustawienia z...";
			this.buttonBrowserSettings.UseVisualStyleBackColor = true;
			this.buttonBrowserSettings.Click += new System.EventHandler(this.OnButtonBrowserSettingsClick);
			// 
			// contextMenuBrowsers
			// 
			this.contextMenuBrowsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFirefox,
            this.menuItemMozilla,
            this.menuItemOpera});
			this.contextMenuBrowsers.Name = "contextMenuBrowsers";
			this.contextMenuBrowsers.ShowImageMargin = false;
			this.contextMenuBrowsers.Size = new System.Drawing.Size(129, 70);
			// 
			// menuItemFirefox
			// 
			this.menuItemFirefox.Name = "menuItemFirefox";
			this.menuItemFirefox.Size = new System.Drawing.Size(128, 22);
			this.menuItemFirefox.Text = "Mozilla Firefox";
			this.menuItemFirefox.Click += new System.EventHandler(this.OnMenuItemFirefoxClick);
			// 
			// menuItemMozilla
			// 
			this.menuItemMozilla.Name = "menuItemMozilla";
			this.menuItemMozilla.Size = new System.Drawing.Size(128, 22);
			this.menuItemMozilla.Text = "Mozilla";
			this.menuItemMozilla.Click += new System.EventHandler(this.OnMenuItemMozillaClick);
			// 
			// menuItemOpera
			// 
			this.menuItemOpera.Name = "menuItemOpera";
			this.menuItemOpera.Size = new System.Drawing.Size(128, 22);
			this.menuItemOpera.Text = "Opera";
			this.menuItemOpera.Click += new System.EventHandler(this.OnMenuItemOperaClick);
			// 
			// ManagerForm
			// 
			this.AcceptButton = this.buttonSave;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(438, 137);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSave);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Konfiguracja proxy";
			this.Load += new System.EventHandler(this.ManagerForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.contextMenuBrowsers.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Fields

		/// <summary>
		/// Message texts that OnButtonSaveClick shows in its error box.
		/// </summary>
		public const string ErrorDialogTitle = "Blad zapisu";
		public const string ErrorProxyAddress = "Proszę podać poprawny adres serwera.";
		public const string ErrorProxyPort = "Numer portu musi być liczbą większą od zera.";

		private IContainer components;
		private TextBox textBoxHost;
		private TextBox textBoxPort;
		private Label label1;
		private Label label2;
		private Button buttonSave;
		private CheckBox checkBoxDefault;
		private CheckBox checkBoxAuthentication;
		private TextBox textBoxUsername;
		private Label label3;
		private Label label4;
		private Button buttonCancel;
		private TextBox textBoxPassword;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Button buttonBrowserSettings;
		private ContextMenuStrip contextMenuBrowsers;
		private ToolStripMenuItem menuItemFirefox;
		private ToolStripMenuItem menuItemMozilla;
		private ToolStripMenuItem menuItemOpera;
		#endregion
	}
}
