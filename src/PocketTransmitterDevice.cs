/*
 * Pocket transmitter record whose Label, unless set, is chosen once from Mode and Title and
 * cached, and whose DescribeChannel renders the inherited Rank as text.
 */
using System;
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Pocket transmitter device class
/// </summary>
class PocketTransmitterDevice : DeviceRecord
{
	#region "members"

	private readonly DeviceType _type = DeviceType.PocketTransmitter;

	public override DeviceType Kind
	{
		get
		{
			return _type;
		}
	}

	private string _name;

	public override string Label
	{
		get
		{
			try
			{
				if (_name != null)
					return _name;

				// Mode is tested before Title: Mode 0 picks the first name even when Title carries
				// the prefix, Mode 4 picks the second, and other modes pick the second only for a
				// prefixed Title, otherwise the first.
				if (Mode == 0)
					_name = ResourceStrings.LookupString(250268);
				else if (Mode == 4)
					_name = ResourceStrings.LookupString(250273);
				else if (Title.StartsWith(ResourceStrings.LookupString(250276)))
					_name = ResourceStrings.LookupString(250273);
				else
					_name = ResourceStrings.LookupString(250268);

				return _name;
			}
			catch (Exception e)
			{
				MessageBox.Show(ResourceStrings.LookupString(250285) + e.Message, ResourceStrings.LookupString(250180), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return "";
			}
		}
		set
		{
			_name = value;
		}
	}

	#endregion

	#region "body"
	/// <summary>
	/// Constructor for the Pocket Class
	/// </summary>
	public PocketTransmitterDevice(string serial, ushort id, string mac, string status) : base(serial, id, mac, status)
	{
	}

	/// <summary>
	/// Returns the channel status as a string
	/// </summary>
	public string DescribeChannel()
	{
		string channelstatus = "";

		// Same mapping as the handheld version with its own texts: 255, 0 and 1 are special, e.g.
		// Rank 2 prints "2" plus a looked-up suffix.
		if (Rank == 255)
		{
			channelstatus = ResourceStrings.LookupString(250190);
		}
		else if (Rank == 0)
		{
			channelstatus = ResourceStrings.LookupString(250199);
		}
		else if (Rank == 1)
		{
			channelstatus = ResourceStrings.LookupString(250204);
		}
		else
		{
			channelstatus = Rank.ToString() + ResourceStrings.LookupString(250221);
		}

		return channelstatus;
	}

	#endregion
}

#endregion
