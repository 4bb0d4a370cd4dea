using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Device class carrying a note
/// </summary>
class LabeledDevice : ExtendedDevice
{
	#region "members"

	private readonly DeviceType _type;
	private string _note;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

	/// <summary>
	/// Starts as "" so Label is not null until a caller assigns null.
	/// </summary>
	private string _name = "";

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


	public string Note
	{
		get
		{
			return _note;
		}
		set
		{
			_note = value;
		}
	}

	#endregion

	#region "body"
	/// <summary>
	/// Constructor for the labeled device class
	/// </summary>
	public LabeledDevice(string serial, string mac, string status)
	{
		// The serial is used for both Title and Id, and the mac value goes into SerialNumber.
		Title = serial;
		Id = serial;
		SerialNumber = mac;
		Note = status;
	}

	#endregion
}

#endregion
