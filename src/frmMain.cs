/*
 * Runs a Windows CE tray program that deletes or moves old files out of chosen folders, either at
 * a set time of day or when free storage falls to a limit. Settings, folder check states and
 * menu-disable flags come from an HKLM key that is reopened on each use. A hashed install date
 * kept under HKCR, together with the registration check, decides whether the trial has expired and
 * whether the 5-second timer may run. Each tick compares the clock and free space with the
 * settings, runs myArchiver when a trigger fires, and reschedules the system wake-up. myArchiver
 * rebuilds the folder tree, restores its checks from the registry, and passes each checked folder
 * to the mover or the deleter, logging each file it handles.
 */
#region Using Directives

using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

using EvveRix;

#endregion

namespace mAutoArchive
{
	public class frmMain : System.Windows.Forms.Form
	{

		#region Shared stuff

		/// <summary>
		/// Expected prefix of the unhashed registration string; only its first myApp.Length
		/// characters are compared, ignoring case.
		/// </summary>
		public const string myApp = "mAutoArch";
		/// <summary>
		/// HKLM key holding all settings: the disable flags, the archive rules, and one value per
		/// tree node named by that node's full path.
		/// </summary>
		public const string stAppKey = @"\Software\EvveRix.co.uk\mAutoArch";
		/// <summary>
		/// HKCR key under which the hashed install date is kept as value "Date"; frmMain_Activated
		/// creates it when it cannot be opened.
		/// </summary>
		public const string stRegKey = @"\CLSID\{223853C7-116B-4d33-BB89-27473263A4ED}\InprocServer32";

		/// <summary>
		/// Shell special-folder ids for SHGetSpecialFolderPath; only CSIDL_PERSONAL is used in this
		/// file.
		/// </summary>
		public const uint CSIDL_PROGRAMS = 0x0002;
		public const uint CSIDL_PERSONAL= 0x0005;
		public const uint CSIDL_FAVOURITES = 0x0006;
		public const uint CSIDL_STARTUP = 0x0007;
		public const uint CSIDL_RECENT = 0x0008;
		public const uint CSIDL_STARTMENU = 0x000b;
		public const uint CSIDL_DESKTOPDIRECTORY = 0x0010;
		public const uint CSIDL_FONTS= 0x0014;
		public const uint CSIDL_APPLICATIONDATA = 0x001a;
		public const uint CSIDL_WINDOWS = 0x0024;
		public const uint CSIDL_PROGRAMFILES = 0x0026;

		/// <summary>
		/// Field order and ushort widths follow the Win32 SYSTEMTIME layout, which CeRunAppAtTime
		/// reads through the ref argument, so fields must not be reordered.
		/// </summary>
		public struct SystemTime 
		{
			public ushort wYear;
			public ushort wMonth;
			public ushort wDayOfWeek;
			public ushort wDay;
			public ushort wHour;
			public ushort wMinute;
			public ushort wSecond; 
			public ushort wMilliseconds;
		}
		
		[System.Runtime.InteropServices.DllImport("coredll", SetLastError=true)] 
		static extern bool CeRunAppAtTime(string pwszAppName, ref SystemTime lpSystemTime); 

		/// <summary>
		/// Binds the same native entry point with a byte array, so that null can be passed as the
		/// time; mnuToolsExit_Click uses this to clear the scheduled start for stAppPath.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint="CeRunAppAtTime", SetLastError=true)] 
		static extern bool CeRunAppAtTimeCancel(string pwszAppName, Byte[] lpTime); 

		[DllImport("coredll.dll")] 
		public extern static IntPtr FindWindow(string lpClassName, string lpWindowName); 

		[DllImport("coredll.dll", CharSet=CharSet.Unicode)]
		internal static extern int SetForegroundWindow(IntPtr hWnd);

		[DllImport("coredll.dll", CharSet=CharSet.Unicode, SetLastError=true)] 
		public static extern int SHGetSpecialFolderPath(int hwndOwner, System.Text.StringBuilder lpszPath, uint nFolder, int fCreate); 

		#endregion

		#region Form stuff

		public string stAppPath;					// path to application for wake up event
		private EvveRix.MyNotifyIcon.MyNotifyIcon myNotifyIcon;
		private EvveRix.MyRegistration.MyRegistration myRegistration;
		private EvveRix.MyRegistry.MyRegistry myRegistry;
		private EvveRix.MyMemoryStatus.MyMemoryStatus myMemoryStatus;
		/// <summary>
		/// Holds the date exactly as stored, still hashed; an empty string means no install date
		/// has been written yet.
		/// </summary>
		public string stDate;						// install/trial date
		public string stRegistration;				// registration number
		public string stSwitch;						// command line switch
		public bool boVisibility;					// true if form is on top
		/// <summary>
		/// Nonzero restricts the tree to the My Documents folder; zero lists every root folder (see
		/// myBuildTree).
		/// </summary>
		public int inMyDocsOnly;					// set to 1 if only my documents is to be archived
		/// <summary>
		/// Both timer triggers require this to be more than 60 seconds in the past, so one archive
		/// run is not repeated within the same matching minute.
		/// </summary>
		public DateTime daLastArchive;				// date and time of last archive
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuToolsExit;
		private System.Windows.Forms.MenuItem mnuToolsOptions;
		private System.Windows.Forms.Label lblRegistered;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.Label lblTrialTimeRemaining;
		private System.Windows.Forms.Label lblThisSoftwareIs;
		private System.Windows.Forms.MenuItem mnuToolsRegistration;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.TreeView treeFolders;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.Timer Timer;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuToolsArchiveNow;
		internal System.Windows.Forms.Label lblStatus;
		internal System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.Button btnSelectAll;
		private System.Windows.Forms.Button btnClearAll;
		private System.Windows.Forms.Label label1;

