/*
 * Models a charger-kind device that holds a numeric code, sizes, descriptive strings and a
 * dictionary of records keyed by ushort. It turns the code and title into a normalized code, a
 * state text and a display label. MapCode folds codes into a smaller set using title prefixes,
 * while DescribeState and Label switch on the raw Code, and Label caches its result until it is
 * assigned. NormalizeVersion and DecrementNumber are static string helpers that use no instance
 * state. DumpConstants, DescribeState, Label, NormalizeVersion, DecrementNumber and ToString catch
 * any exception, show an error message box and return an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BoltConfig.Devices;

internal class Device : ExtendedDevice
{
	/// <summary>
	/// Fixed at Charger; Kind exposes it and there is no setter.
	/// </summary>
	private readonly BoltConfig.Devices.DeviceType kind = BoltConfig.Devices.DeviceType.Charger;

	private ushort code;

	private ushort amount;

	/// <summary>
	/// Reading Labels.DefaultLabel here runs the Labels static constructor before the first Device
	/// is built.
	/// </summary>
	private string stateText = Device.Labels.DefaultLabel;

	/// <summary>
	/// Null means the label has not been computed yet; the Label getter fills it on first read and
	/// then reuses it.
	/// </summary>
	private string label;

	private ushort width;

	private ushort height;

	public ushort Index;
	
	public ushort Step;

	public ushort Flags;
	
	public ushort Level;

	private string title3 = "";

	private string serial = "";

	private string model2 = "";

	private string firmware = "";

	private string location2 = "";

	private string notes2 = "";

	public string Comment = "";
	
	public string Tag2 = "";

	public string Remark = "";

	/// <summary>
	/// Built with id 0 and an empty status string, so Count comes from StatusText.Number("").
	/// </summary>
	public Device.HeaderData Header = new Device.HeaderData(0, "");
	
	/// <summary>
	/// ToString walks this map in the dictionary's enumeration order.
	/// </summary>
	private Dictionary<ushort, DeviceRecord> entries = new Dictionary<ushort, DeviceRecord>();

	public Device(string title, string serialNumber)
	{
		this.Title = title;
		base.SerialNumber = serialNumber;
	}

	public override BoltConfig.Devices.DeviceType Kind
	{
		get
		{
			return this.kind;
		}
	}

	public ushort Code
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	public ushort Amount
	{
		get
		{
			return this.amount;
		}
		set
		{
			this.amount = value;
		}
	}

	/// <summary>
	/// Code 1 becomes 5, 9 or 13 from the first matching title prefix, checked in that order, or 37
	/// if none match. Codes 5, 9 and 13 are kept only when the title has their prefix; otherwise
	/// they become 37. Codes 17 through 37 in steps of 4 all become 37, and any other code is
	/// returned unchanged. For example, code 9 with a non-matching title gives 37, and code 2 gives
	/// 2. A null title throws here for codes 1, 5, 9 and 13, because this method has no catch.
	/// </summary>
	public static ushort MapCode(ushort code, string title)
	{
		if (code == 1)
		{
			if (title.StartsWith(ResourceStrings.LookupString(239928)))
			{
				return 5;
			}
			if (title.StartsWith(ResourceStrings.LookupString(239809)))
			{
				return 9;
			}
			if (title.StartsWith(ResourceStrings.LookupString(239818)))
			{
				return 13;
			}
			return 37;
		}
		switch (code)
		{
			case 5:
				return title.StartsWith(ResourceStrings.LookupString(239928)) ? code : (ushort)37;
			case 9:
				return title.StartsWith(ResourceStrings.LookupString(239809)) ? code : (ushort)37;
			case 13:
				return title.StartsWith(ResourceStrings.LookupString(239818)) ? code : (ushort)37;
			case 17:
			case 21:
			case 25:
			case 29:
			case 33:
			case 37:
				return 37;
			default:
				return code;
		}
	}

	/// <summary>
	/// Recomputed on every read from the current Code and Title; it is not cached.
	/// </summary>
	public ushort MappedCode
	{
		get
		{
			return Device.MapCode(this.Code, this.Title);
		}
	}

	/// <summary>
	/// Joins the values of all public fields of Labels, which are its four static strings, with a
	/// separator string. The order follows what GetFields returns. A null field value throws at
	/// ToString and goes to the message-box path.
	/// </summary>
	public static string DumpConstants()
	{
		try
		{
			FieldInfo[] fields = typeof(Device.Labels).GetFields();
			Device.Labels labels = new Device.Labels();
			string result = "";
			foreach (FieldInfo field in fields)
			{
				string value = field.GetValue(labels).ToString();
				// The first value goes in without a separator, so separators appear only between
				// values.
				if (result == "")
				{
					result += value;
				}
				else
				{
					result = result + ResourceStrings.LookupString(239827) + value;
				}
			}
			return result;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(239825) + ex.Message, ResourceStrings.LookupString(239857), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// Uses the raw Code, not MappedCode. Codes 5 and 9 give the charge text, 13 the standby text,
	/// and 21, 25, 29 and 37 the fault text. Any other code, such as 1 or 17, gives the default
	/// text. As a side effect, the result is also stored in stateText.
	/// </summary>
	public string DescribeState()
	{
		try
		{
			this.stateText = Device.Labels.DefaultLabel;
			switch (this.Code)
			{
				case 5:
				case 9:
					this.stateText = Device.Labels.ChargeLabel;
					break;
				case 13:
					this.stateText = Device.Labels.StandbyLabel;
					break;
				case 21:
				case 25:
				case 29:
				case 37:
					this.stateText = Device.Labels.FaultLabel;
					break;
				default:
					this.stateText = Device.Labels.DefaultLabel;
					break;
			}
			return this.stateText;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(239867) + ex.Message, ResourceStrings.LookupString(239767), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// Returns the cached label whenever it is non-null, so a computed empty string is also reused.
	/// The setter overrides the computed text, and assigning null makes the next read compute it
	/// again.
	/// </summary>
	public override string Label
	{
		get
		{
			try
			{
				if (this.label != null)
				{
					return this.label;
				}
				string title = this.Title;
				string text = "";
				// Codes 5 and 9 choose among three texts by title prefix, code 13 among two, and
				// codes 21, 25, 29 and 37 each have one fixed text.
				switch (this.Code)
				{
					case 5:
						if (title.StartsWith(ResourceStrings.LookupString(239769)))
						{
							text = ResourceStrings.LookupString(239778);
						}
						else if (title.StartsWith(ResourceStrings.LookupString(239780)))
						{
							text = ResourceStrings.LookupString(239789);
						}
						else
						{
							text = ResourceStrings.LookupString(239799);
						}
						break;
					case 9:
						if (title.StartsWith(ResourceStrings.LookupString(239802)))
						{
							text = ResourceStrings.LookupString(239683);
						}
						else if (title.StartsWith(ResourceStrings.LookupString(239685)))
						{
							text = ResourceStrings.LookupString(239694);
						}
						else
						{
							text = ResourceStrings.LookupString(239696);
						}
						break;
					case 13:
						if (title.StartsWith(ResourceStrings.LookupString(239707)))
						{
							text = ResourceStrings.LookupString(239708);
						}
						else
						{
							text = ResourceStrings.LookupString(239718);
						}
						break;
					case 21:
						text = ResourceStrings.LookupString(239720);
						break;
					case 25:
						text = ResourceStrings.LookupString(239730);
						break;
					case 29:
						text = ResourceStrings.LookupString(239732);
						break;
					case 37:
						text = ResourceStrings.LookupString(239742);
						break;
					default:
						// Codes of the form 4k+1 get a prefix plus Code minus 1. For example, 41
						// gives prefix+"40", 17 gives prefix+"16" and 1 gives prefix+"0". Code 0
						// computes -1 % 4, which is -1, so it gets "".
						if ((this.Code - 1) % 4 == 0)
						{
							text = ResourceStrings.LookupString(239616) + (this.Code - 1).ToString();
						}
						else
						{
							text = "";
						}
						break;
				}
				// Once cached, later changes to Code or Title are not reflected until Label is set
				// to null.
				this.label = text;
				return text;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LookupString(239620) + ex.Message, ResourceStrings.LookupString(239651), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return "";
			}
		}
		set
		{
			this.label = value;
		}
	}

	public ushort Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public ushort Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	public string Title3
	{
		get
		{
			return this.title3;
		}
		set
		{
			this.title3 = value;
		}
	}

	public string Serial
	{
		get
		{
			return this.serial;
		}
		set
		{
			this.serial = value;
		}
	}

	public string Model2
	{
		get
		{
			return this.model2;
		}
		set
		{
			this.model2 = value;
		}
	}

	public string Firmware
	{
		get
		{
			return this.firmware;
		}
		set
		{
			this.firmware = value;
		}
	}

	public string Location2
	{
		get
		{
			return this.location2;
		}
		set
		{
			this.location2 = value;
		}
	}

	/// <summary>
	/// Null input gives "". Otherwise the method keeps only the text after the first occurrence of
	/// a second separator and splits it into a major part and a two-digit minor part, joined by the
	/// first separator. For example, major "3" and minor "5" become "3", separator, "05".
	/// </summary>
	public static string NormalizeVersion(string version)
	{
		string major = "";
		string minor = "";
		try
		{
			string result = "";
			if (version == null)
			{
				return "";
			}
			int index = version.IndexOf(ResourceStrings.LookupString(239653));
			// Drops everything from the first separator onward.
			if (index != -1)
			{
				version = version.Substring(0, index);
			}
			index = version.IndexOf(ResourceStrings.LookupString(239659));
			// If this separator is absent, result stays empty and the method returns "". The +1
			// skips one character past the match.
			if (index != -1)
			{
				result = version.Substring(index + 1, version.Length - index - 1);
			}
			if (result.StartsWith(ResourceStrings.LookupString(239657)))
			{
				result = result.Substring(1);
			}
			result = result.Replace(ResourceStrings.LookupString(239659), ResourceStrings.LookupString(239653));
			// Split always yields at least one element, so major is always assigned; any parts
			// after the second are ignored.
			string[] parts = result.Split(new char[] { '.' });
			if (parts.Length != 0)
			{
				major = parts[0];
			}
			if (parts.Length > 1)
			{
				minor = parts[1];
			}
			if (major != "")
			{
				// Padding applies only when major is present: "5" becomes "05", "12" is unchanged,
				// and "" becomes "00".
				minor = minor.PadLeft(2, '0');
			}
			result = major + ResourceStrings.LookupString(239653) + minor;
			// When both parts are empty, only the joining string remains, and that is reported as
			// "".
			if (result == ResourceStrings.LookupString(239653))
			{
				result = "";
			}
			return result;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(239663) + ex.Message, ResourceStrings.LookupString(241625), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	public string Notes2
	{
		get
		{
			return this.notes2;
		}
		set
		{
			this.notes2 = value;
		}
	}

	/// <summary>
	/// The int sum is cast back to ushort, so Index 65535 gives 0.
	/// </summary>
	public ushort NextIndex
	{
		get
		{
			return (ushort)(this.Index + 1);
		}
	}

	/// <summary>
	/// "7" gives "6" and "0" gives "-1". Text that does not parse as an int shows a warning and
	/// returns "".
	/// </summary>
	public static string DecrementNumber(string text)
	{
		try
		{
			int number;
			if (!int.TryParse(text, out number))
			{
				MessageBox.Show(ResourceStrings.LookupString(241635) + text, ResourceStrings.LookupString(241656), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return "";
			}
			number--;
			return number.ToString();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(241536) + ex.Message, ResourceStrings.LookupString(241580), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// The setter replaces the reference itself. A null map makes ToString's loop throw and end in
	/// its catch.
	/// </summary>
	public Dictionary<ushort, DeviceRecord> Entries
	{
		get
		{
			return this.entries;
		}
		set
		{
			this.entries = value;
		}
	}

	/// <summary>
	/// Appends the base text, then Code, Amount, Label, Width, Height, Title3, Serial, Model2,
	/// Firmware and Location2, each followed by the same terminator. It then appends one block per
	/// entry. Reading Label here computes and caches it.
	/// </summary>
	public override string ToString()
	{
		try
		{
			string text = base.ToString();
			text = text + ResourceStrings.LookupString(241590) + this.Code.ToString() + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241483) + this.Amount.ToString() + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241507) + this.Label + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241515) + this.Width.ToString() + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241528) + this.Height.ToString() + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241418) + this.Title3 + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241440) + this.Serial + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241347) + this.Model2 + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241369) + this.Firmware + ResourceStrings.LookupString(241478);
			text = text + ResourceStrings.LookupString(241392) + this.Location2 + ResourceStrings.LookupString(241478);
			text += ResourceStrings.LookupString(241294);
			foreach (KeyValuePair<ushort, DeviceRecord> entry in this.Entries)
			{
				text = text + ResourceStrings.LookupString(241301) + entry.Key.ToString() + ResourceStrings.LookupString(241317);
				text += entry.Value.ToString();
			}
			text += ResourceStrings.LookupString(241321);
			return text;
		}
		catch (Exception ex)
		{
			MessageBox.Show(ResourceStrings.LookupString(241342) + ex.Message, ResourceStrings.LookupString(241240), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return "";
		}
	}

	/// <summary>
	/// The static constructor fills all four texts on first use, and DumpConstants reads them by
	/// reflection.
	/// </summary>
	public struct Labels
	{
		static Labels()
		{
			Device.Labels.DefaultLabel = ResourceStrings.LookupString(241250);
			Device.Labels.FaultLabel = ResourceStrings.LookupString(241258);
			Device.Labels.StandbyLabel = ResourceStrings.LookupString(241269);
			Device.Labels.ChargeLabel = ResourceStrings.LookupString(241152);
		}

		public static readonly string DefaultLabel;

		public static readonly string FaultLabel;

		public static readonly string StandbyLabel;

		public static readonly string ChargeLabel;
	}

	public struct HeaderData
	{
		public short Id;

		public short Count;

		public short Flags;

		public short Spare;

		public short Mode;

		public short Status;

		public short Reserved;

		public short Pad;

		public short Checksum;

		/// <summary>
		/// Only Id and Count come from the arguments; the other seven fields start at zero.
		/// </summary>
		public HeaderData(short SafetyCode, string EVSEStatus)
		{
			this.Id = SafetyCode;
			this.Count = (short)StatusText.Number(EVSEStatus);
			this.Flags = 0;
			this.Spare = 0;
			this.Mode = 0;
			this.Status = 0;
			this.Reserved = 0;
			this.Pad = 0;
			this.Checksum = 0;
		}
	}
}
