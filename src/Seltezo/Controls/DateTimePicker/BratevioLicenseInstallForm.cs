/*
 * Shows a modal dialog that asks for a licence key for a type and installs it.
 * ShowDialog(productName, webAddress, type) records the type, fills in the title and text, and
 * blocks. Install validates the trimmed key, and only a key that validates is written to that
 * type's licence file and kept. After Cancel or close, the call returns null.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Infralution.Licensing;

namespace Seltezo.Controls.DateTimePicker
{
	/// <summary>
	/// Design-time dialog that installs a licence key for the product, or is cancelled.
	/// </summary>
	class BratevioLicenseInstallForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.TextBox KeyField;
		private System.Windows.Forms.Button InstallButton;
		private System.Windows.Forms.Button CancelInstallButton;
		private Type _licensedType;
		private License _license;

		public BratevioLicenseInstallForm()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.InfoLabel = new System.Windows.Forms.Label();
			this.KeyField = new System.Windows.Forms.TextBox();
			this.InstallButton = new System.Windows.Forms.Button();
			this.CancelInstallButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.InfoLabel.Location = new System.Drawing.Point(12, 9);
			this.InfoLabel.Size = new System.Drawing.Size(360, 45);
			this.KeyField.Location = new System.Drawing.Point(12, 60);
			this.KeyField.Size = new System.Drawing.Size(360, 20);
			this.InstallButton.Location = new System.Drawing.Point(216, 92);
			this.InstallButton.Text = "Install";
			this.InstallButton.Click += new System.EventHandler(this.InstallButton_Click);
			this.CancelInstallButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelInstallButton.Location = new System.Drawing.Point(297, 92);
			this.CancelInstallButton.Text = "Cancel";
			this.AcceptButton = this.InstallButton;
			this.CancelButton = this.CancelInstallButton;
			this.ClientSize = new System.Drawing.Size(384, 127);
			this.Controls.Add(this.InfoLabel);
			this.Controls.Add(this.KeyField);
			this.Controls.Add(this.InstallButton);
			this.Controls.Add(this.CancelInstallButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the dialog modally; returns the installed licence, or null when cancelled.
		/// </summary>
		public License ShowDialog(string productName, string webAddress, Type type)
		{
			this._licensedType = type;
			this.Text = productName + " License";
			this.InfoLabel.Text = "Enter the license key for the " + productName + ". A license can be bought at " + webAddress + ".";
			this.ShowDialog();
			return this._license;
		}

		private void InstallButton_Click(object sender, EventArgs e)
		{
			License license = EncryptedLicenseProvider.ValidateKey(this.KeyField.Text.Trim());
			if (license == null)
			{
				MessageBox.Show("The license key is not valid.", "Invalid License Key");
				// DialogResult stays unset here, so the dialog stays open for another try.
				return;
			}
			File.WriteAllText(EncryptedLicenseProvider.LicenseFile(this._licensedType), license.LicenseKey);
			this._license = license;
			// Setting DialogResult on the modal form closes it, and ShowDialog then returns the
			// stored licence.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
