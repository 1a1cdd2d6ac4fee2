using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvveRix.MyNotifyIcon
{
	/// <summary>
	/// The program's icon in the system tray. Click is raised when the icon is clicked.
	/// </summary>
	public class MyNotifyIcon
	{
		private NotifyIcon notifyIcon = new NotifyIcon();
		public event EventHandler Click;

		public MyNotifyIcon()
		{
			notifyIcon.Icon = SystemIcons.Application;
			notifyIcon.Text = "mAutoArchive";
			notifyIcon.Click += new EventHandler(notifyIcon_Click);
		}

		private void notifyIcon_Click(object sender, EventArgs e)
		{
			if(Click != null)
			{
				Click(this, e);
			}
		}

		public void Add()
		{
			notifyIcon.Visible = true;
		}

		public void Remove()
		{
			notifyIcon.Visible = false;
		}
	}
}
