/*
 * Checks the main window against the throw-away registry and /My Documents folders that Desk
 * prepares, calling its handlers by reflection: tree and ticks, archiving, timer triggers, trial,
 * menus and closing. Two tests instead start the built program as separate Mono processes, and one
 * runs the window on its own thread. Folder ticks are values under the settings key, each named by
 * its node's tree path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace mAutoArchive.Tests
{
	public class MainTests : Desk
	{
		const string stMissing = "Missing registry key. Please re-install software.";

		private Process Start()
		{
			// The child inherits this process's environment and so the throw-away registry store
			// that the static Desk constructor chose; MONO_IOMAP=all lets Mono map Windows-style
			// paths.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + stExe + "\"") { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = "/" };
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			return Process.Start(info);
		}

		[Fact]
		public async Task StartBooksTheWakeUpAndASecondStartEnds()
		{
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(stAppKey, true))
			{
				key.SetValue("WhenTimeValue", "00:00");
				// Flushed so the separate process reads the new time from the store.
				key.Flush();
			}
			Process first = Start();
			try
			{
				Task<string> line = first.StandardError.ReadLineAsync();
				// The 30-second delay fails the test rather than hanging when nothing is written;
				// 00:00 today has already passed, so the booking is expected on tomorrow's date.
				Assert.Same(line, await Task.WhenAny(line, Task.Delay(30000)));
				Assert.Equal("wake-up booked for " + stExe + " at " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 00:00", await line);

				// A second start must end at once with exit code 0 while the first keeps running.
				Process second = Start();
				Assert.True(second.WaitForExit(30000));
				Assert.Equal(0, second.ExitCode);
				Assert.False(first.HasExited);
			}
			finally
			{
				first.Kill();
			}
		}

		[Fact]
		public void TrayIconClickShowsTheMainWindow()
		{
			frmMain main = Main();
			NotifyIcon icon = Field<NotifyIcon>(Field<EvveRix.MyNotifyIcon.MyNotifyIcon>(main, "myNotifyIcon"), "notifyIcon");
			Assert.True(icon.Visible);
			main.Visible = false;
			// NotifyIcon's protected OnClick raises Click as a real click would, and MyNotifyIcon
			// passes it on to the main window.
			typeof(NotifyIcon).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty });
			Assert.True(main.Visible);
			Assert.True(main.boVisibility);
		}

		[Fact]
		public void TreeShowsMyDocumentsFiveLevelsDeepWithStoredTicks()
		{
			Directory.CreateDirectory(stFolder + "/a/b/c/d");
			// Ticks folder a before the tree loads, through the value named after its node path.
			Set(stNode + @"\a", 1);
			frmMain main = Main();
			Assert.Equal(new[] { "/My Documents" }, Field<TreeView>(main, "treeFolders").Nodes.Cast<TreeNode>().Select(node => node.Text));
			Assert.Equal(Path.GetFileName(stFolder), Node(main, stNode).Text);
			Assert.True(Node(main, stNode + @"\a").Checked);
			Assert.False(Node(main, stNode + @"\a\b").Checked);
			// /My Documents, the test folder, a, b and c make five levels, so c gets no node for
			// d.
			Assert.Empty(Node(main, stNode + @"\a\b\c").Nodes);
		}

		[Fact]
		public void TicksSelectAllAndClearAllAreStored()
		{
			Directory.CreateDirectory(stFolder + "/a");
			frmMain main = Main();
			Node(main, stNode + @"\a").Checked = true;
			// Each tick change is written at once: 1 when ticked, 0 when cleared.
			Assert.Equal(1, Get(stNode + @"\a"));
			Node(main, stNode + @"\a").Checked = false;
			Assert.Equal(0, Get(stNode + @"\a"));

			Call(main, "btnSelectAll_Click");
			Assert.All(new[] { "/My Documents", stNode, stNode + @"\a" }, stPath => { Assert.True(Node(main, stPath).Checked); Assert.Equal(1, Get(stPath)); });
			Call(main, "btnClearAll_Click");
			Assert.All(new[] { "/My Documents", stNode, stNode + @"\a" }, stPath => { Assert.False(Node(main, stPath).Checked); Assert.Equal(0, Get(stPath)); });
		}

		[Fact]
		public void ArchiveNowDeletesOldFilesOfTickedFoldersAndLogsThem()
		{
			// Each folder gets a 60-day-old file and a new one; 60 days is past the installed 4
			// weeks (28 days), so only old.txt in the ticked folder goes.
			string stWork = Folder("Work");
			string stOther = Folder("Other");
			frmMain main = Main();
			Node(main, stNode + @"\Work").Checked = true;
			Call(main, "mnuToolsArchiveNow_Click");

			Assert.False(File.Exists(stWork + "/old.txt"));
			Assert.True(File.Exists(stWork + "/new.txt"));
			Assert.True(File.Exists(stOther + "/old.txt"));
			// The log name is appended to the executable's path with no separator.
			Assert.Contains(stWork + "/old.txt deleted", File.ReadAllLines(stExe + "logfile.txt"));
			Assert.StartsWith("Last archive: ", Field<TextBox>(main, "txtStatus").Text);
		}

		[Fact]
		public void ArchiveNowMovesOldFilesUnderTheTarget()
		{
			string stWork = Folder("Work");
			string stTarget = Path.GetFileName(stFolder) + "-target";
			Set("MoveFiles", 1);
			// a root folder as a device path: Mono maps backslashes only in paths that begin with one
			Set("MoveFilesTo", @"\" + stTarget);
			Set(stNode + @"\Work", 1);
			try
			{
				Call(Main(), "mnuToolsArchiveNow_Click");
				Assert.False(File.Exists(stWork + "/old.txt"));
				// The moved file keeps its whole source path beneath mAutoArchive in the target
				// folder.
				Assert.Equal("old", File.ReadAllText("/" + stTarget + "/mAutoArchive" + stWork + "/old.txt"));
				Assert.True(File.Exists(stWork + "/new.txt"));
				Assert.Contains(stWork + "/old.txt moved", File.ReadAllLines(stExe + "logfile.txt"));
			}
			finally
			{
				if(Directory.Exists("/" + stTarget))
				{
					Directory.Delete("/" + stTarget, true);
				}
			}
		}

		[Theory]
		[InlineData("WhenTime", "WhenSpace")]
		[InlineData("WhenSpace", "WhenTime")]
		public void TimerArchivesOnEachTriggerOnlyWhileItsBoxIsTicked(string stBox, string stOtherBox)
		{
			string stWork = Folder("Work");
			// Waiting out a minute's last five seconds keeps the HH:mm set below equal to the
			// current minute during both ticks.
			if(DateTime.Now.Second >= 55)
			{
				Thread.Sleep(6000);
			}
			// the set time is now, and the free-space limit is above the free space (at most 2047 Mb)
			Set("WhenTimeValue", DateTime.Now.ToString("HH:mm"));
			Set("WhenSpaceValue", 4000);
			Set(stBox, 0);
			Set(stOtherBox, 0);
			Set(stNode + @"\Work", 1);
			frmMain main = Main();
			// The last archive is put two minutes back, before the set minute.
			main.daLastArchive = DateTime.Now.AddMinutes(-2);

			// With both boxes off this tick leaves old.txt; ticking only the box under test makes
			// the next tick archive it.
			Call(main, "Timer_Tick");
			Assert.True(File.Exists(stWork + "/old.txt"));
			Set(stBox, 1);
			Call(main, "Timer_Tick");
			Assert.False(File.Exists(stWork + "/old.txt"));
		}

		[Fact]
		public void TrialStoresTheInstallDateAndTurnsArchivingOffAfter15Days()
		{
			EvveRix.MyRegistration.MyRegistration registration = new EvveRix.MyRegistration.MyRegistration();
			frmMain main = Main();
			string stKey = @"HKEY_CLASSES_ROOT\" + stRegKey;
			// Starting stores today's short date, encoded by MyRegistration.Hash, as Date under
			// the HKCR key; a fresh trial shows 15 days.
			Assert.Equal(DateTime.Today.ToShortDateString(), registration.UnHash((string)Registry.GetValue(stKey, "Date", null)));
			Assert.Equal("15 days", Field<Label>(main, "lblDays").Text);

			Registry.SetValue(stKey, "Date", registration.Hash(DateTime.Today.AddDays(-10).ToShortDateString()));
			Call(main, "frmMain_Activated");
			Assert.Equal("5 days", Field<Label>(main, "lblDays").Text);
			Assert.True(Field<MenuItem>(main, "mnuToolsArchiveNow").Enabled);

			// Worked: 10 days back left 15 − 10 = 5; 16 days back gives −1, shown as 0, with
			// Archive Now and the timer off.
			Registry.SetValue(stKey, "Date", registration.Hash(DateTime.Today.AddDays(-16).ToShortDateString()));
			Call(main, "frmMain_Activated");
			Assert.Equal("0 days", Field<Label>(main, "lblDays").Text);
			Assert.False(Field<MenuItem>(main, "mnuToolsArchiveNow").Enabled);
			Assert.False(Field<System.Windows.Forms.Timer>(main, "Timer").Enabled);
		}

		[Fact]
		public void DisableValuesTurnMenuItemsOff()
		{
			string[] stItems = { "ArchiveNow", "Options", "Registration", "Exit", "About" };
			foreach(string stItem in stItems)
			{
				Set("Disable" + stItem, 1);
			}
			frmMain main = Main();
			Assert.All(new[] { "mnuToolsArchiveNow", "mnuToolsOptions", "mnuToolsRegistration", "mnuToolsExit", "mnuHelpAbout" },
				stMenu => Assert.False(Field<MenuItem>(main, stMenu).Enabled));
		}

		[Fact]
		public void MissingSettingsKeyIsReportedAndArchiveNowTurnedOff()
		{
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\EvveRix.co.uk");
			frmMain main = null;
			// Answer clicks OK on the warning so Main can return, and collects the warning's text.
			Assert.Contains(stMissing, Answer(DialogResult.OK, () => main = Main()));
			Assert.Equal(stMissing, Field<TextBox>(main, "txtStatus").Text);
			Assert.False(Field<MenuItem>(main, "mnuToolsArchiveNow").Enabled);
			Assert.False(Field<System.Windows.Forms.Timer>(main, "Timer").Enabled);
		}

		[Fact]
		public void AboutShowsTheAboutWindow()
		{
			Call(Main(), "mnuHelpAbout_Click");
			Assert.Contains(Application.OpenForms.OfType<frmAbout>(), about => about.Visible);
		}

		[Fact]
		public void ExitEndsTheProgramAndOtherClosesAreRefused()
		{
			frmMain main = null;
			bool boRefused = false;
			// The window runs under Application.Run on its own thread, as a program does;
			// BeginInvoke defers Close and Exit until that loop is running after Load.
			Thread thread = new Thread(() =>
			{
				main = new frmMain("");
				main.Load += delegate
				{
					main.BeginInvoke(new MethodInvoker(() =>
					{
						main.Close();
						boRefused = !main.IsDisposed;
						Call(main, "mnuToolsExit_Click");
					}));
				};
				Application.Run(main);
			});
			thread.Start();
			Assert.True(thread.Join(30000));
			Assert.True(boRefused);
			Assert.True(main.IsDisposed);
			Assert.False(Field<NotifyIcon>(Field<EvveRix.MyNotifyIcon.MyNotifyIcon>(main, "myNotifyIcon"), "notifyIcon").Visible);
		}
	}
}
