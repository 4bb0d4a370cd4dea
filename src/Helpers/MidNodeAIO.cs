namespace BoltConfig
{
	/// <summary>
	/// OIDs of the audio settings of a multichannel or stationary base (node type 2 or 3) and of the pairing that
	/// SetDeviceConfig writes to it. The per-channel objects are table columns: the code appends "." and the input or
	/// output channel id.
	/// </summary>
	internal static class MidNodeAIO
	{
		/// <summary>Input channel on/off (the audio path check boxes, 0 or 1), the column read back as the channel's Flags</summary>
		public static readonly string Fenlanix_AudioInput_MultiChannel = "1.3.6.1.4.1.4991.4.20.10.1.5";
		/// <summary>Input channel name, the column the device list reads as the channel's name</summary>
		public static readonly string Fenlanix_AudioInput_MultiChannel_MicName = "1.3.6.1.4.1.4991.4.20.10.1.2";
		public static readonly string Fenlanix_AudioInput_MultiChannel_Volume_Preproccessing = "1.3.6.1.4.1.4991.9.4.1.1.1";
		public static readonly string Fenlanix_AudioInput_MultiChannel_IsMute = "1.3.6.1.4.1.4991.9.4.1.1.2";
		/// <summary>Input channel level (the audio path track bars), the column read back as the channel's Level</summary>
		public static readonly string Fenlanix_AudioInput_MultiChannel_MicCrossPoints = "1.3.6.1.4.1.4991.4.20.10.1.4";

		/// <summary>Output channel on/off, read back as the channel's Flags</summary>
		public static readonly string Fenlanix_AudioOutput_MultiChannel = "1.3.6.1.4.1.4991.4.20.11.1.5";
		/// <summary>Output channel name</summary>
		public static readonly string Fenlanix_AudioOutput_MultiChannel_MicName = "1.3.6.1.4.1.4991.4.20.11.1.2";
		public static readonly string Fenlanix_AudioOutput_MultiChannel_volume = "1.3.6.1.4.1.4991.9.4.2.1.1";
		public static readonly string Fenlanix_AudioOutput_MultiChannel_IsMute = "1.3.6.1.4.1.4991.9.4.2.1.2";
		/// <summary>Output channel level, read back as the channel's Level</summary>
		public static readonly string Fenlanix_AudioOutput_MultiChannel_MicCrossPoints = "1.3.6.1.4.1.4991.4.20.11.1.4";

		/// <summary>System ID (the ID - 1 SetDeviceConfig is handed), the object the device read takes back as channelCount</summary>
		public static readonly string Fenlanix_AudioInput_Global_Ducking = "1.3.6.1.4.1.4991.4.10.11.0";
		/// <summary>Pairing key (checked with CryptoHelper.IsValidKey), the station key that PollDevice reads as selectedName</summary>
		public static readonly string Fenlanix_AudioInput_Global_DuckTimeConst = "1.3.6.1.4.1.4991.4.10.12.0";
		/// <summary>Key check (checked with TryParsePort), the object the device read takes back as lastChannelIndex</summary>
		public static readonly string Fenlanix_AudioInput_Global_DuckMaintainTime = "1.3.6.1.4.1.4991.4.10.13.0";
		public static readonly string FenlanixAudioBolt_SyncDifference = "1.3.6.1.4.1.4991.9.4.3.4.0";
	}
}
