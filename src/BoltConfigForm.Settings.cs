using System;
using System.Windows.Forms;
using BoltConfig.Properties;

namespace BoltConfig
{
	/// <summary>
	/// The program settings (SettingsForm) and the event log window, reached from the Tools menu, and what the
	/// settings do when the program starts.
	/// </summary>
	public partial class BoltConfigForm : Form
	{
		/// <summary>
		/// Opens the settings form with the current values; OK applies them and stores them for the next start
		/// </summary>
		private void OnSettingsClick(object sender, EventArgs e)
		{
			using (SettingsForm settingsForm = new SettingsForm())
			{
				settingsForm.InitNicAdapters();
				settingsForm.SetIPv6Visible(true);
				// When the stored adapter name is not in the list, SetNicAdapter returns false and
				// the first adapter is preselected instead.
				if (!settingsForm.SetNicAdapter(Settings.Default.NicAdapterName, Settings.Default.UseIPv6))
				{
					settingsForm.SetFirstNicAdapter();
				}
				settingsForm.SetWriteEventlogFileSetting(Settings.Default.WriteEventlogFile);
				settingsForm.SetShowEventlogAtStartupSetting(Settings.Default.ShowEventlogAtStartup);
				settingsForm.SetUserSettingsFolder(InputValidator.GetFileStoragePath());
				// Cancel or closing the dialog returns before any setting is assigned, so nothing
				// changes and nothing is saved.
				if (settingsForm.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				Settings.Default.NicAdapterName = settingsForm.GetSelectedNicAdapter();
				Settings.Default.UseIPv6 = settingsForm.GetUseIPv6();
				Settings.Default.WriteEventlogFile = settingsForm.GetWriteEventlogFileSettings();
				Settings.Default.ShowEventlogAtStartup = settingsForm.GetShowEventlogAtStartupSettings();
				Settings.Default.UserSettingsFolder = settingsForm.GetUserSettingsFolder();
				// One Save after all five assignments stores them together for the next start.
				Settings.Default.Save();
				// the log file goes to the folder now set
				FileLogger.SetEnabled(Settings.Default.WriteEventlogFile);
			}
		}

		/// <summary>
		/// Shows the event log window
		/// </summary>
		private void OnEventLogClick(object sender, EventArgs e)
		{
			// Show is called only on a hidden window; Activate brings the window forward in both
			// cases.
			if (!eventLog.Visible)
			{
				eventLog.Show(this);
			}
			eventLog.Activate();
		}

		/// <summary>
		/// At start: the event log window as the settings say (the event log writes the log file when they say so);
		/// the community boxes show the communities in use
		/// </summary>
		private void ApplyStartSettings(object sender, EventArgs e)
		{
			readCommunityBox.Text = Globals.SNMPCommunity_Read;
			writeCommunityBox.Text = Globals.SNMPCommunity_Write;
			if (Settings.Default.ShowEventlogAtStartup)
			{
				eventLog.Show(this);
			}
		}
	}
}