		public frmMain(string stArg)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Stored for later use; nothing in this class reads it.
			stSwitch = stArg;

			myNotifyIcon = new EvveRix.MyNotifyIcon.MyNotifyIcon();
			myRegistry = new EvveRix.MyRegistry.MyRegistry();
			myRegistration = new EvveRix.MyRegistration.MyRegistration();
			// Clicking the tray icon is the only way shown here to make the hidden form visible
			// again.
			myNotifyIcon.Click += new EventHandler(myNotifyIcon_Click);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion

		#region Form Designer stuff

		/// <summary>
		/// The form caption set here must stay "mAutoArchive", because Main and myNotifyIcon_Click
		/// find the running window by that caption. The timer is created disabled;
		/// frmMain_Activated turns it on once the trial or registration check passes.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuTools = new System.Windows.Forms.MenuItem();
			this.mnuToolsArchiveNow = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuToolsOptions = new System.Windows.Forms.MenuItem();
			this.mnuToolsRegistration = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mnuToolsExit = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.treeFolders = new System.Windows.Forms.TreeView();
			this.lblRegistered = new System.Windows.Forms.Label();
			this.lblDays = new System.Windows.Forms.Label();
			this.lblTrialTimeRemaining = new System.Windows.Forms.Label();
			this.lblThisSoftwareIs = new System.Windows.Forms.Label();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.Timer = new System.Windows.Forms.Timer();
			this.lblStatus = new System.Windows.Forms.Label();
			this.txtStatus = new System.Windows.Forms.TextBox();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.btnClearAll = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();

			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuTools);
			this.mainMenu1.MenuItems.Add(this.mnuHelp);

			// 
			// mnuTools
			// 
			this.mnuTools.MenuItems.Add(this.mnuToolsArchiveNow);
			this.mnuTools.MenuItems.Add(this.menuItem1);
			this.mnuTools.MenuItems.Add(this.mnuToolsOptions);
			this.mnuTools.MenuItems.Add(this.mnuToolsRegistration);
			this.mnuTools.MenuItems.Add(this.menuItem5);
			this.mnuTools.MenuItems.Add(this.mnuToolsExit);
			this.mnuTools.Text = "&Tools";

			// 
			// mnuToolsArchiveNow
			// 
			this.mnuToolsArchiveNow.Text = "&Archive Now!";
			this.mnuToolsArchiveNow.Click += new System.EventHandler(this.mnuToolsArchiveNow_Click);

			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";

			// 
			// mnuToolsOptions
			// 
			this.mnuToolsOptions.Text = "&Options...";
			this.mnuToolsOptions.Click += new System.EventHandler(this.mnuToolsOptions_Click);

			// 
			// mnuToolsRegistration
			// 
			this.mnuToolsRegistration.Text = "&Registration...";
			this.mnuToolsRegistration.Click += new System.EventHandler(this.mnuToolsRegistration_Click);

			// 
			// menuItem5
			// 
			this.menuItem5.Text = "-";

			// 
			// mnuToolsExit
			// 
			this.mnuToolsExit.Text = "E&xit";
			this.mnuToolsExit.Click += new System.EventHandler(this.mnuToolsExit_Click);

			// 
			// mnuHelp
			// 
			this.mnuHelp.MenuItems.Add(this.mnuHelpAbout);
			this.mnuHelp.Text = "&Help";

			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Text = "&About mAutoArchive...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
		
			// 
			// treeFolders
			// 
			this.treeFolders.CheckBoxes = true;
			this.treeFolders.ImageIndex = -1;
			this.treeFolders.Location = new System.Drawing.Point(8, 24);
			this.treeFolders.SelectedImageIndex = -1;
			this.treeFolders.Size = new System.Drawing.Size(224, 144);
			this.treeFolders.AfterCheck+=new TreeViewEventHandler(treeFolders_AfterCheck);
			this.treeFolders.AfterSelect+=new TreeViewEventHandler(treeFolders_AfterSelect);

			// 
			// lblRegistered
			// 
			this.lblRegistered.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblRegistered.Location = new System.Drawing.Point(88, 232);
			this.lblRegistered.Size = new System.Drawing.Size(144, 16);
			this.lblRegistered.Text = "Unregistered";
			this.lblRegistered.Visible = false;

			// 
			// lblDays
			// 
			this.lblDays.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblDays.Location = new System.Drawing.Point(112, 248);
			this.lblDays.Size = new System.Drawing.Size(120, 16);
			this.lblDays.Text = "15 days";
			this.lblDays.Visible = false;

			// 
			// lblTrialTimeRemaining
			// 
			this.lblTrialTimeRemaining.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblTrialTimeRemaining.Location = new System.Drawing.Point(8, 248);
			this.lblTrialTimeRemaining.Size = new System.Drawing.Size(112, 16);
			this.lblTrialTimeRemaining.Text = "Trial time remaining:";
			this.lblTrialTimeRemaining.Visible = false;

