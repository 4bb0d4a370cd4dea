/*
 * Keeps devices in a string-keyed dictionary and offers lookups that narrow an entry by its Kind
 * to a charger, multichannel or stationary type. The add, remove and lookup methods catch
 * exceptions, show a localized error box and return a neutral result (false or null) instead of
 * throwing. TryGetChannel builds on TryGetCharger to reach one channel record inside a charger's
 * Entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BoltConfig.Devices;

#region "declaration"
/// <summary>
/// Collection of Unite devices keyed by name
/// </summary>
class DeviceRegistry : IEnumerable
{
	#region "members"

	private SimpleDictionary<string, ExtendedDevice> _devices = new SimpleDictionary<string, ExtendedDevice>();

	public int Count
	{
		get
		{
			return _devices.Count;
		}
	}

	public ICollection<string> Keys
	{
		get
		{
			return _devices.Keys;
		}
	}

	public ICollection<ExtendedDevice> Values
	{
		get
		{
			return _devices.Values;
		}
	}

	/// <summary>
	/// Not guarded: reading a missing key throws KeyNotFoundException, while assigning inserts the
	/// key or replaces its device.
	/// </summary>
	public ExtendedDevice this[string key]
	{
		get
		{
			return _devices[key];
		}
		set
		{
			_devices[key] = value;
		}
	}

	#endregion

	#region "body"

	public void Clear()
	{
		_devices.Clear();
	}

	/// <summary>
	/// A duplicate or null key makes the dictionary throw; the error box is shown and any existing
	/// entry stays unchanged.
	/// </summary>
	public void Add(string key, ExtendedDevice device)
	{
		try
		{
			_devices.Add(key, device);
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250640) + e.Message, ResourceStrings.LookupString(250674), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	public bool Remove(string key)
	{
		try
		{
			return _devices.Remove(key);
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250676) + e.Message, ResourceStrings.LookupString(250587), MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
	}

	public bool Contains(string key)
	{
		try
		{
			return _devices.ContainsKey(key);
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250589) + e.Message, ResourceStrings.LookupString(250503), MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
	}

	public bool TryGetDevice(string key, out ExtendedDevice device)
	{
		try
		{
			return _devices.TryGetValue(key, out device);
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250505) + e.Message, ResourceStrings.LookupString(250547), MessageBoxButtons.OK, MessageBoxIcon.Error);
			device = null;
			return false;
		}
	}

	/// <summary>
	/// Performs the same lookup as TryGetDevice; only the error-box texts differ.
	/// </summary>
	public bool TryFindDevice(string key, out ExtendedDevice device)
	{
		try
		{
			return _devices.TryGetValue(key, out device);
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250549) + e.Message, ResourceStrings.LookupString(250444), MessageBoxButtons.OK, MessageBoxIcon.Error);
			device = null;
			return false;
		}
	}

	/// <summary>
	/// Returns true whenever the key exists, even if the device is not a charger; in that case
	/// charger stays null, so callers must test it as well as the result.
	/// </summary>
	public bool TryGetCharger(string key, out Device charger)
	{
		try
		{
			charger = null;
			ExtendedDevice device;
			bool found = _devices.TryGetValue(key, out device);
			if (found && device.Kind == DeviceType.Charger)
			{
				charger = (Device)device;
			}
			return found;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250454) + e.Message, ResourceStrings.LookupString(250478), MessageBoxButtons.OK, MessageBoxIcon.Error);
			charger = null;
			return false;
		}
	}

	/// <summary>
	/// False covers a missing key, a non-charger device and a missing channel alike.
	/// </summary>
	public bool TryGetChannel(string key, int channel, out DeviceRecord record)
	{
		try
		{
			record = null;
			bool found = false;
			Device charger;
			if (TryGetCharger(key, out charger) && charger != null)
			{
				// The int channel is narrowed to ushort, so in an unchecked context 70000 becomes
				// 4464 and -1 becomes 65535.
				found = charger.Entries.TryGetValue((ushort)channel, out record);
			}
			return found;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250480) + e.Message, ResourceStrings.LookupString(250381), MessageBoxButtons.OK, MessageBoxIcon.Error);
			record = null;
			return false;
		}
	}

	public bool TryGetMultichannel(string key, out MultichannelDevice multichannel)
	{
		try
		{
			multichannel = null;
			ExtendedDevice device;
			bool found = _devices.TryGetValue(key, out device);
			// Stationary entries qualify too, since StationaryDevice derives from
			// MultichannelDevice; a device whose Kind does not match its class makes the cast
			// throw, which lands in the catch.
			if (found && (device.Kind == DeviceType.Multichannel || device.Kind == DeviceType.Stationary))
			{
				multichannel = (MultichannelDevice)device;
			}
			// As in TryGetCharger, true means only that the key exists.
			return found;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250391) + e.Message, ResourceStrings.LookupString(250418), MessageBoxButtons.OK, MessageBoxIcon.Error);
			multichannel = null;
			return false;
		}
	}

	public bool TryGetStationary(string key, out StationaryDevice stationary)
	{
		try
		{
			stationary = null;
			ExtendedDevice device;
			bool found = _devices.TryGetValue(key, out device);
			if (found && device.Kind == DeviceType.Stationary)
			{
				stationary = (StationaryDevice)device;
			}
			return found;
		}
		catch (Exception e)
		{
			MessageBox.Show(ResourceStrings.LookupString(250420) + e.Message, ResourceStrings.LookupString(250322), MessageBoxButtons.OK, MessageBoxIcon.Error);
			stationary = null;
			return false;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _devices.GetEnumerator();
	}

	/// <summary>
	/// Yields key/device pairs; changing the registry while enumerating makes the enumerator throw.
	/// </summary>
	public IEnumerator<KeyValuePair<string, ExtendedDevice>> EnumeratePairs()
	{
		return _devices.GetEnumerator();
	}

	#endregion
}

#endregion
