/*
 * Handheld transmitter record with a fixed Kind, a default label and a method that turns the
 * inherited Rank into status text.
 */
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Handheld transmitter device class
/// </summary>
class HandheldDevice : DeviceRecord
{
	#region "members"

	private readonly DeviceType _type = DeviceType.Handheld;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

	/// <summary>
	/// Default label until the setter replaces it.
	/// </summary>
	private string _name = "Handheld";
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
	/// Constructor for the Handheld Class
	/// </summary>
	public HandheldDevice(string serial, ushort id, string mac, string status) : base(serial, id, mac, status)
	{
	}

	/// <summary>
	/// Returns the channel status as a string
	/// </summary>
	public string DescribeChannel()
	{
		string channelstatus = "";

		// 255, 0 and 1 each map to their own looked-up text; any other value prints the number
		// followed by a looked-up suffix, e.g. Rank 3 gives "3" plus that suffix.
		if (Rank == 255)
		{
			channelstatus = ResourceStrings.LookupString(250794);
		}
		else if (Rank == 0)
		{
			channelstatus = ResourceStrings.LookupString(250803);
		}
		else if (Rank == 1)
		{
			channelstatus = ResourceStrings.LookupString(250808);
		}
		else
		{
			channelstatus = Rank.ToString() + ResourceStrings.LookupString(250697);
		}

		return channelstatus;
	}

	#endregion
}

#endregion
