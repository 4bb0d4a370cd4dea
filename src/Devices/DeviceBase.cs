/*
 * Defines display names for device kinds and an abstract base whose subclasses supply Kind and
 * Label, while it stores Id, Title and Description as strings that start empty. GetDeviceTypeName
 * maps Kind to one of the DeviceTypeName constants, and ToString joins the runtime type name with
 * Id and Title using looked-up text. Both methods catch exceptions, show an error box and return
 * an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BoltConfig.Devices;

namespace BoltConfig.Devices
{
	#region Unite Device Name
	/// <summary>
	/// Holds the display text that GetDeviceTypeName returns for each DeviceType value.
	/// </summary>
	public struct DeviceTypeName 
	{
		public static readonly string Unknown = "<Unknown>";
		public static readonly string Charger = "Charger";
		public static readonly string Multichannel = "Multichannel";
		public static readonly string Stationary = "Stationary";
		public static readonly string PocketReceiver = "Pocket Rcvr";
		public static readonly string PocketTransmitter = "Pocket Xmtr";
		public static readonly string Handheld = "Handheld";
		public static readonly string MicrophoneUnit = "Mic Unit";
		public static readonly string Boundary = "Boundary";
	};

	#endregion
}

/// <summary>
/// Base abstract class for all Unite* devices
/// </summary>
#region DeviceBase

abstract class DeviceBase
{
	public abstract DeviceType Kind { get; }

	public abstract string Label { get; set; }

	/// <summary>
	/// Empty defaults let ToString concatenate Id and Title before either is set.
	/// </summary>
	private string _id = "";
	private string _title = "";
	private string _description = "";

	public string Id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	public string Title
	{
		get
		{
			return _title;
		}
		set
		{
			_title = value;
		}
	}

	public string Description
	{
		get 
		{
			return _description;
		}
		set 
		{
			_description = value;
		}
	}


	public override string ToString()
	{
		try
		{
			// base.ToString() here is object.ToString(), giving the name of the runtime type, e.g.
			// HandheldDevice, ahead of the Id and Title parts.
			return base.ToString() + ResourceStrings.LookupString(250817) + ResourceStrings.LookupString(250822) + Id + ResourceStrings.LookupString(250817)
				+ ResourceStrings.LookupString(250833) + Title + ResourceStrings.LookupString(250817);
		}
		catch(Exception e)
		{
			MessageBox.Show("UniteDeviceBase.ToString():\n\n" + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}

	/// <summary>
	/// Lookup device type name belonging to DeviceType enum item
	/// </summary>
	public string GetDeviceTypeName()
	{
		try
		{
			string TypeName = DeviceTypeName.Unknown;

			// Kind is abstract, so the result depends on the subclass; values without a case, such
			// as a number outside the enum, fall to default and read as "<Unknown>".
			switch (Kind)
			{
				case DeviceType.Unknown: TypeName = DeviceTypeName.Unknown; break;
				case DeviceType.Charger: TypeName = DeviceTypeName.Charger; break;
				case DeviceType.Multichannel: TypeName = DeviceTypeName.Multichannel; break;
				case DeviceType.Stationary: TypeName = DeviceTypeName.Stationary; break;
				case DeviceType.PocketReceiver: TypeName = DeviceTypeName.PocketReceiver; break;
				case DeviceType.PocketTransmitter: TypeName = DeviceTypeName.PocketTransmitter; break;
				case DeviceType.Handheld: TypeName = DeviceTypeName.Handheld; break;
				case DeviceType.MicrophoneUnit: TypeName = DeviceTypeName.MicrophoneUnit; break;
				case DeviceType.Boundary: TypeName = DeviceTypeName.Boundary; break;
				default: TypeName = DeviceTypeName.Unknown; break;
			}

			return TypeName;
		}
		catch (Exception e)
		{
			MessageBox.Show("UniteDeviceBase.GetDeciceTypeName():\n\n" + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return "";
		}
	}
}

#endregion
