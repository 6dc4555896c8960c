/*
 * Shows a registration dialog whose layout depends on whether the license service already reports
 * this instance as licensed. For an unlicensed instance it builds machine identification data: the
 * identification string is encrypted with a machine-store RSA key, wrapped in a small XML envelope
 * together with the plain identification, and the envelope is encrypted again with the license
 * service's public key and shown as Base64. The user pastes or loads an activation key. The main
 * button writes that key to key.txt beside the executable and then calls CheckLicense, closing
 * with OK only when the check succeeds.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Text;

namespace StampaDesigner
{
	public class RegisterFrame : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the internal constructor from the service provider; every other method
		/// dereferences it, so the provider has to supply one.
		/// </summary>
		private LicenseService licenseService;

		private System.Windows.Forms.TextBox idField;
		private System.Windows.Forms.TextBox keyField;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Label instanceField;
		private System.Windows.Forms.Label infoField;
		private System.Windows.Forms.LinkLabel linkField;
		private System.Windows.Forms.Button browseButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Private, so the form is built through the service-provider constructor, which runs
		/// Arrange after the controls exist.
		/// </summary>
		private RegisterFrame()
		{
			InitializeComponent();
		}

		internal RegisterFrame(IServiceProvider serviceProvider) : this()
		{
			licenseService = serviceProvider.GetService(typeof(LicenseService)) as LicenseService;
			// Arrange needs both the controls created by InitializeComponent through this() and
			// licenseService, so it runs last.
			Arrange();
		}

		private void Arrange()
		{
			instanceField.Text = "ID : " + licenseService.GetIdentification();

			// When licensed, the registration controls are hidden, the stored key is shown
			// read-only, and the main button becomes a plain OK with no cancel.
			if(licenseService.Licensed)
			{
				idField.Visible = false;
				infoField.Visible = false;
				linkField.Visible = false;
				browseButton.Visible = false;

				messageLabel.Height = 60;
				messageLabel.Text = "This application instance is properly licensed.";

				keyField.Text = licenseService.Key;
				keyField.ReadOnly = true;

				okButton.Text = "OK";
				cancelButton.Visible = false;
			}
			else
			{
				FileIOPermission permission = new FileIOPermission(PermissionState.None);
				permission.AddPathList(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsoft\Crypto\RSA\MachineKeys");
				// The named container sits in the machine key store, so its key pair is shared by
				// every user of the machine; the provider reuses the pair if the container already
				// exists and creates one otherwise.
				CspParameters parameters = new CspParameters();
				parameters.KeyContainerName = "Stampa User";
				parameters.Flags = CspProviderFlags.UseMachineKeyStore;
				RSACryptoServiceProvider userProvider = new RSACryptoServiceProvider(parameters);
				// Passing false selects PKCS#1 v1.5 padding rather than OAEP.
				byte[] encryptdata = userProvider.Encrypt(Encoding.ASCII.GetBytes(licenseService.GetIdentification()), false);

				// The envelope pairs the encrypted identification with the plain one, one element
				// per line.
				StringBuilder key = new StringBuilder();
				key.Append("<stampa>\r\n");
				key.Append("<value>" + Convert.ToBase64String(encryptdata) + "</value>\r\n");
				key.Append("<machine>" + licenseService.GetIdentification() + "</machine>\r\n");
				key.Append("</stampa>");

				RSACryptoServiceProvider vendorProvider = new RSACryptoServiceProvider();
				vendorProvider.FromXmlString(licenseService.PublicKey);
				// Only the holder of the private key matching licenseService.PublicKey can turn
				// this Base64 text back into the envelope.
				idField.Text = Convert.ToBase64String(vendorProvider.Encrypt(Encoding.ASCII.GetBytes(key.ToString()), false));
			}
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RegisterFrame));
			this.idField = new System.Windows.Forms.TextBox();
			this.keyField = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.messageLabel = new System.Windows.Forms.Label();
			this.instanceField = new System.Windows.Forms.Label();
			this.infoField = new System.Windows.Forms.Label();
			this.linkField = new System.Windows.Forms.LinkLabel();
			this.browseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// idField
			// 
			this.idField.Location = new System.Drawing.Point(8, 88);
			this.idField.Multiline = true;
			this.idField.Name = "idField";
			this.idField.ReadOnly = true;
			this.idField.Size = new System.Drawing.Size(504, 92);
			this.idField.TabIndex = 0;
			this.idField.Text = "";
			// 
			// keyField
			// 
			this.keyField.Location = new System.Drawing.Point(8, 220);
			this.keyField.Multiline = true;
			this.keyField.Name = "keyField";
			this.keyField.Size = new System.Drawing.Size(504, 68);
			this.keyField.TabIndex = 4;
			this.keyField.Text = "";
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(436, 304);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 2;
			this.okButton.Text = "Register";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(356, 304);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Later";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 200);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(180, 20);
			this.label1.TabIndex = 5;
			this.label1.Text = "Activation key : ";
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 68);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(500, 20);
			this.messageLabel.TabIndex = 5;
			this.messageLabel.Text = "Machine Identification Data (MID) : ";
			// 
			// instanceField
			// 
			this.instanceField.Location = new System.Drawing.Point(8, 8);
			this.instanceField.Name = "instanceField";
			this.instanceField.Size = new System.Drawing.Size(500, 20);
			this.instanceField.TabIndex = 6;
			this.instanceField.Text = "ID :";
			this.instanceField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// infoField
			// 
			this.infoField.Location = new System.Drawing.Point(8, 36);
			this.infoField.Name = "infoField";
			this.infoField.Size = new System.Drawing.Size(268, 20);
			this.infoField.TabIndex = 7;
			this.infoField.Text = "For online registration of your Designer instance visit";
			// 
			// linkField
			// 
			this.linkField.Location = new System.Drawing.Point(272, 36);
			this.linkField.Name = "linkField";
			this.linkField.Size = new System.Drawing.Size(244, 23);
			this.linkField.TabIndex = 8;
			this.linkField.TabStop = true;
			this.linkField.Text = "http://www.vendor.example/en/purchase.html";
			this.linkField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkField_LinkClicked);
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(416, 192);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(96, 23);
			this.browseButton.TabIndex = 3;
			this.browseButton.Text = "Select key file ...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// RegisterFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(518, 331);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.linkField);
			this.Controls.Add(this.infoField);
			this.Controls.Add(this.instanceField);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.keyField);
			this.Controls.Add(this.idField);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterFrame";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// When already licensed, the button just closes with Cancel, so callers see OK only after
		/// a new key was accepted in this dialog.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if(licenseService.Licensed)
			{
				DialogResult = DialogResult.Cancel;
				Close();
				return;
			}

			// FileMode.Create overwrites any existing key.txt; the text is written as ASCII, so
			// non-ASCII characters become '?'.
			string filename = Application.StartupPath + Path.DirectorySeparatorChar + "key.txt";
			byte[] buffer = Encoding.ASCII.GetBytes(keyField.Text);
			FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
			stream.Write(buffer, 0, buffer.Length);
			stream.Close();

			// On failure the dialog stays open and key.txt keeps the rejected text.
			if(!licenseService.CheckLicense())
			{
				MessageBox.Show(this, "The provided license key is not valid. Please, try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			DialogResult = DialogResult.OK;
			Close();
		}

		private void linkField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens whatever text the link shows with the shell's default handler.
			string destination = (sender as LinkLabel).Text;
			System.Diagnostics.Process.Start(destination);
		}

		private void browseButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			// Cancelling the file dialog leaves the key field unchanged.
			if(DialogResult.OK != dialog.ShowDialog(this))
				return;

			// The file is decoded as ASCII into the key field; any open or read error clears the
			// field and shows the exception message.
			try
			{
				FileStream stream = File.OpenRead(dialog.FileName);
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, buffer.Length);
				stream.Close();

				keyField.Text = Encoding.ASCII.GetString(buffer);
			}
			catch(Exception error)
			{
				keyField.Text = string.Empty;
				MessageBox.Show(this, error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
