/*
 * Auxiliary device record that adds a free-text Extra value and a settable Label to the record
 * fields passed to the base constructor.
 */
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Auxiliary device class
/// </summary>
class AuxiliaryDevice : DeviceRecord
{
	#region "members"

	private readonly DeviceType _type;
	private string _extra;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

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

	public string Extra
	{
		get
		{
			return _extra;
		}
		set
		{
			_extra = value;
		}
	}

	#endregion

	#region "body"
	/// <summary>
	/// Constructor for the Auxiliary Class
	/// </summary>
	public AuxiliaryDevice(string serial, ushort id, string mac, string status, string extra) : base(serial, id, mac, status)
	{
		// Assigned after the base constructor has run, so Extra is null only when null is passed
		// in.
		Extra = extra;
	}

	#endregion
}

#endregion
