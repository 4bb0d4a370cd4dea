/*
 * Pocket receiver record whose Label, unless set explicitly, is derived once from prefixes of
 * Title and then cached.
 */
using System;
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Pocket receiver device class
/// </summary>
class PocketReceiverDevice : DeviceRecord
{
	#region "members"

	private readonly DeviceType _type = DeviceType.PocketReceiver;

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
				// A non-null cached or assigned name wins; assigning null makes the next read
				// derive the name from Title again.
				if (_name != null)
					return _name;

				// The first three prefixes share one name and the fourth has its own; other titles
				// get a fallback. A null Title throws here, so the error box is shown and "" is
				// returned without caching.
				if (Title.StartsWith(ResourceStrings.LookupString(250324))
					|| Title.StartsWith(ResourceStrings.LookupString(250333))
					|| Title.StartsWith(ResourceStrings.LookupString(250342)))
				{
					_name = ResourceStrings.LookupString(250351);
				}
				else if (Title.StartsWith(ResourceStrings.LookupString(250354)))
				{
					_name = ResourceStrings.LookupString(250363);
				}
				else
				{
					_name = ResourceStrings.LookupString(250366);
				}

				return _name;
			}
			catch (Exception e)
			{
				MessageBox.Show(ResourceStrings.LookupString(250243) + e.Message, ResourceStrings.LookupString(250266), MessageBoxButtons.OK, MessageBoxIcon.Error);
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
	/// Constructor for the pocket receiver class
	/// </summary>
	public PocketReceiverDevice(string serial, ushort id, string mac, string status) : base(serial, id, mac, status)
	{
	}

	#endregion
}

#endregion