			// 
			// lblThisSoftwareIs
			// 
			this.lblThisSoftwareIs.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblThisSoftwareIs.Location = new System.Drawing.Point(8, 232);
			this.lblThisSoftwareIs.Size = new System.Drawing.Size(88, 16);
			this.lblThisSoftwareIs.Text = "This software is";
			this.lblThisSoftwareIs.Visible = false;

			// 
			// Timer
			// 
			this.Timer.Interval = 5000;
			this.Timer.Tick+=new EventHandler(Timer_Tick);

			// 
			// lblStatus
			// 
			this.lblStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblStatus.Location = new System.Drawing.Point(8, 176);
			this.lblStatus.Size = new System.Drawing.Size(40, 16);
			this.lblStatus.Text = "Status:";

			// 
			// txtStatus
			// 
			this.txtStatus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtStatus.Location = new System.Drawing.Point(48, 174);
			this.txtStatus.ReadOnly = true;
			this.txtStatus.Size = new System.Drawing.Size(184, 21);
			this.txtStatus.Text = "-";

			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnSelectAll.Location = new System.Drawing.Point(16, 200);
			this.btnSelectAll.Size = new System.Drawing.Size(64, 24);
			this.btnSelectAll.Text = "Select All";
			this.btnSelectAll.Click+=new EventHandler(btnSelectAll_Click);

			// 
			// btnClearAll
			// 
			this.btnClearAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnClearAll.Location = new System.Drawing.Point(160, 200);
			this.btnClearAll.Size = new System.Drawing.Size(64, 24);
			this.btnClearAll.Text = "Clear All";
			this.btnClearAll.Click+=new EventHandler(btnClearAll_Click);

			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(224, 16);
			this.label1.Text = "Archive files from the following folders...";

