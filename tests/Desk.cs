using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using mAutoArchive;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace mAutoArchive.Tests
{
	/// <summary>
	/// What the tests share: a throw-away registry store, the settings as the README installs
	/// them, folders under /My Documents, and the program's handlers called as its events call
	/// them.
	/// </summary>
	public class Desk : IDisposable
	{
		public const string stAppKey = @"Software\EvveRix.co.uk\mAutoArch";
		public const string stRegKey = @"CLSID\{223853C7-116B-4d33-BB89-27473263A4ED}\InprocServer32";
		public static readonly string stExe = typeof(frmMain).Assembly.Location;
		public readonly string stFolder = "/My Documents/T" + Guid.NewGuid().ToString("N");
		public readonly string stNode;

		static Desk()
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "mAutoArchive-" + Guid.NewGuid().ToString("N")));
			// the program starts from the root, as the README starts it
			Directory.SetCurrentDirectory("/");
		}

		/// <summary>A new registry with the installed settings, or with no settings key.</summary>
		public Desk(bool boInstall = true)
		{
			stNode = @"/My Documents\" + Path.GetFileName(stFolder);
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\EvveRix.co.uk", false);
			Registry.ClassesRoot.DeleteSubKeyTree("CLSID", false);
			File.Delete(stExe + "logfile.txt");
			if(boInstall)
			{
				Process process = Process.Start(new ProcessStartInfo("csharp", Path.Combine(Path.GetDirectoryName(stExe), "settings.cs")) { UseShellExecute = false });
				process.WaitForExit();
			}
		}

		public void Dispose()
		{
			foreach(Form form in Application.OpenForms.Cast<Form>().ToList())
			{
				if(form is frmMain)
				{
					Field<Timer>(form, "Timer").Enabled = false;
					Field<EvveRix.MyNotifyIcon.MyNotifyIcon>(form, "myNotifyIcon").Remove();
				}
				form.Dispose();
			}
			if(Directory.Exists(stFolder))
			{
				Directory.Delete(stFolder, true);
			}
		}

		public static void Set(string stName, object value)
		{
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(stAppKey, true))
			{
				key.SetValue(stName, value);
			}
		}

		public static object Get(string stName)
		{
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(stAppKey))
			{
				return key.GetValue(stName);
			}
		}

		/// <summary>A folder under the test's own folder, with a file written 60 days ago and one written now.</summary>
		public string Folder(string stName)
		{
			string stPath = Path.Combine(stFolder, stName);
			Directory.CreateDirectory(stPath);
			File.WriteAllText(Path.Combine(stPath, "old.txt"), "old");
			File.SetLastWriteTime(Path.Combine(stPath, "old.txt"), DateTime.Now.AddDays(-60));
			File.WriteAllText(Path.Combine(stPath, "new.txt"), "new");
			return stPath;
		}

		public static T Field<T>(object form, string stName)
		{
			return (T)form.GetType().GetField(stName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
		}

		public static void Call(object form, string stHandler)
		{
			form.GetType().GetMethod(stHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		/// <summary>The main window as the program starts it: loaded, then activated.</summary>
		public static frmMain Main()
		{
			frmMain main = new frmMain("");
			main.Show();
			Call(main, "frmMain_Activated");
			return main;
		}

		public static TreeNode Node(frmMain main, string stFullPath)
		{
			Stack<TreeNode> nodes = new Stack<TreeNode>(Field<TreeView>(main, "treeFolders").Nodes.Cast<TreeNode>());
			while(nodes.Count > 0)
			{
				TreeNode node = nodes.Pop();
				if(node.FullPath == stFullPath)
				{
					return node;
				}
				foreach(TreeNode child in node.Nodes)
				{
					nodes.Push(child);
				}
			}
			return null;
		}

		/// <summary>Runs the action, answering each message box it shows; gives their texts.</summary>
		public static List<string> Answer(DialogResult result, Action action)
		{
			List<string> texts = new List<string>();
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach(Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					if(form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
					{
						texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
						form.DialogResult = result;
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return texts;
		}
	}
}
