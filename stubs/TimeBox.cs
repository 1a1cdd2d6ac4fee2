// Small working replacement for the outside time-entry control that frmOptions uses
// (ReflectionIT.Time and ReflectionIT.Windows.Forms.TimeBox).

using System;
using System.Windows.Forms;

namespace ReflectionIT
{
	public class Time
	{
		internal int inMinutes;					// minutes since midnight

		public Time()
		{
		}

		public Time(int hour, int minute)
		{
			inMinutes = hour * 60 + minute;
		}

		// two digits each, since the saved "HH:MM" is read back by position
		public override string ToString()
		{
			return (inMinutes / 60).ToString("00") + ":" + (inMinutes % 60).ToString("00");
		}
	}
}

namespace ReflectionIT.Windows.Forms
{
	public class TimeBox : System.Windows.Forms.TextBox
	{
		private ReflectionIT.Time myTime = new ReflectionIT.Time();
		public int MinuteIncrement = 1;

		public ReflectionIT.Time Time
		{
			get
			{
				string[] stParts = Text.Split(':');
				int inHour, inMinute;
				if(stParts.Length == 2 && int.TryParse(stParts[0], out inHour) && int.TryParse(stParts[1], out inMinute)
					&& inHour >= 0 && inHour < 24 && inMinute >= 0 && inMinute < 60)
				{
					myTime = new ReflectionIT.Time(inHour, inMinute);
				}
				return myTime;
			}
			set
			{
				myTime = value;
				Text = value.ToString();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				int inStep = e.KeyCode == Keys.Up ? MinuteIncrement : -MinuteIncrement;
				int inMinutes = ((Time.inMinutes + inStep) % 1440 + 1440) % 1440;
				Time = new ReflectionIT.Time(inMinutes / 60, inMinutes % 60);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		// text that is not a time is put back to the last time
		protected override void OnLostFocus(EventArgs e)
		{
			Time = Time;
			base.OnLostFocus(e);
		}
	}
}
