/*
 * A fixed About window: a bold heading over a one-pixel black rule, then the program name, the
 * running assembly's version read by reflection, and the maker's line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mAutoArchive
{
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblMaker;

		public frmAbout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblMaker = new System.Windows.Forms.Label();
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
			this.label5.Text = "About";
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblName.Location = new System.Drawing.Point(8, 36);
			this.lblName.Size = new System.Drawing.Size(224, 16);
			this.lblName.Text = "mAutoArchive";
			// 
			// lblVersion
			// 
			this.lblVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblVersion.Location = new System.Drawing.Point(8, 56);
			this.lblVersion.Size = new System.Drawing.Size(224, 16);
			this.lblVersion.Text = "Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			// 
			// lblMaker
			// 
			this.lblMaker.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblMaker.Location = new System.Drawing.Point(8, 76);
			this.lblMaker.Size = new System.Drawing.Size(224, 16);
			this.lblMaker.Text = "EvveRix.co.uk";
			// 
			// frmAbout
			// 
			this.Controls.Add(this.lblMaker);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label5);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.MinimizeBox = false;
			this.Text = "mAutoArchive";
		}
		#endregion
	}
}
