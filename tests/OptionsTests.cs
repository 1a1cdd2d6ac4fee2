/*
 * Drives the Options, Registration and main windows against the installed settings, calling their
 * Activated and Click handlers by reflection as the program's events would. Options windows are
 * reopened to show that closing saves the fields to the settings key and activating reads them
 * back. The last test checks MyRegistration's encoding on its own.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace mAutoArchive.Tests
{
	public class OptionsTests : Desk
	{
		/// <summary>
		/// Shown and then activated, as the program opens it, so the fields hold the saved
		/// settings.
		/// </summary>
		private static frmOptions Options()
		{
			frmOptions options = new frmOptions();
			options.Show();
			Call(options, "frmOptions_Activated");
			return options;
		}

		private static Control Box(Form form, string stName)
		{
			return Field<Control>(form, stName);
		}

		/// <summary>
		/// Checked is read by reflection because Box returns a plain Control and the ticked
		/// controls are of several types.
		/// </summary>
		private static bool Ticked(Form form, string stName)
		{
			return (bool)Box(form, stName).GetType().GetProperty("Checked").GetValue(Box(form, stName));
		}

		[Fact]
		public void OptionsShowTheSavedSettingsAndSaveThemOnClose()
		{
			frmOptions options = Options();
			// These are the values setup/settings.cs installs: 4 Weeks, MoveFiles 0 so delete is
			// chosen, both triggers on, 23:30.
			Assert.Equal("4", Box(options, "numOlderThanInterval").Text);
			Assert.Equal("Weeks", Box(options, "cmbOlderThanUnits").Text);
			Assert.True(Ticked(options, "radDeleteFiles"));
			Assert.False(Box(options, "cmbMoveFilesTo").Enabled);
			Assert.True(Ticked(options, "chkFreeSpace") && Box(options, "numFreeSpace").Enabled);
			Assert.True(Ticked(options, "chkAtEachDay") && Box(options, "tbxAtEachDay").Enabled);
			Assert.Equal("23:30", Box(options, "tbxAtEachDay").Text);

			Field<RadioButton>(options, "radMoveFilesTo").Checked = true;
			Assert.True(Box(options, "cmbMoveFilesTo").Enabled);
			Field<CheckBox>(options, "chkAtEachDay").Checked = false;
			Assert.False(Box(options, "tbxAtEachDay").Enabled);
			Box(options, "numOlderThanInterval").Text = "2";
			Box(options, "cmbOlderThanUnits").Text = "Days";
			Box(options, "cmbMoveFilesTo").Text = "Storage";
			Box(options, "numFreeSpace").Text = "20";
			Box(options, "tbxAtEachDay").Text = "07:05";
			options.Close();

			// Closing saves numbers as numbers and texts as strings: interval 2, Days, move on to
			// Storage, 20 with its box on, the time trigger off, 07:05.
			Assert.Equal(new object[] { 2, "Days", 1, "Storage", 1, 20, 0, "07:05" },
				new[] { "TimeInterval", "TimeUnits", "MoveFiles", "MoveFilesTo", "WhenSpace", "WhenSpaceValue", "WhenTime", "WhenTimeValue" }.Select(Get));
			options = Options();
			Assert.Equal("2", Box(options, "numOlderThanInterval").Text);
			Assert.Equal("Days", Box(options, "cmbOlderThanUnits").Text);
			Assert.True(Ticked(options, "radMoveFilesTo") && Box(options, "cmbMoveFilesTo").Enabled);
			Assert.False(Ticked(options, "chkAtEachDay") || Box(options, "tbxAtEachDay").Enabled);
			Assert.Equal("07:05", Box(options, "tbxAtEachDay").Text);

			// a cleared interval keeps the saved one, and the rest is still saved
			Box(options, "numOlderThanInterval").Text = "";
			Box(options, "cmbOlderThanUnits").Text = "Weeks";
			options.Close();
			Assert.Equal(new object[] { 2, "Weeks" }, new[] { "TimeInterval", "TimeUnits" }.Select(Get));
		}

		[Fact]
		public void DefaultsResetTheFieldsOnlyAfterYes()
		{
			Set("TimeInterval", 9);
			Set("WhenTime", 0);
			Set("WhenTimeValue", "07:05");
			frmOptions options = Options();
			// The No answer leaves the fields as loaded; only Yes puts back the installed
			// defaults.
			Assert.Equal(new[] { "Reset to Default Values?" }, Answer(DialogResult.No, () => Call(options, "btnDefaults_Click")));
			Assert.Equal("9", Box(options, "numOlderThanInterval").Text);

			Answer(DialogResult.Yes, () => Call(options, "btnDefaults_Click"));
			Assert.Equal("4", Box(options, "numOlderThanInterval").Text);
			Assert.True(Ticked(options, "chkAtEachDay") && Box(options, "tbxAtEachDay").Enabled);
			Assert.Equal("23:30", Box(options, "tbxAtEachDay").Text);
		}

		[Fact]
		public void RegistrationNumberIsSavedAndReadByTheMainWindow()
		{
			frmRegistration registration = new frmRegistration();
			registration.Show();
			Call(registration, "frmRegistration_Activated");
			Box(registration, "txtRegistration").Text = "1234-5678";
			registration.Close();

			frmMain main = Main();
			// The saved number reaches the main window, yet the window is still labelled
			// Unregistered with the full 15-day trial.
			Assert.Equal("1234-5678", main.stRegistration);
			Assert.True(Field<Label>(main, "lblRegistered").Visible);
			Assert.Equal("Unregistered", Field<Label>(main, "lblRegistered").Text);
			Assert.Equal("15 days", Field<Label>(main, "lblDays").Text);

			registration = new frmRegistration();
			registration.Show();
			Call(registration, "frmRegistration_Activated");
			Assert.Equal("1234-5678", Box(registration, "txtRegistration").Text);
		}

		[Fact]
		public void HashIsUndoneByUnHashWhichRefusesOtherText()
		{
			EvveRix.MyRegistration.MyRegistration registration = new EvveRix.MyRegistration.MyRegistration();
			Assert.Equal("12/13/2026", registration.UnHash(registration.Hash("12/13/2026")));
			// Each is refused: 1234-5678 has an odd length; 313233 sums 0x31 + 0x32 = 0x63 against
			// check byte 0x33; 31323300 sums 0x96 against 0x00; the empty string is shorter than
			// 2.
			Assert.All(new[] { "1234-5678", "313233", "31323300", "" }, stText => Assert.ThrowsAny<FormatException>(() => registration.UnHash(stText)));
		}
	}
}
