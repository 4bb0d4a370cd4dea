using System.Configuration;

namespace BoltConfig.Properties
{
	/// <summary>
	/// The user's program settings (what the settings form edits), kept per user and written with Save()
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		/// <summary>Network adapter the program talks to the devices through (the loopback adapter by default)</summary>
		[UserScopedSetting]
		[DefaultSettingValue("lo")]
		public string NicAdapterName
		{
			get
			{
				return (string)this["NicAdapterName"];
			}
			set
			{
				this["NicAdapterName"] = value;
			}
		}

		/// <summary>Talk to the devices over IPv6 instead of IPv4</summary>
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool UseIPv6
		{
			get
			{
				return (bool)this["UseIPv6"];
			}
			set
			{
				this["UseIPv6"] = value;
			}
		}

		/// <summary>Write every event log entry to the log file as well</summary>
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool WriteEventlogFile
		{
			get
			{
				return (bool)this["WriteEventlogFile"];
			}
			set
			{
				this["WriteEventlogFile"] = value;
			}
		}

		/// <summary>Open the event log window when the program starts</summary>
		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool ShowEventlogAtStartup
		{
			get
			{
				return (bool)this["ShowEventlogAtStartup"];
			}
			set
			{
				this["ShowEventlogAtStartup"] = value;
			}
		}

		/// <summary>Folder for the user's files and the log; empty = the program's data folder</summary>
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string UserSettingsFolder
		{
			get
			{
				return (string)this["UserSettingsFolder"];
			}
			set
			{
				this["UserSettingsFolder"] = value;
			}
		}
	}
}
