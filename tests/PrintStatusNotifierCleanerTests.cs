/*
 * Tests an external program by laying registry keys under the current user, starting the built
 * assembly under mono, waiting for it to exit and reading the keys back. Run first deletes the
 * whole root key so no earlier case leaves state, then writes whichever keys a case asks for. It
 * always asserts that the temp key is gone afterwards, and each case then checks the settings key.
 */
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;

namespace MitaNex.Tests
{
	// One class: every case shares Registry.CurrentUser with the program it starts.
	public class PrintStatusNotifierCleanerTests
	{
		const string RegPathRoot = @"Software\DRADEVIO";
		const string RegPath = RegPathRoot + @"\Print Status Notifier";
		const string TempPath = RegPathRoot + @"\__Print Status Notifier__temp2";

		/// <summary>
		/// Notification is always written, but ForwardWindow only when topMost is non-null, so a
		/// null second entry leaves that value absent.
		/// </summary>
		static void Make(string path, object popup, object topMost)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
			{
				key.SetValue("Notification", popup);
				if (topMost != null)
				{
					key.SetValue("ForwardWindow", topMost);
				}
			}
		}

		static object[] Values(string path)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
			{
				// Returns null when the key is missing, else both values in order, each null if
				// absent.
				return key == null ? null : new[] { key.GetValue("Notification"), key.GetValue("ForwardWindow") };
			}
		}

		// Starts the built exe as its users do, once the keys are laid.
		static void Run(object[] settings, object[] temp)
		{
			Registry.CurrentUser.DeleteSubKeyTree(RegPathRoot, false);
			if (settings != null)
			{
				Make(RegPath, settings[0], settings[1]);
			}
			if (temp != null)
			{
				Make(TempPath, temp[0], temp[1]);
			}
			string exe = typeof(PrintStatusNotifierCleaner).Assembly.Location;
			using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false }))
			{
				process.WaitForExit();
			}
			Assert.Null(Values(TempPath));
		}

		[Fact]
		public void CopiesTempValuesIntoSettingsAndDeletesTempKey()
		{
			Run(new object[] { 0, 0 }, new object[] { 2, 1 });
			Assert.Equal(new object[] { 2, 1 }, Values(RegPath));
		}

		[Fact]
		public void CopiesNothingUnlessBothKeysExist()
		{
			Run(new object[] { 3, 4 }, null);
			Assert.Equal(new object[] { 3, 4 }, Values(RegPath));

			Run(null, new object[] { 2, 1 });
			// A temp key alone creates no settings key, yet Run still expects the temp key to be
			// removed.
			Assert.Null(Values(RegPath));
		}

		[Fact]
		public void EntriesTheCopyCannotRead()
		{
			Run(new object[] { 3, 4 }, new object[] { "2", 1 });
			Assert.Equal(new object[] { 3, 4 }, Values(RegPath));

			Run(new object[] { 3, 4 }, new object[] { 2, null });
			Assert.Equal(new object[] { 2, 0 }, Values(RegPath));
		}
	}
}
