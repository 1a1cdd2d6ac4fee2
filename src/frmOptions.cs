/*
 * Lets the user view and change the archive settings held under a registry key in HKLM: which
 * files count as old, whether to delete or move them, and when archiving runs. Each time the form
 * is activated it lists the qualifying root folders as move targets and loads every control from
 * the key. The CheckedChanged handlers keep each input enabled only while its check box or radio
 * button is set. When the form closes, the current control values are written back to the same
 * key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvveRix.MyRegistry;
using EvveRix.MyRegistration;

namespace mAutoArchive
{
	public class frmOptions : System.Windows.Forms.Form
	{
		public const string myApp = "mAutoArch";
		/// <summary>
		/// Registry path, opened under HKLM, that frmOptions_Activated reads from and
		/// frmOptions_Closed writes to.
		/// </summary>
		public const string stAppKey = @"\Software\EvveRix.co.uk\mAutoArch";
		public const string stRegKey = @"\CLSID\{223853C7-116B-4d33-BB89-27473263A4ED}\InprocServer32";
		public string stAppPath;
		public string stPath;
		private MyRegistration myRegistration;
		private EvveRix.MyRegistry.MyRegistry myRegistry;
		public string stDate;
		public string stRegistration;
		public string stSwitch;
		public bool boVisibility;
		public int inMyDocsOnly;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btnDefaults;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.CheckBox chkFreeSpace;
		private System.Windows.Forms.RadioButton radDeleteFiles;
		private System.Windows.Forms.RadioButton radMoveFilesTo;
		private System.Windows.Forms.Label lblFreeSpace;
		private System.Windows.Forms.NumericUpDown numFreeSpace;
		private ReflectionIT.Windows.Forms.TimeBox tbxAtEachDay;
		private System.Windows.Forms.ComboBox cmbMoveFilesTo;
		private System.Windows.Forms.CheckBox chkAtEachDay;
		private System.Windows.Forms.ComboBox cmbOlderThanUnits;
		private System.Windows.Forms.NumericUpDown numOlderThanInterval;
		private System.Windows.Forms.Label label2;



		public frmOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The registry helper must exist before the form is first activated, because both
			// frmOptions_Activated and frmOptions_Closed call it.
			myRegistry = new EvveRix.MyRegistry.MyRegistry();
			myRegistration = new MyRegistration();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.btnDefaults = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.chkFreeSpace = new System.Windows.Forms.CheckBox();
			this.lblFreeSpace = new System.Windows.Forms.Label();
			this.numFreeSpace = new System.Windows.Forms.NumericUpDown();
			this.chkAtEachDay = new System.Windows.Forms.CheckBox();
			this.tbxAtEachDay = new ReflectionIT.Windows.Forms.TimeBox();
			this.radDeleteFiles = new System.Windows.Forms.RadioButton();
			this.radMoveFilesTo = new System.Windows.Forms.RadioButton();
			this.label7 = new System.Windows.Forms.Label();
			this.cmbOlderThanUnits = new System.Windows.Forms.ComboBox();
			this.numOlderThanInterval = new System.Windows.Forms.NumericUpDown();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbMoveFilesTo = new System.Windows.Forms.ComboBox();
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
			this.label5.Text = "Options";
			// 
			// btnDefaults
			// 
			this.btnDefaults.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.btnDefaults.Location = new System.Drawing.Point(84, 224);
			this.btnDefaults.Size = new System.Drawing.Size(72, 24);
			this.btnDefaults.Text = "Defaults";
			this.btnDefaults.Click += new System.EventHandler(this.btnDefaults_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(8, 144);
			this.label1.Size = new System.Drawing.Size(224, 16);
			this.label1.Text = "When...";
			// 
			// chkFreeSpace
			// 
			this.chkFreeSpace.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.chkFreeSpace.Location = new System.Drawing.Point(8, 164);
			this.chkFreeSpace.Size = new System.Drawing.Size(136, 16);
			this.chkFreeSpace.Text = "Free space is less than";
			this.chkFreeSpace.CheckedChanged += new System.EventHandler(this.chkFreeSpace_CheckedChanged);
			// 
			// lblFreeSpace
			// 
			this.lblFreeSpace.Enabled = false;
			this.lblFreeSpace.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblFreeSpace.Location = new System.Drawing.Point(208, 164);
			this.lblFreeSpace.Size = new System.Drawing.Size(24, 16);
			this.lblFreeSpace.Text = "Mb";
			// 
			// numFreeSpace
			// 
			this.numFreeSpace.Enabled = false;
			this.numFreeSpace.Increment = new System.Decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numFreeSpace.Location = new System.Drawing.Point(144, 164);
			this.numFreeSpace.Size = new System.Drawing.Size(60, 20);
			this.numFreeSpace.Value = new System.Decimal(new int[] {
			5,
			0,
			0,
			0});
			// 
			// chkAtEachDay
			// 
			this.chkAtEachDay.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.chkAtEachDay.Location = new System.Drawing.Point(8, 192);
			this.chkAtEachDay.Size = new System.Drawing.Size(128, 16);
			this.chkAtEachDay.Text = "At this time each day";
			this.chkAtEachDay.CheckedChanged += new System.EventHandler(this.chkAtEachDay_CheckedChanged);
			// 
			// tbxAtEachDay
			// 
			this.tbxAtEachDay.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.tbxAtEachDay.Enabled = false;
			this.tbxAtEachDay.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.tbxAtEachDay.Location = new System.Drawing.Point(136, 192);
			this.tbxAtEachDay.MinuteIncrement = 5;
			this.tbxAtEachDay.Size = new System.Drawing.Size(68, 20);
			this.tbxAtEachDay.Time = new ReflectionIT.Time(23, 30);
			// 
			// radDeleteFiles
			// 
			this.radDeleteFiles.Checked = true;
			this.radDeleteFiles.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.radDeleteFiles.Location = new System.Drawing.Point(8, 92);
			this.radDeleteFiles.Size = new System.Drawing.Size(80, 16);
			this.radDeleteFiles.Text = "Delete files";
			this.radDeleteFiles.CheckedChanged += new System.EventHandler(this.radDeleteFiles_CheckedChanged);
			// 
			// radMoveFilesTo
			// 
			this.radMoveFilesTo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.radMoveFilesTo.Location = new System.Drawing.Point(8, 112);
			this.radMoveFilesTo.Size = new System.Drawing.Size(88, 16);
			this.radMoveFilesTo.Text = "Move files to";
			this.radMoveFilesTo.CheckedChanged += new System.EventHandler(this.radMoveFilesTo_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.label7.Location = new System.Drawing.Point(8, 32);
			this.label7.Size = new System.Drawing.Size(64, 32);
			this.label7.Text = "Archive files older than:";
			// 
			// cmbOlderThanUnits
			// 
			this.cmbOlderThanUnits.Items.Add("Months");
			this.cmbOlderThanUnits.Items.Add("Weeks");
			this.cmbOlderThanUnits.Items.Add("Days");
			this.cmbOlderThanUnits.Location = new System.Drawing.Point(132, 36);
			this.cmbOlderThanUnits.Size = new System.Drawing.Size(64, 21);
			// 
			// numOlderThanInterval
			// 
			this.numOlderThanInterval.Location = new System.Drawing.Point(76, 36);
			this.numOlderThanInterval.Maximum = new System.Decimal(new int[] {
			99,
			0,
			0,
			0});
			this.numOlderThanInterval.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numOlderThanInterval.Size = new System.Drawing.Size(48, 20);
			this.numOlderThanInterval.Value = new System.Decimal(new int[] {
			4,
			0,
			0,
			0});
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(8, 72);
			this.label2.Size = new System.Drawing.Size(224, 16);
			this.label2.Text = "Action...";
			// 
			// cmbMoveFilesTo
			// 
			this.cmbMoveFilesTo.Enabled = false;
			this.cmbMoveFilesTo.Location = new System.Drawing.Point(96, 112);
			this.cmbMoveFilesTo.Size = new System.Drawing.Size(108, 21);
			// 
			// frmOptions
			// 
			this.Controls.Add(this.cmbMoveFilesTo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.numOlderThanInterval);
			this.Controls.Add(this.cmbOlderThanUnits);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.radMoveFilesTo);
			this.Controls.Add(this.radDeleteFiles);
			this.Controls.Add(this.tbxAtEachDay);
			this.Controls.Add(this.chkAtEachDay);
			this.Controls.Add(this.numFreeSpace);
			this.Controls.Add(this.lblFreeSpace);
			this.Controls.Add(this.chkFreeSpace);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnDefaults);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label5);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "mAutoArchive";
			this.Closed += new System.EventHandler(this.frmOptions_Closed);
			this.Activated += new System.EventHandler(this.frmOptions_Activated);

		}
		#endregion

		private void frmOptions_Activated(object sender, System.EventArgs e)
		{
			// The root directory is scanned again on every activation, and the list is cleared
			// first so entries are not duplicated.
			System.IO.DirectoryInfo myDirectoryInfo = new System.IO.DirectoryInfo(@"\");
			System.IO.FileAttributes myAttributes =	System.IO.FileAttributes.System | System.IO.FileAttributes.Directory;

			cmbMoveFilesTo.Items.Clear();

			foreach (System.IO.FileSystemInfo myDirectoryInfoItem in myDirectoryInfo.GetFileSystemInfos())
			{
				// Both flags must be set, so a folder that has only the Directory attribute is not
				// offered as a move target.
				if((myDirectoryInfoItem.Attributes & myAttributes) == myAttributes)
				{
					cmbMoveFilesTo.Items.Add(myDirectoryInfoItem.Name);
				}
			}

			// A zero handle means the key could not be opened; then no control is loaded and a
			// warning is shown instead.
			uint handle = myRegistry.OpenKey("HKLM", stAppKey);

			if (handle != 0)
			{
				int OlderThanInterval = myRegistry.ReadDWord(handle, "TimeInterval");
				numOlderThanInterval.Text = OlderThanInterval.ToString();
				
				string OlderThanUnits = myRegistry.ReadString(handle, "TimeUnits");
				cmbOlderThanUnits.Text = OlderThanUnits;

				int MoveFiles = myRegistry.ReadDWord(handle, "MoveFiles");
				// Convert.ToBoolean treats any nonzero DWORD as true, so 0 selects delete and any
				// other value selects move.
				if (Convert.ToBoolean(MoveFiles) == true)
				{
					radDeleteFiles.Checked = false;
					radMoveFilesTo.Checked = true;
					cmbMoveFilesTo.Enabled = true;
				}
				else
				{
					radDeleteFiles.Checked = true;
					radMoveFilesTo.Checked = false;
					cmbMoveFilesTo.Enabled = false;
				}

				string MoveFilesTo = myRegistry.ReadString(handle, "MoveFilesTo");
				

				// set the cmbMoveFilesTo position
				for (int i = 0; i <= cmbMoveFilesTo.Items.Count - 1; i++)
				{
					// The comparison is exact and case-sensitive; if no listed folder matches the
					// stored name, this loop selects nothing.
					if (cmbMoveFilesTo.Items[i].ToString() == MoveFilesTo)
					{
						cmbMoveFilesTo.SelectedIndex = i;
					}
				}

				int FreeSpace = myRegistry.ReadDWord(handle, "WhenSpace");
				if (Convert.ToBoolean(FreeSpace) == true)
				{
					chkFreeSpace.Checked = true;
				   numFreeSpace.Enabled = true;
				}
				else
				{
					chkFreeSpace.Checked = false;
					numFreeSpace.Enabled = false;
				}
				
				int FreeSpaceValue = myRegistry.ReadDWord(handle, "WhenSpaceValue");
				numFreeSpace.Text = FreeSpaceValue.ToString();

				int atDay = myRegistry.ReadDWord(handle, "WhenTime");
				if (Convert.ToBoolean(atDay) == true)
				{
					chkAtEachDay.Checked = true;
					tbxAtEachDay.Enabled = true;
					tbxAtEachDay.BackColor = SystemColors.Window;
				}
				else
				{
					chkAtEachDay.Checked = false;
					tbxAtEachDay.Enabled = false;
					tbxAtEachDay.BackColor = SystemColors.ScrollBar;
				}
			
				string atTime = myRegistry.ReadString(handle, "WhenTimeValue");
				// Expects at least five characters, with hours in the first two and minutes in
				// characters 3 and 4: for example, "23:30" gives Time(23, 30).
				tbxAtEachDay.Time = new ReflectionIT.Time(Convert.ToInt16(atTime.Substring(0,2)), Convert.ToInt16(atTime.Substring(3,2)));

				// The key is closed only on this path, after all eight values have been read.
				myRegistry.CloseKey(handle);
			}
			else
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

		}

		private void radMoveFilesTo_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radMoveFilesTo.Checked == true)
			{
				cmbMoveFilesTo.Enabled = true;
			}
			else
				cmbMoveFilesTo.Enabled = false;
		
		}

		/// <summary>
		/// Handles only the checked case; radMoveFilesTo_CheckedChanged enables the combo again
		/// when the other button becomes checked.
		/// </summary>
		private void radDeleteFiles_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radDeleteFiles.Checked == true)
			{
				cmbMoveFilesTo.Enabled = false;
			}
		}

		private void chkFreeSpace_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkFreeSpace.Checked == true)
			{
				numFreeSpace.Enabled = true;
				lblFreeSpace.Enabled = true;
			}
			else
			{
				numFreeSpace.Enabled = false;
				lblFreeSpace.Enabled = false;
			}
		}

		/// <summary>
		/// The back colour is switched together with Enabled so the time box looks grey while it is
		/// inactive, matching its designer state.
		/// </summary>
		private void chkAtEachDay_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAtEachDay.Checked == true)
			{
				tbxAtEachDay.Enabled = true;
				tbxAtEachDay.BackColor = SystemColors.Window;
			}
			else
			{
				tbxAtEachDay.Enabled = false;
				tbxAtEachDay.BackColor = SystemColors.ScrollBar;
			}
		}

		private void frmOptions_Closed(object sender, System.EventArgs e)
		{

			// Saves whatever the controls hold at close, so values set by hand or by btnDefaults
			// reach the registry only here.
			uint handle = myRegistry.OpenKey("HKLM", stAppKey);

			if (handle != 0)
			{
				string tempSwitch = System.Convert.ToString(System.Convert.ToChar(System.Convert.ToInt32(numOlderThanInterval.Value)));
				myRegistry.WriteString(handle, "TimeInterval", "REG_DWORD", tempSwitch);

				tempSwitch = cmbOlderThanUnits.Text;
				myRegistry.WriteString(handle, "TimeUnits", "REG_SZ", tempSwitch);

				// Convert.ToInt32 turns the flag into 1 or 0, which is then packed the same way as
				// the numbers.
				tempSwitch = System.Convert.ToString(System.Convert.ToChar(System.Convert.ToInt32(radMoveFilesTo.Checked)));
				myRegistry.WriteString(handle, "MoveFiles", "REG_DWORD", tempSwitch);

				tempSwitch = cmbMoveFilesTo.Text;
				myRegistry.WriteString(handle, "MoveFilesTo", "REG_SZ", tempSwitch);

				tempSwitch = System.Convert.ToString(System.Convert.ToChar(System.Convert.ToInt32(chkFreeSpace.Checked)));
				myRegistry.WriteString(handle, "WhenSpace", "REG_DWORD", tempSwitch);

				tempSwitch = System.Convert.ToString(System.Convert.ToChar(System.Convert.ToInt32(numFreeSpace.Value)));
				myRegistry.WriteString(handle, "WhenSpaceValue", "REG_DWORD", tempSwitch);

				tempSwitch = System.Convert.ToString(System.Convert.ToChar(System.Convert.ToInt32(chkAtEachDay.Checked)));
				myRegistry.WriteString(handle, "WhenTime", "REG_DWORD", tempSwitch);

				// frmOptions_Activated parses this text by position, so it must keep the
				// hours-in-characters-0-1, minutes-in-3-4 shape, for example 23:30.
				tempSwitch = tbxAtEachDay.Time.ToString();
				myRegistry.WriteString(handle, "WhenTimeValue", "REG_SZ", tempSwitch);

				myRegistry.CloseKey(handle);
			}
			else
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		private void btnDefaults_Click(object sender, System.EventArgs e)
		{
			string message = "Reset to Default Values?";
			string caption = "mAutoArchive";
			DialogResult result;

			// Displays the MessageBox.
			result = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			// The defaults match the designer's starting values. They change only the controls,
			// and are saved when the form closes.
			if ( result == DialogResult.Yes )
			{
				numOlderThanInterval.Text = "4";
				cmbOlderThanUnits.Text = "Weeks";
				radDeleteFiles.Checked = true;
				radMoveFilesTo.Checked = false;
				cmbMoveFilesTo.Text = "";
				// Setting Checked fires the CheckedChanged handlers, which re-enable the free
				// space and time inputs.
				chkFreeSpace.Checked = true;
				numFreeSpace.Text = "5";
				chkAtEachDay.Checked = true;
				tbxAtEachDay.Time = new ReflectionIT.Time(23, 30);
			}
		}
	}
}
