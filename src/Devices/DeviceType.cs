namespace BoltConfig.Devices
{
	/// <summary>
	/// Kind of a Unite device, in the order of DeviceBase.GetDeviceTypeName()
	/// </summary>
	public enum DeviceType
	{
		/// <summary>
		/// Unknown is 0, the value of an unset kind; keep this order, which the summary ties to
		/// GetDeviceTypeName().
		/// </summary>
		Unknown,
		Charger,
		Multichannel,
		Stationary,
		PocketReceiver,
		PocketTransmitter,
		Handheld,
		MicrophoneUnit,
		Boundary
	}
}
