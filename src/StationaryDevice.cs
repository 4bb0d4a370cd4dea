using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Unite Stationary device class
/// </summary>
class StationaryDevice : MultichannelDevice
{
	/// <summary>
	/// Overrides the inherited multichannel Kind, so GetDeviceTypeName reports Stationary for this
	/// subclass.
	/// </summary>
	private readonly DeviceType _type = DeviceType.Stationary;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

	private string _name = "Stationary";

	public override string Label
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	#region "body"
	/// <summary>
	/// Constructor for the Unite Stationary class
	/// </summary>
	public StationaryDevice(string serial, string mac) : base(serial, mac)
	{
	}

	#endregion
}

#endregion