			// 
			// frmMain
			// 
			this.ClientSize = new System.Drawing.Size(498, 270);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClearAll);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.txtStatus);
			this.Controls.Add(this.lblRegistered);
			this.Controls.Add(this.lblDays);
			this.Controls.Add(this.lblTrialTimeRemaining);
			this.Controls.Add(this.lblThisSoftwareIs);
			this.Controls.Add(this.treeFolders);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Menu = this.mainMenu1;
			this.Text = "mAutoArchive";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
		}

		#endregion

		#endregion

		#region Static main function

		/// <summary>
		/// Allows a single instance: if a window captioned "mAutoArchive" already exists, it is
		/// brought forward and this process exits without creating a form. Only the first
		/// command-line argument is kept.
		/// </summary>
		static void Main(string[] stArgArray) 
		{
			string stArg = "";
			if(stArgArray.Length > 0)
			{
				stArg = stArgArray[0];
			}

			// see if there's already a form instance running
			IntPtr hWnd = FindWindow(null, "mAutoArchive");
			// FindWindow returns a zero handle when no such window exists.
			if(hWnd.ToInt32() == 0)
			{
				Application.Run(new frmMain(stArg));
			}
			else
			{
				SetForegroundWindow(hWnd);
			}
		}

		#endregion

		#region Menu sub routines

		private void mnuToolsOptions_Click(object sender, System.EventArgs e)
		{
			Form frmOptions = new frmOptions();
			frmOptions.Show();
		}

		private void mnuToolsRegistration_Click(object sender, System.EventArgs e)
		{
			Form frmRegistration = new frmRegistration();
			frmRegistration.Show();
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			Form frmAbout = new frmAbout();
			frmAbout.Show();
		}

		private void mnuToolsExit_Click(object sender, System.EventArgs e)
		{
			// destroy the notify icon
			myNotifyIcon.Remove();
			// Clears the scheduled wake-up so the program is not started again after exiting. This
			// relies on stAppPath, which frmMain_Load has already set.
			CeRunAppAtTimeCancel(stAppPath, null);
			// frmMain_Closing cancels every close, so it is detached first; otherwise
			// Application.Exit could not close the form.
			this.Closing -= new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			Application.Exit();
		}

		#endregion

		#region Form sub routines

		/// <summary>
		/// Runs on every activation: it rebuilds the tree, applies the menu-disable flags, and then
		/// settles the registration or trial state. That state decides whether the timer, and with
		/// it all automatic archiving, is running.
		/// </summary>
		private void frmMain_Activated(object sender, System.EventArgs e)
		{
			myBuildTree();
			
			uint uiHandle = myRegistry.OpenKey("HKCR", stRegKey);		// open key
			// A zero handle means the key could not be opened; in that case the key is created and
			// the install date is treated as absent, which leads to the first-run branch below.
			if(uiHandle != 0)
			{
				// read install/trial date
				stDate = myRegistry.ReadString(uiHandle, "Date");
			}
			else
			{
				// create key
				myRegistry.CreateKey("HKCR", stRegKey);
				stDate = "";
			}
			myRegistry.CloseKey(uiHandle);
			
			uiHandle = myRegistry.OpenKey("HKLM", stAppKey);		// open key
			if(uiHandle != 0)
			{
				// read registration number from registry
				stRegistration = myRegistry.ReadString(uiHandle, "Registration");
				int inDisableArchiveNow = myRegistry.ReadDWord(uiHandle, "DisableArchiveNow");
				int inDisableOptions = myRegistry.ReadDWord(uiHandle, "DisableOptions");
				int inDisableRegistration = myRegistry.ReadDWord(uiHandle, "DisableRegistration");
				int inDisableExit = myRegistry.ReadDWord(uiHandle, "DisableExit");
				int inDisableAbout = myRegistry.ReadDWord(uiHandle, "DisableAbout");
				
				// Each flag is a DWORD where any nonzero value disables the matching menu item and
				// zero enables it.
				if(Convert.ToBoolean(inDisableArchiveNow))
				{
					mnuToolsArchiveNow.Enabled = false;
				}
				else
				{
					mnuToolsArchiveNow.Enabled = true;
				}

				if(Convert.ToBoolean(inDisableOptions))
				{
					mnuToolsOptions.Enabled = false;
				}
				else
				{
					mnuToolsOptions.Enabled = true;
				}

				if(Convert.ToBoolean(inDisableRegistration))
				{
					mnuToolsRegistration.Enabled = false;
				}
				else
				{
					mnuToolsRegistration.Enabled = true;
				}
				
				if(Convert.ToBoolean(inDisableExit))
				{
					mnuToolsExit.Enabled = false;
				}
				else
				{
					mnuToolsExit.Enabled = true;
				}

				if(Convert.ToBoolean(inDisableAbout))
				{
					mnuHelpAbout.Enabled = false;
				}
				else
				{
					mnuHelpAbout.Enabled = true;
				}

				this.Refresh();
				myRegistry.CloseKey(uiHandle);
			}
			else
			{
				// Without the settings key nothing can run, so the timer and Archive Now are
				// switched off and the registration and trial logic is skipped.
				txtStatus.Text = "Missing registry key. Please re-install software.";
				Timer.Enabled = false;
				mnuToolsArchiveNow.Enabled = false;
				return;
			}

			// decode software registration number
			if(stRegistration != "")
			{
				try
				{
					string stRegInfo = myRegistration.UnHash(stRegistration);
					string stExpected = myApp;
					string stRegName = stRegInfo;
					// Compares the first 9 characters (the length of "mAutoArch") of the decoded
					// string with myApp, ignoring case. For example, a decoded "MAUTOARCH-1234"
					// matches and returns 0. Any exception thrown while decoding counts as
					// unregistered.
					int inReturned = String.Compare(stExpected, 0, stRegName, 0, myApp.Length, true, System.Globalization.CultureInfo.InvariantCulture);
					if(inReturned == 0)
					{
						// display registered
						lblThisSoftwareIs.Visible = false;
						lblRegistered.Visible = false;
						lblTrialTimeRemaining.Visible = false;
						lblDays.Visible = false;
						lblRegistered.Text = "Registered";
						if(!Timer.Enabled)
						{
							Timer.Enabled = true;
						}
					}
					else
					{
						// display unregistered
						lblRegistered.Text = "Unregistered";
					}
				}
				catch
				{
					// display unregistered
					lblRegistered.Text = "Unregistered";
				}				
			}

			// The trial branch is driven by the label text, so the text set above doubles as the
			// registered state.
			if(lblRegistered.Text == "Unregistered")
			{
				lblThisSoftwareIs.Visible = true;
				lblRegistered.Visible = true;
				lblTrialTimeRemaining.Visible = true;
				lblDays.Visible = true;
				
				if(stDate != "")
				{
					// trial mode period, check how long left
					string stInstallDate;
					DateTime daInstallDate;
					DateTime daToday;
					TimeSpan tsDaysInMode;
					
					stInstallDate = myRegistration.UnHash(stDate);
					daInstallDate = Convert.ToDateTime(stInstallDate);
					// Today is passed through the short-date string form, just as the stored date
					// was when it was written, so both dates parse under the same format.
					daToday = Convert.ToDateTime(DateTime.Today.ToShortDateString());
					tsDaysInMode = daToday.Subtract(daInstallDate);

					// For example, installed 10 days ago gives "5 days" with the timer on. On day
					// 15 the label reads "0 days" but archiving still runs. From day 16 the timer
					// and Archive Now are both off.
					if(tsDaysInMode.Days > 15)
					{
						// display 0 days
						lblDays.Text = "0 days";
						Timer.Enabled = false;
						mnuToolsArchiveNow.Enabled = false;
					}
					else
					{
						// display
						lblDays.Text = Convert.ToString(15 - tsDaysInMode.Days)+" days";
						Timer.Enabled = true;
					}
				}
				else
				{	
					// install: first ever run, set date
					string stToday = DateTime.Today.ToShortDateString();
					string stHash = myRegistration.Hash(stToday);
					uiHandle = 0;
					uiHandle = myRegistry.OpenKey("HKCR", stRegKey);		// open key
					if(uiHandle != 0)
					{
						myRegistry.WriteString(uiHandle, "Date", "REG_SZ", stHash);
						myRegistry.CloseKey(uiHandle);
					}

					Timer.Enabled = true;
				}
			}
		}

		private void frmMain_Deactivate(object sender, System.EventArgs e)
		{
			boVisibility = false;
		}

		/// <summary>
		/// Cancelling every close keeps the program alive in the tray; only the Exit menu item
		/// detaches this handler.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// The form starts hidden behind the tray icon, and the next wake-up is scheduled at once
		/// from the stored time.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			myNotifyIcon.Add();
			this.Visible = false;
			boVisibility = false;
			// The executable's path is used both as the wake-up target and as the prefix for
			// the log file name.
			stAppPath = System.Reflection.Assembly.GetExecutingAssembly().Location; 

			// No archive has run yet, so a start by the wake-up at the set time archives at once.
			daLastArchive = DateTime.MinValue;
			myBuildTree();
			mySetWakeUp();
		}

		private void myNotifyIcon_Click(object sender, System.EventArgs e)
		{
			// get the handle to this instance
			IntPtr hWnd = FindWindow(null, "mAutoArchive");

			// display main form
			this.Visible = true;
			boVisibility = true;

			// set as foreground
			SetForegroundWindow(hWnd);
		}

		#endregion

		#region Other sub routines

		private void treeFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			
		}

		/// <summary>
		/// Sets each node's check from the DWORD stored under a value named by the node's FullPath,
		/// where any nonzero value means checked. It walks the same five levels that myBuildTree
		/// creates. myBuildTree clears the tree, so this method is what restores the user's
		/// choices.
		/// </summary>
		private void myPopulateTree()
		{
			string stPath = "";
			
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				int inValue;
				foreach(TreeNode firstNode in treeFolders.Nodes)
				{
					stPath = firstNode.FullPath;
					inValue = myRegistry.ReadDWord(uiHandle, stPath);
					firstNode.Checked = Convert.ToBoolean(inValue);

					foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
					{
						stPath = node.FullPath;
						inValue = myRegistry.ReadDWord(uiHandle, stPath);
						node.Checked = Convert.ToBoolean(inValue);

						foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
						{
							stPath = secondNode.FullPath;
							inValue = myRegistry.ReadDWord(uiHandle, stPath);
							secondNode.Checked = Convert.ToBoolean(inValue);

							foreach(TreeNode thirdNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes)
							{
								stPath = thirdNode.FullPath;
								inValue = myRegistry.ReadDWord(uiHandle, stPath);
								thirdNode.Checked = Convert.ToBoolean(inValue);

								foreach(TreeNode fourthNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes[thirdNode.Index].Nodes)
								{
									stPath = fourthNode.FullPath;
									inValue = myRegistry.ReadDWord(uiHandle, stPath);
									fourthNode.Checked = Convert.ToBoolean(inValue);
								}
							}
						}
					}
				}
				myRegistry.CloseKey(uiHandle);			
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Fills the tree with root folders plus four levels below them; deeper folders are not
		/// listed and cannot be selected. Root nodes hold the full name (for example "\My
		/// Documents") while child nodes hold only their own name. FullPath joins them with the
		/// tree's path separator (a backslash by default) into a usable path such as "\My
		/// Documents\Work", which is also the registry value name for that node.
		/// </summary>
		private void myBuildTree()
		{
			System.Text.StringBuilder lpszPath = new System.Text.StringBuilder(260);	// MAX_PATH
			SHGetSpecialFolderPath(0, lpszPath, CSIDL_PERSONAL, 0);
			string stFolderPath = lpszPath.ToString();
			
			// With the backslashes removed, "\My Documents" becomes the search pattern "My
			// Documents", so only that folder matches at the root. If the settings key cannot be
			// opened, this restriction stays in place.
			string stSearchString = stFolderPath.Replace(@"\", "");
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				inMyDocsOnly = myRegistry.ReadDWord(uiHandle, "MyDocsOnly");
				myRegistry.CloseKey(uiHandle);
				
				if(!Convert.ToBoolean(inMyDocsOnly))
				{
					stFolderPath = @"\";
					stSearchString = @"*";
				}
			}
			
			// Clearing discards every check state; myPopulateTree at the end restores them from
			// the registry.
			treeFolders.Nodes.Clear();
			DirectoryInfo dirInfo = new DirectoryInfo(@"\");

			// add root folders first
			FileSystemInfo[] fileAndDir = dirInfo.GetDirectories(stSearchString);
			foreach( FileSystemInfo fileDir in fileAndDir)
			{
				treeFolders.Nodes.Add(new TreeNode(fileDir.FullName));
			}

			// get root folder subfolders
			foreach(TreeNode node in treeFolders.Nodes)
			{
				stFolderPath = node.FullPath;
				dirInfo = new DirectoryInfo(stFolderPath);
				fileAndDir = dirInfo.GetDirectories("*");
				foreach( FileSystemInfo fileDir in fileAndDir)
				{
					node.Nodes.Add(new TreeNode(fileDir.Name));
				}
			}

			// get second level subfolders
			foreach(TreeNode firstNode in treeFolders.Nodes)
			{
				foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
				{
					stFolderPath = node.FullPath;
					dirInfo = new DirectoryInfo(stFolderPath);
					fileAndDir = dirInfo.GetDirectories("*");
					foreach( FileSystemInfo fileDir in fileAndDir)
					{
						node.Nodes.Add(new TreeNode(fileDir.Name));
					}
				}
			}

			// get third level subfolders
			foreach(TreeNode firstNode in treeFolders.Nodes)
			{
				foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
				{
					foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
					{
						stFolderPath = secondNode.FullPath;
						dirInfo = new DirectoryInfo(stFolderPath);
						fileAndDir = dirInfo.GetDirectories("*");
						foreach( FileSystemInfo fileDir in fileAndDir)
						{
							secondNode.Nodes.Add(new TreeNode(fileDir.Name));
						}
					}
				}
			}

			// get fourth level subfolders
			foreach(TreeNode firstNode in treeFolders.Nodes)
			{
				foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
				{
					foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
					{
						foreach(TreeNode thirdNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes)
						{
							stFolderPath = thirdNode.FullPath;
							dirInfo = new DirectoryInfo(stFolderPath);
							fileAndDir = dirInfo.GetDirectories("*");
							foreach( FileSystemInfo fileDir in fileAndDir)
							{
								thirdNode.Nodes.Add(new TreeNode(fileDir.Name));
							}
						}
					}
				}
			}
			myPopulateTree();
		}

		/// <summary>
		/// Rebuilds the tree so that the checks and folders are current, computes the age limit,
		/// and then handles each checked node on its own. Only files directly inside a checked
		/// folder are touched, so checking a parent does not cover its children. The timer is
		/// turned back on at the end in every case, undoing the disable set by Timer_Tick before
		/// the call.
		/// </summary>
		private void myArchiver()
		{
			myBuildTree();

			// read timeout value
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				int inTimeInterval = myRegistry.ReadDWord(uiHandle, "TimeInterval");
				string stTimeUnits = myRegistry.ReadString(uiHandle, "TimeUnits");
				DateTime daToday = DateTime.Now; 
				// One year is the fallback when TimeUnits is none of "Days", "Weeks" or "Months".
				DateTime daCutOff = daToday.AddYears(1);
				switch(stTimeUnits)
				{
					case "Days":
						daCutOff = daToday.AddDays(inTimeInterval);
						break;
				
					case "Weeks":
						daCutOff = daToday.AddDays(inTimeInterval*7);
						break;
				
					case "Months":
						daCutOff = daToday.AddMonths(inTimeInterval);
						break;
				}

				// The span is measured forward and then subtracted backward. For example, 2 Weeks
				// gives 14 days, so files last written 14 or more days ago are taken. For months
				// the span depends on the current date: AddMonths(1) from 31 January lands on the
				// last day of February, giving 28 or 29 days.
				TimeSpan tsDays = daCutOff.Subtract(daToday);
				DateTime daOldest = daToday.Subtract(tsDays);

				int inMoveFiles = myRegistry.ReadDWord(uiHandle, "MoveFiles");
				string stMoveFilesTo = myRegistry.ReadString(uiHandle, "MoveFilesTo");
			
				// write output
				try
				{
					// The log file's name is the executable's full path with "logfile.txt"
					// appended. It is opened with append false, so each run overwrites the
					// previous log; later writes append to it.
					StreamWriter sw = new StreamWriter(stAppPath+"logfile.txt", false);
					sw.WriteLine("mAutoArchive logfile");
					sw.WriteLine("");
					sw.WriteLine("Archive started: "+DateTime.Now.ToString());
					sw.WriteLine("");
					sw.Close();
				}
				catch
				{
					// io error writing logfile, eat it
				}

				// select all checked nodes
				// and move/ delete
				string stPath = "";
				foreach(TreeNode firstNode in treeFolders.Nodes)
				{
					stPath = firstNode.FullPath;
					if( firstNode.Checked)
					{
						if(Convert.ToBoolean(inMoveFiles))
						{
							myFileMover(stPath, stMoveFilesTo, daOldest);
						}
						else
						{
							myFileDeleter(stPath, daOldest);
						}
					}

					foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
					{
						stPath = node.FullPath;
						if( node.Checked)
						{
							if(Convert.ToBoolean(inMoveFiles))
							{
								myFileMover(stPath, stMoveFilesTo, daOldest);
							}
							else
							{
								myFileDeleter(stPath, daOldest);
							}
						}

						foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
						{
							stPath = secondNode.FullPath;
							if(secondNode.Checked)
							{
								if(Convert.ToBoolean(inMoveFiles))
								{
									myFileMover(stPath, stMoveFilesTo, daOldest);
								}
								else
								{
									myFileDeleter(stPath, daOldest);
								}
							}

							foreach(TreeNode thirdNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes)
							{
								stPath = thirdNode.FullPath;
								if(thirdNode.Checked)
								{
									if(Convert.ToBoolean(inMoveFiles))
									{
										myFileMover(stPath, stMoveFilesTo, daOldest);
									}
									else
									{
										myFileDeleter(stPath, daOldest);
									}
								}

								foreach(TreeNode fourthNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes[thirdNode.Index].Nodes)
								{
									stPath =  fourthNode.FullPath;
									if(fourthNode.Checked)
									{
										if(Convert.ToBoolean(inMoveFiles))
										{
											myFileMover(stPath, stMoveFilesTo, daOldest);
										}
										else
										{
											myFileDeleter(stPath, daOldest);
										}
									}
								}
							}
						}
					}
				}

				// write output
				try
				{
					StreamWriter sw = new StreamWriter(stAppPath+"logfile.txt", true);
					sw.WriteLine("");
					sw.WriteLine("Archive completed: "+DateTime.Now.ToString());
					sw.Close();
				}
				catch
				{
					// io error writing logfile, eat it
				}

				// This also overwrites any "Moving..." text set by myFileMover.
				txtStatus.Text = "Last archive: "+DateTime.Now.ToString();
				daLastArchive = DateTime.Now;
				myRegistry.CloseKey(uiHandle);
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
			Timer.Enabled = true;
		}

		/// <summary>
		/// Only entries in this folder whose last write time is at or before daOldest are moved.
		/// Each file goes to a path under stMoveFilesTo\mAutoArchive that repeats its source path,
		/// and each successful move is logged.
		/// </summary>
		private void myFileMover(string stPath, string stMoveFilesTo, DateTime daOldest)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(stPath);
			foreach(FileSystemInfo fileInfo in directoryInfo.GetFileSystemInfos())
			{
				// Folders are skipped, whatever other attributes they have. Every other entry is
				// treated as a file.
				if ((fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
				{
					if(fileInfo.LastWriteTime <= daOldest)
					{
						txtStatus.Text = "Moving...";
						FileInfo finfOldFile = new FileInfo(fileInfo.FullName);
						// CreateDirectory builds every missing level of the mirrored folder and
						// does nothing if it already exists.
						Directory.CreateDirectory(stMoveFilesTo+@"\mAutoArchive\"+stPath);

						// if it exists, delete it
						if(File.Exists(stMoveFilesTo+@"\mAutoArchive\"+fileInfo.FullName))
						{
							try
							{
								File.Delete(stMoveFilesTo+@"\mAutoArchive\"+fileInfo.FullName);
							}
							catch
							{
							}
						}
						
						// move file
						try
						{
							// A file that can't be moved is left out of the log.
							finfOldFile.MoveTo( stMoveFilesTo+@"\mAutoArchive\"+fileInfo.FullName);
						}
						catch
						{
							continue;
						}
						
						try
						{
							StreamWriter sw = new StreamWriter(stAppPath+"logfile.txt", true);
							sw.WriteLine(fileInfo.FullName+ " moved");
							sw.Close();
						}
						catch
						{
							// io error writing logfile, eat it
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like myFileMover, except that old files are deleted outright and logged as
		/// deleted.
		/// </summary>
		private void myFileDeleter(string stPath, DateTime daOldest)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(stPath);
			foreach(FileSystemInfo fileInfo in directoryInfo.GetFileSystemInfos())
			{
				if ((fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
				{
					if(fileInfo.LastWriteTime <= daOldest)
					{
						try
						{
							// A file that can't be deleted is left out of the log.
							fileInfo.Delete();
						}
						catch
						{
							continue;
						}

						try
						{
							StreamWriter sw = new StreamWriter(stAppPath+"logfile.txt", true);
							sw.WriteLine(fileInfo.FullName + " deleted");
							sw.Close();
						}
						catch
						{
							// io error writing logfile, eat it
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks the OS to start this executable at the next occurrence of WhenTimeValue. It is
		/// called from frmMain_Load and from every timer tick, so a changed setting takes effect
		/// within one tick.
		/// </summary>
		private void mySetWakeUp()
		{
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				// convert between application timed
				// and wake up
				string timeValue = myRegistry.ReadString(uiHandle, "WhenTimeValue");
				// WhenTimeValue is read as hour in characters 0–1 and minute in characters 3–4,
				// for example "07:30".
				int inHour = Convert.ToInt16(timeValue.Substring(0, 2));
				int inMinute = Convert.ToInt16(timeValue.Substring(3, 2));
				int inSetAt = inHour * 60 + inMinute;
				int inCurrent = DateTime.Now.Hour * 60 + DateTime.Now.Minute;

				DateTime daWakeDay = DateTime.Now;
				// Minutes since midnight are compared. With the set time 07:30 (450) and now 08:00
				// (480), the wake-up goes to tomorrow. At exactly 07:30 it also goes to tomorrow,
				// so the minute that just triggered is not scheduled again.
				if(inCurrent >= inSetAt)
				{
					// AddDays rolls over month and year, so 31 December becomes 1 January of the
					// next year.
					daWakeDay = daWakeDay.AddDays(1);
				}

				SystemTime ts = new SystemTime();
				ts.wYear = Convert.ToUInt16(daWakeDay.Year);
				ts.wMonth = Convert.ToUInt16(daWakeDay.Month);
				// The DayOfWeek enum counts from Sunday as 0, which is the same numbering
				// SYSTEMTIME uses.
				ts.wDayOfWeek = Convert.ToUInt16(daWakeDay.DayOfWeek);
				ts.wDay = Convert.ToUInt16(daWakeDay.Day);
				ts.wHour = Convert.ToUInt16(inHour);
				ts.wMinute = Convert.ToUInt16(inMinute);
				ts.wSecond = 0;
				ts.wMilliseconds = 0;
				CeRunAppAtTime(stAppPath, ref ts); 
				myRegistry.CloseKey(uiHandle);			
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		#endregion

		#region Timer tick event handler for when and if space

		/// <summary>
		/// Fires every 5 seconds while enabled, so a matching minute is seen about 12 times; the
		/// 60-second check against daLastArchive lets only the first of those run. The timer is
		/// disabled before myArchiver, which re-enables it when it finishes.
		/// </summary>
		private void Timer_Tick(object sender, System.EventArgs e)
		{
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				// get time
				int inHour = System.DateTime.Now.Hour;
				int inMinute = System.DateTime.Now.Minute;

				// convert time to integer
				string stWhenTime = myRegistry.ReadString(uiHandle, "WhenTimeValue");
				int inHourWhenTime = Convert.ToInt16(stWhenTime.Substring(0, 2));
				int inMinuteWhenTime = Convert.ToInt16(stWhenTime.Substring(3, 2));
				int inWhenTime = myRegistry.ReadDWord(uiHandle, "WhenTime");
				int inWhenSpace = myRegistry.ReadDWord(uiHandle, "WhenSpace");

				// check if time match
				if(Convert.ToBoolean(inWhenTime) && inHourWhenTime == inHour && inMinuteWhenTime == inMinute && daLastArchive.AddSeconds(60) < DateTime.Now)
				{
					Timer.Enabled = false;
					myArchiver();
				}

				// get space left
				int inFreeBlocks, inTotalBlocks;
				EvveRix.MyMemoryStatus.MyMemoryStatus.GetStorageInfo("\\", out inFreeBlocks, out inTotalBlocks);

				// convert to Mb, by dividing by 1024*1024
				double dbDiskFreeMb=Convert.ToDouble(inFreeBlocks)/1024/1024;

				// read registry for space limit
				int inWhenSpaceValue = myRegistry.ReadDWord(uiHandle, "WhenSpaceValue");

				// if free space <= limit, trigger archive
				if(Convert.ToBoolean(inWhenSpace) && dbDiskFreeMb <= inWhenSpaceValue && daLastArchive.AddSeconds(60) < DateTime.Now )
				{
					Timer.Enabled = false;
					myArchiver();
				}
				myRegistry.CloseKey(uiHandle);
			}
			mySetWakeUp();
		}

		#endregion

		#region Tree event handlers

		/// <summary>
		/// Saves a single node's check state as soon as it changes, under a value named by the
		/// node's FullPath, which is the same name myPopulateTree reads back.
		/// </summary>
		private void treeFolders_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				// write current state of node into registry
				string stValue;
				// true becomes 1 and false becomes 0; that number becomes the character with that
				// code, and then a one-character string passed with the type name "REG_DWORD".
				stValue = Convert.ToString(Convert.ToChar(Convert.ToInt32(e.Node.Checked)));
				myRegistry.WriteString(uiHandle, e.Node.FullPath, "REG_DWORD", stValue);
				myRegistry.CloseKey(uiHandle);			
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		#endregion

		#region Archive Now... event handler

		private void mnuToolsArchiveNow_Click(object sender, System.EventArgs e)
		{
			myArchiver();
		}

		#endregion

		#region Select and clear all event handler

		/// <summary>
		/// Writes the checked state to the registry for every node on all five levels, using the
		/// same encoding as treeFolders_AfterCheck, and then ticks each node.
		/// </summary>
		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				string stValue;
				stValue = Convert.ToString(Convert.ToChar(Convert.ToInt32(true)));

				foreach(TreeNode firstNode in treeFolders.Nodes)
				{
					myRegistry.WriteString(uiHandle, firstNode.FullPath, "REG_DWORD", stValue);
					firstNode.Checked = true;

					foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
					{
						myRegistry.WriteString(uiHandle, node.FullPath, "REG_DWORD", stValue);
						node.Checked = true;

						foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
						{
							myRegistry.WriteString(uiHandle, secondNode.FullPath, "REG_DWORD", stValue);
							secondNode.Checked = true;

							foreach(TreeNode thirdNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes)
							{
								myRegistry.WriteString(uiHandle, thirdNode.FullPath, "REG_DWORD", stValue);
								thirdNode.Checked = true;

								foreach(TreeNode fourthNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes[thirdNode.Index].Nodes)
								{
									myRegistry.WriteString(uiHandle, fourthNode.FullPath, "REG_DWORD", stValue);
									fourthNode.Checked = true;
								}
							}
						}
					}
				}
				myRegistry.CloseKey(uiHandle);			
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Mirror image of btnSelectAll_Click: writes the cleared state for every node on all five
		/// levels and unticks each one.
		/// </summary>
		private void btnClearAll_Click(object sender, System.EventArgs e)
		{
			uint uiHandle = myRegistry.OpenKey("HKLM", stAppKey);
			if(uiHandle != 0)
			{
				string stValue;
				stValue = Convert.ToString(Convert.ToChar(Convert.ToInt32(false)));

				foreach(TreeNode firstNode in treeFolders.Nodes)
				{
					myRegistry.WriteString(uiHandle, firstNode.FullPath, "REG_DWORD", stValue);
					firstNode.Checked = false;

					foreach(TreeNode node in treeFolders.Nodes[firstNode.Index].Nodes)
					{
						myRegistry.WriteString(uiHandle, node.FullPath, "REG_DWORD", stValue);
						node.Checked = false;

						foreach(TreeNode secondNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes)
						{
							myRegistry.WriteString(uiHandle, secondNode.FullPath, "REG_DWORD", stValue);
							secondNode.Checked = false;

							foreach(TreeNode thirdNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes)
							{
								myRegistry.WriteString(uiHandle, thirdNode.FullPath, "REG_DWORD", stValue);
								thirdNode.Checked = false;

								foreach(TreeNode fourthNode in treeFolders.Nodes[firstNode.Index].Nodes[node.Index].Nodes[secondNode.Index].Nodes[thirdNode.Index].Nodes)
								{
									myRegistry.WriteString(uiHandle, fourthNode.FullPath, "REG_DWORD", stValue);
									fourthNode.Checked = false;
								}
							}
						}
					}
				}
				myRegistry.CloseKey(uiHandle);			
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mAutoArchive", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		#endregion
	}
}
