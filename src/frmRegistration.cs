/*
 * Shows and edits the registration number, kept as the Registration string under the settings key
 * in HKLM. Each activation reads it into the box and each close writes the box back, each through
 * its own MyRegistry handle that is opened and then closed; a missing key brings a warning
 * instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvveRix.MyRegistry;

namespace mAutoArchive
{
	public class frmRegistration : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts with a backslash since MyRegistry adds it to the hive name to match keys already
		/// open and trims it before opening.
		/// </summary>
		public const string stAppKey = @"\Software\EvveRix.co.uk\mAutoArch";
		private EvveRix.MyRegistry.MyRegistry myRegistry;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtRegistration;

		public frmRegistration()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			myRegistry = new EvveRix.MyRegistry.MyRegistry();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtRegistration = new System.Windows.Forms.TextBox();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Size = new System.Drawing.Size(240, 1);
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label5.Location = new System.Drawing.Point(8, 6);
			this.label5.Size = new System.Drawing.Size(224, 16);
			this.label5.Text = "Registration";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(8, 36);
			this.label1.Size = new System.Drawing.Size(224, 16);
			this.label1.Text = "Registration number:";
			// 
			// txtRegistration
			// 
			this.txtRegistration.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txtRegistration.Location = new System.Drawing.Point(8, 56);
			this.txtRegistration.Size = new System.Drawing.Size(224, 20);
			// 
			// frmRegistration
			// 
			this.Controls.Add(this.txtRegistration);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label5);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.MinimizeBox = false;
			this.Text = "mAutoArchive";
			this.Closed += new System.EventHandler(this.frmRegistration_Closed);
			this.Activated += new System.EventHandler(this.frmRegistration_Activated);
		}
		#endregion

		private void frmRegistration_Activated(object sender, System.EventArgs e)
		{
			uint handle = myRegistry.OpenKey("HKLM", stAppKey);

			if (handle != 0)
			{
				// An absent value reads as an empty string, so the box starts empty.
				txtRegistration.Text = myRegistry.ReadString(handle, "Registration");
				myRegistry.CloseKey(handle);
			}
			else
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		private void frmRegistration_Closed(object sender, System.EventArgs e)
		{
			uint handle = myRegistry.OpenKey("HKLM", stAppKey);

			if (handle != 0)
			{
				myRegistry.WriteString(handle, "Registration", "REG_SZ", txtRegistration.Text);
				myRegistry.CloseKey(handle);
			}
			else
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}
	}
}
