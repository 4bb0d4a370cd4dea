/*
 * Microphone unit transmitter record: Kind is always MicrophoneUnit and Label starts as
 * "Microphone Transmitter" until set, with the constructor arguments passed straight to the base
 * record.
 */
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// MicrophoneUnit transmitter device class
/// </summary>
class MicrophoneUnitDevice : DeviceRecord
{
	#region "members"

	/// <summary>
	/// Readonly and set only by its initializer, so Kind cannot change after construction.
	/// </summary>
	private readonly DeviceType _type = DeviceType.MicrophoneUnit;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

	private string _name = "Microphone Transmitter";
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

	#endregion

	#region "body"
	/// <summary>
	/// Constructor for the MicrophoneUnit Class
	/// </summary>
	public MicrophoneUnitDevice(string serial, ushort id, string mac, string status) : base(serial, id, mac, status)
	{
	}

	#endregion
}

#endregion
