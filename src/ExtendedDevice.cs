/*
 * Adds a set of descriptive string properties to DeviceBase, each starting empty and stored as
 * given without validation. ToString appends a serial section to the DeviceBase text.
 */
using System;
using System.Windows.Forms;

#region "declaration"
/// <summary>
/// Base class for devices with extended properties
/// </summary>
abstract class ExtendedDevice : DeviceBase
{
	#region "members"

	private string _manufacturer = "";
	private string _model = "";
	private string _serial = "";
	private string _version = "";
	private string _location = "";
	private string _owner = "";
	private string _notes = "";
	private string _tag = "";

	public string Manufacturer
	{
		get
		{
			return _manufacturer;
		}
		set
		{
			_manufacturer = value;
		}
	}


	public string Model
	{
		get
		{
			return _model;
		}
		set
		{
			_model = value;
		}
	}


	public string SerialNumber
	{
		get
		{
			return _serial;
		}
		set
		{
			_serial = value;
		}
	}


	public string Version
	{
		get
		{
			return _version;
		}
		set
		{
			_version = value;
		}
	}


	public string Location
	{
		get
		{
			return _location;
		}
		set
		{
			_location = value;
		}
	}


	public string Owner
	{
		get
		{
			return _owner;
		}
		set
		{
			_owner = value;
		}
	}


	public string Notes
	{
		get
		{
			return _notes;
		}
		set
		{
			_notes = value;
		}
	}


	public string Tag
	{
		get
		{
			return _tag;
		}
		set
		{
			_tag = value;
		}
	}

	#endregion

	#region "body"

	public override string ToString()
	{
		try
		{
			// Appends a blank line, the [SERIAL] header and the serial number after the Id and
			// Title text from DeviceBase.ToString; a failure there yields an empty base part
			// rather than an exception, because DeviceBase catches its own errors.
			return base.ToString() + "\n\n[SERIAL]\n" + SerialNumber + "\n";
		}
		catch (Exception e)
		{
			MessageBox.Show("UniteDeviceBase.ToString():\n\n" + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}

	#endregion
}

#endregion
